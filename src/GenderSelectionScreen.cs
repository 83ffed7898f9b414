/*
 * Builds a horizontally scrolling carousel of character cards and selects whichever card sits
 * nearest the scroll centre. Start launches a coroutine that creates one card per sorted gender
 * that passes the optional filter list and the availability check. It sets each card's ownership,
 * lock state and price from the billing catalog, then reveals all the cards, centres the default
 * one and sets isAllCharactersLoaded. Until that flag is set, the select, click and choose
 * handlers ignore input. Choosing a card passes "M" or "F" to the GenderSelect component on the
 * same object and freezes dragging.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using com.weldezo.billing;


public class GenderSelectionScreen : ScreenBase
{
	#region variables
    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private UIScrollView dragPanel;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GameObject purchaseConfirmDialog;
    /// <summary>
    /// Copied from the grid cell width; Update treats a card as centred when it is within 30% of
    /// this distance.
    /// </summary>
    private float itemDistance;
    private List<GenderSelectItem> items;
    private GenderSelectItem currentSelectItem;
	private GenderSelectItem currentSelectPlayableCharacter;	
	private GenderSelect _genderSelect;
    private bool exitScreen = false;
    private bool selectedCharacter = false;
	private bool isAllCharactersLoaded = false;
    /// <summary>
    /// When this is null or empty, no gender is filtered out.
    /// </summary>
    private List<Gender> showCharacterList;

    #endregion
	
    void Start()
    {
        base.Start();
		GameConfig.Initialize();
        _genderSelect = this.GetComponent<GenderSelect>();
        items = new List<GenderSelectItem>();

        itemDistance = grid.cellWidth;

        if (NavigationMenu.current != null)
            NavigationMenu.current.ShowTransitionScreenLoading(true);
        StartCoroutine(LoadAllCharacters());
    }
	
    private IEnumerator LoadAllCharacters()
    {
		
        yield return new WaitForSeconds(0.3f);
        
        for (int i = 0; i < GenderUtils.sortedGenders.Length; i++)
        {
            bool owned = false;
            var gender = GenderUtils.sortedGenders[i];
            if (showCharacterList != null && showCharacterList.Count > 0)
                if (!showCharacterList.Contains(gender))
                    continue;

			if (!GameConfig.IsCharacterAvaiable(gender))
				continue;
			
            var avatarData = UserData.playerProfile.GetCharacterData(gender);

			// With no saved data, the default avatar for the gender is used, and the card is
			// skipped if that default belongs to a different gender.
			if(avatarData == null){
				owned = false;
				avatarData = UserData.playerProfile.GetDefaultAvatarByGender(gender);
				if(avatarData.gender != gender)
					continue;
			}
			else if(avatarData.gender == Gender.NickSanjay || avatarData.gender == Gender.NickMegan)
				owned = true;

            GenderSelectItem item = GameObject.Instantiate(itemPrefab).GetComponent<GenderSelectItem>();
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            // Cards are placed left to right by the count so far: the third card (items.Count 2)
            // with cell width 300 lands at x 600.
            item.transform.localPosition = new Vector3(items.Count * grid.cellWidth, 0, 0);
            item.itemDistance = itemDistance;
            item.Show(avatarData);
			item.SetOwned(owned);
            item.SetNameLabel(GenderUtils.GenderToName(gender));
            item.OnSelect = OnClickItem;
            item.OnChooseItem = OnChooseItem;
            items.Add(item);
            string itemId = "character" + gender.ToString();
            BillingStoreItem storeItem = (BillingStoreItem)BillingController.Instance.GetBillingItem(itemId);
			
            // With no catalog entry, the card shows a coin price of "1000". A notStoreItem entry
            // shows its coin amount. Any other entry shows its store price string, or money when
            // that string is null or empty, plus its store id.
            if (storeItem == null) {
                item.SetPurchaseInfo(true, true, "1000");
            } else if(storeItem.notStoreItem){
                item.SetPurchaseInfo(true, true, storeItem.coins.ToString());
            }else {
                string price = (storeItem.price != null && storeItem.price != string.Empty) ? storeItem.price : storeItem.money + "" ;
                item.SetPurchaseInfo(true, false, price, storeItem.storeId);
            }
            item.SetBuyInfo(false);
            
            item.SetPlay(false);

			
			// Only the two Nick genders start unlocked.
			if(avatarData.gender == Gender.NickSanjay || avatarData.gender == Gender.NickMegan){
				item.SetLock(false);
			} else {
            	item.SetLock(true);
			}

            if (avatarData.gender == Gender.NickSanjay)
            {
                currentSelectItem = item;
                currentSelectPlayableCharacter = item;
                currentSelectItem.SetPlay(true);
            }

            //preview model avatar
            if (avatarData.gender == Gender.NickSanjay)
            {
                // OnChooseItem compares chosen cards against these two avatars' genders.
                _genderSelect.maleAvatar = item.avatar;
            }
            else if (avatarData.gender == Gender.NickMegan)
            {
                _genderSelect.femaleAvatar = item.avatar;
            }

            // Each card stays hidden until the whole loop finishes, so all cards appear and
            // animate together.
            item.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
        }
        foreach (var _item in items)
        {
            _item.gameObject.SetActive(true);
            _item.SetInitAnimation();
        }

        grid.Reposition();
        CenterItemPos(currentSelectItem);
        // Called here only to refresh each card's distance; OnSelectItem still returns early
        // because isAllCharactersLoaded is set after this call.
        Update();

		isAllCharactersLoaded = true;
        _genderSelect.SetAllCharactersLoaded();
        if (NavigationMenu.current != null)
            NavigationMenu.current.ShowTransitionScreenLoading(false);
    }

    protected override void Update()
    {
        base.Update();


        foreach (var item in items)
        {
            var dragPos = dragPanel.transform.localPosition;
            // The panel moves opposite to its content, so the panel x plus the card x gives the
            // card's offset from centre. For example, a panel at -600 and a card at 600 give 0.
            float distance = dragPos.x + item.transform.localPosition.x;
            if (distance < 0) distance = -distance;
            item.DistanceToCenter(distance);
            if (currentSelectItem != item)
            {
                // With a cell width of 300, a card becomes selected once it is within 90 units of
                // centre.
                if (distance < itemDistance * 0.3f)
                {
                    OnSelectItem(item);
                }

            }
        }
    }

    private void OnSelectItem(GenderSelectItem p_item)
    {
		if(!isAllCharactersLoaded)
			return;

        if(exitScreen)
            return;

        if (currentSelectItem == p_item)
            return;

        // The first selection plays no sound because there is no previous card.
        if (currentSelectItem != null)
        {
            currentSelectItem.Select(false);
            AudioController.Play("ui_customize_softselect");
        }

        currentSelectItem = p_item;
        currentSelectItem.Select(true);
    }

    private void OnClickItem(GenderSelectItem p_item)
    {
		if(!isAllCharactersLoaded)
			return;
		
        if (exitScreen)
            return;

            // A click only scrolls the card to centre; Update then selects it once it is near
            // enough.
            grid.GetComponent<UICenterOnChild>().CenterOn(p_item.transform);
    }
    
    private void OnChooseItem(GenderSelectItem p_item)
    {
		if(!isAllCharactersLoaded)
			return;
		
        if (exitScreen)
            return;

        // Once a gender has been chosen, this flag stays set and later choices are ignored.
        if (selectedCharacter)
            return;

        if(currentSelectItem != p_item)
            OnClickItem(p_item);

        // Only cards matching the stored male or female avatar can be chosen; any other card
        // leaves the flag unset and dragging enabled.
        if (p_item.thisGender == _genderSelect.maleAvatar.gender)
        {
                selectedCharacter = true;
                _genderSelect.SelectGender("M");

        }

        else if (p_item.thisGender == _genderSelect.femaleAvatar.gender)
        {
                selectedCharacter = true;
                _genderSelect.SelectGender("F");
        }

        if (selectedCharacter){
			dragPanel.enabled = false;
		}
    }

    private void CenterItemPos(GenderSelectItem p_item)
    {
        var pos = p_item.transform.localPosition;
        var gridPos = grid.transform.localPosition;
        pos.z = gridPos.z;
        pos.y = gridPos.y;
        // Shifts the panel by the negative of the grid and card offsets, which puts the card at
        // the panel origin.
        dragPanel.MoveRelative(-gridPos - pos);
    }

    public void ChangeScreen(UnityEngine.Object sender)
    {
    }
}
