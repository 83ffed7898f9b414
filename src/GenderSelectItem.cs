using UnityEngine;

/// <summary>
/// Carousel card for one character; selection, lock, buy and play overlays are driven by Select and
/// SetPurchaseInfo.
/// </summary>
public class GenderSelectItem : MonoBehaviour
{
    public System.Action<GenderSelectItem> OnSelect;
    public System.Action<GenderSelectItem> OnChooseItem;

    /// <summary>
    /// check if this item is locked - cant be bought
    /// </summary>
    [HideInInspector]
    public bool isLocked;

    /// <summary>
    /// check if this item is purchaseable from shop
    /// </summary>
    [HideInInspector]
    public bool isPurchaseable;

    /// <summary>
    /// check currently selected state
    /// </summary>
    [HideInInspector]
    public bool isSelected;
    
    /// <summary>
    /// check already purchased/owned state
    /// </summary>
    [HideInInspector]
    public bool isOwned;

    /// <summary>
    /// stores the avatar data for this item
    /// </summary>
    [HideInInspector]
    public AvatarData avatarData;

    /// <summary>
    /// stores purchase type if player bought this item
    /// </summary>
    [HideInInspector]
    public bool purchaseByCoin;

    /// <summary>
    /// stores purchase price if player bought this item
    /// </summary>
    [HideInInspector]
    public string purchasePrice = string.Empty;

    /// <summary>
    /// stores purchase item id if player bought this item
    /// </summary>
    [HideInInspector]
    public string purchaseItemId;

    /// <summary>
    /// distance from current item (set by 3dCarousel)
    /// </summary>
    [HideInInspector]
    public float itemDistance;

    [SerializeField]
    private Transform characterPos;
    [SerializeField]
    private GameObject lockInfo;
    [SerializeField]
    private GameObject buyInfo;
    [SerializeField]
    private GameObject playInfo;
    [SerializeField]
    private UILabel lblName;
    [SerializeField]
    private UILabel lblPrice;
    [SerializeField]
    private GameObject selectEffect;

    public Gender thisGender;

    public Avatar avatar { get; private set; }

    /// <summary>
    /// Throws if purchasePrice is not a plain integer, e.g. the default empty string or a "$"-style
    /// price.
    /// </summary>
    public int GetCoinPrice()
    {
        return int.Parse(purchasePrice);
    }

    /// <summary>
    /// show item's character with data for current index
    /// </summary>
    public void Show(AvatarData p_avatarData)
    {
        gameObject.SetActive(true);

        avatarData = p_avatarData;

        LoadAvatar();
    }

    /// <summary>
    /// If no prefab is created, the card is renamed "Error_" plus the gender and left without an
    /// avatar; later calls that use avatar will fail.
    /// </summary>
    void LoadAvatar()
    {
        avatar = AvatarLoader.CreateAvatarPrefab_Selection(avatarData.gender);
        if(avatar == null)
        {
            name = "Error_"+ avatarData.gender.ToString();
            return;
        }
        avatar.LoadAvatar(avatarData);
        avatar.transform.parent = characterPos;
        avatar.transform.localPosition = Vector3.zero;
        avatar.transform.localScale = Vector3.one;
        avatar.transform.localRotation = Quaternion.identity;
        avatar.Show(true);

        SetInitAnimation();

        thisGender = avatar.gender;
        name = avatar.name;
    }

    /// <summary>
    /// set creator animation
    /// </summary>
    public void SetInitAnimation()
    {
        avatar.GetComponent<Animator>().SetBool("AnimationCreator", true);
        avatar.GetComponent<Animator>().SetTrigger("AnimationCreatorTrigger");
    }

    /// <summary>
    /// select this item to show character animation
    /// </summary>
    /// <param name="p_select"></param>
    public void Select(bool p_select)
    {
        isSelected = p_select;

        SelectEffect(isOwned ? p_select : false);

        if (p_select)
        {
            SetLock(false);

            if (avatar.gender == Gender.NickMegan || avatar.gender == Gender.NickSanjay)
            {
                SetPlay(true);
                SetBuyInfo(false);
            }
            else
            {
                SetBuyInfo(true);
            }

            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        }
        else
        {
            SetPlay(false);

            if (avatar.gender == Gender.NickSanjay || avatar.gender == Gender.NickMegan)
            {
                SetLock(false);
            }
            else
            {
                SetLock(true);
            }
            SetBuyInfo(false);

            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 500);
        }        
    }

    public void SelectEffect(bool p_select)
    {
    }

    /// <summary>
    /// set owned status, if avatar is already purchased
    /// </summary>
    /// <param name="p_owned"></param>
    public void SetOwned(bool p_owned)
    {
        isOwned = p_owned;

        if (!isOwned)
        {
            if (selectEffect != null)
            {
                selectEffect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// show lock display, if item selected cant pass rank barrier
    /// </summary>
    /// <param name="p_lock"></param>
    public void SetLock(bool p_lock)
    {
        isLocked = p_lock;
        lockInfo.SetActive(isLocked);
    }

    /// <summary>
    /// show play button on thumb info
    /// </summary>
    /// <param name="p_play"></param>
    public void SetPlay(bool p_play)
    {
        playInfo.SetActive(p_play);
    }

    /// <summary>
    /// set character name
    /// </summary>
    /// <param name="p_name"></param>
    public void SetNameLabel(string p_name)
    {
        lblName.text = p_name;
    }

    /// <summary>
    /// enable character label
    /// </summary>
    /// <param name="p_name"></param>
    public void SetName(bool p_name)
    {
        lblName.gameObject.SetActive(p_name);
    }

    /// <summary>
    /// show buy item if its not purchased
    /// </summary>
    /// <param name="p_buy"></param>
    public void SetBuyInfo(bool p_buy)
    {
        buyInfo.SetActive(p_buy);
    }

    /// <summary>
    /// scale item based on distance to current screen's center, 
    /// its set by 3dCarousel
    /// </summary>
    /// <param name="p_distance"></param>
    public void DistanceToCenter(float p_distance)
    {
        float scale = (0.5f + (0.5f * ((itemDistance * 2) - p_distance) / itemDistance) / 2);

        //make sure scale is at least 0.5 (min)
        if (scale < 0.5f) scale = 0.5f;

        transform.localScale = new Vector3(scale, scale, scale);

        float yPos = 70 * p_distance / itemDistance;
        Vector3 currentPos = transform.localPosition;
        currentPos.y = yPos;
        transform.localPosition = currentPos;
    }

    public void OnSelectChooseItem()
    {
        if (OnChooseItem != null)
        {
            OnChooseItem(this);
        }
    }

    public void OnSelectThis()
    {
        if (OnSelect != null)
        {
            OnSelect(this);
        }
    }

    /// <summary>
    /// Pins the avatar to the card's origin every frame, undoing any drift from animation.
    /// </summary>
    void Update()
    {
        if (avatar != null)
        {
            avatar.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// When not purchasable only the buy overlay is hidden; old price fields are kept. Coin prices
    /// show no prefix and others get "$".
    /// </summary>
    public void SetPurchaseInfo(bool p_purchasable, bool p_purchaseByCoin = true, string p_purchasePrice = "", string p_purchaseItemId = null)
    {
        isPurchaseable = p_purchasable;
        buyInfo.SetActive(isPurchaseable);

        if(isPurchaseable)
        {
            purchaseByCoin = p_purchaseByCoin;
            purchasePrice = p_purchasePrice;
            purchaseItemId = p_purchaseItemId;

            if (lblPrice != null)
            {
                lblPrice.text = (purchaseByCoin ? string.Empty : "$") + purchasePrice;
            }
        }
    }
}
