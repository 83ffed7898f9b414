/*
 * Drives one card in the character selection carousel. Show builds a posed avatar under
 * characterPos. SetOwned and SetPurchaseInfo record whether the character is owned and what it
 * costs. Select then shows or hides the lock, buy, play and name widgets from those flags. The
 * owning screen calls DistanceToCenter every frame to shrink the card and lift it as it leaves the
 * centre. Button messages come back through OnSelect and OnBuyItem, so the screen must assign
 * those delegates for clicks to have any effect.
 */
using UnityEngine;
using System;

public class CharacterSelectionItem : MonoBehaviour 
{
	/// <summary>
	/// Raised by OnSelectThis with this card; the selection screen sets it to its click handler.
	/// </summary>
	public System.Action<CharacterSelectionItem> OnSelect;
	/// <summary>
	/// Raised by OnSelectBuyItem; the selection screen sets it to its purchase handler.
	/// </summary>
	public System.Action<CharacterSelectionItem> OnBuyItem;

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

	[HideInInspector]
	public bool isLocked;

	[HideInInspector]
	public bool isPurchaseable;

	[HideInInspector]
	public bool isSelected;

	[HideInInspector]
	public bool isOwned;

	[HideInInspector]
	public AvatarData avatarData;

	[HideInInspector]
	public bool purchaseByCoin = false;

	[HideInInspector]
	public string purchasePrice = string.Empty;

	[HideInInspector]
	public string purchaseItemId;

	/// <summary>
	/// Spacing between neighbouring cards, set by the screen from the grid's cell width.
	/// DistanceToCenter divides by it, so it must be non-zero before that is first called.
	/// </summary>
	[HideInInspector]
	public float itemDistance;

	public Avatar avatar{get;private set;}

	/// <summary>
	/// Parses purchasePrice as an integer, so it is only valid for coin-priced cards. int.Parse
	/// throws on non-numeric text, including the empty default.
	/// </summary>
	public int GetCoinPrice()
	{
		return int.Parse(purchasePrice);
	}
	
	public void Show(AvatarData p_avatarData)
	{
		// Points the play button at the object named CharacterSelectionUI. If no such object
		// exists, Find returns null and this line throws.
		playInfo.GetComponent<UIButtonMessage>().target = GameObject.Find("CharacterSelectionUI").gameObject;
		gameObject.SetActive(true);

		avatarData = p_avatarData;
		LoadAvatar();
	}

	private void LoadAvatar()
	{
		// Returns null when no selection prefab exists for the gender. The card is then renamed to
		// mark the error, and no avatar is attached.
		avatar = AvatarLoader.CreateAvatarPrefab_Selection(avatarData.gender);
		if(avatar == null)
		{
			name = "Error_" + avatarData.gender;
		}
		else
		{
			avatar.LoadAvatar(avatarData);
			// Parents the avatar to the card's anchor and resets its local transform, so it sits
			// exactly at the anchor at unit scale.
			avatar.transform.parent = characterPos;
			avatar.transform.localPosition = Vector3.zero;
			avatar.transform.localScale = Vector3.one;
			avatar.transform.localRotation = Quaternion.identity;
			avatar.Show(true);
			SetInitAnimation();
			name = avatar.name;
		}
	}

	public void SetInitAnimation()
	{
		avatar.GetComponent<Animator>().SetBool("AnimationCreator", true);
		avatar.GetComponent<Animator>().SetTrigger("AnimationCreatorTrigger");
	}

	public void SetPurchaseInfo(
		bool p_purchasable, 
		bool p_purchaseByCoin = true, 
		string p_purchasePrice = "",
		string p_purchaseItemId = null
	)
	{
		isPurchaseable = p_purchasable;
		buyInfo.SetActive(isPurchaseable);
		if(isPurchaseable)
		{
			purchaseByCoin = p_purchaseByCoin;
			purchasePrice = p_purchasePrice;
			purchaseItemId = p_purchaseItemId;
			if(lblPrice != null)
			{
				// Coin prices show as the bare number and money prices get a "$" prefix. For
				// example, "1000" by coin shows as "1000", while a money price "0.99" shows as
				// "$0.99".
				lblPrice.text = (purchaseByCoin ? string.Empty : "$")+ purchasePrice;
			}
		}
	}

	public void Select(bool p_select)
	{		
		isSelected = p_select;
		// The select effect is only requested for owned characters; an unowned card always passes
		// false.
		SelectEffect(isOwned ? p_select : false);
		if(p_select)
		{
			SetName(true);
			SetLock(false);
			SetBuyInfo(isPurchaseable);
			SetPlay(isOwned);
			// The selected card moves to z 0 and unselected cards are pushed back to z 500, which
			// places the current card in front of the rest.
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		}
		else
		{
			SetName(false);
			// An unselected card shows its lock only when the character is not owned.
			SetLock(!isOwned);
			SetBuyInfo(false);
			SetPlay(false);
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 500);
		}
	}
	
	public void SelectEffect(bool p_select)
	{
	}
	
	public void SetOwned(bool p_owned)
	{
		isOwned = p_owned;
		// Losing ownership also turns off the select effect object, if one is assigned.
		if(isOwned == false && selectEffect != null)
		{
			selectEffect.gameObject.SetActive(false);
		}
	}

	public void SetLock(bool p_lock)
	{
		isLocked = p_lock;
		lockInfo.SetActive(isLocked);
	}

	public void SetPlay(bool p_play)
	{
		playInfo.SetActive(p_play);
	}
	
	public void SetNameLabel(string p_name)
	{
		lblName.text = p_name;
	}
	
	public void SetName(bool p_name)
	{
		lblName.gameObject.SetActive(p_name);
	}
	
	public void SetBuyInfo(bool p_buy)
	{
		buyInfo.SetActive(p_buy);
	}

	public void DistanceToCenter(float p_distance)
	{
		// Scale is 1 at the centre and falls linearly to 0.5 at two item distances, and it is
		// clamped there. With itemDistance 200: p_distance 0 gives 1.0, 200 gives 0.75, 400 gives
		// 0.5, and 600 would give 0.25 but is clamped to 0.5.
		float scale = 0.5f + (0.5f * ((itemDistance * 2) - p_distance) / itemDistance) / 2;
		if(scale < 0.5f)
		{
			scale = 0.5f;
		}
		transform.localScale = new Vector3(scale, scale, scale);

		// Height grows linearly with distance. With itemDistance 200, a card 100 units from the
		// centre sits at y 35, and one 200 away sits at y 70.
		float posY = 70 * p_distance / itemDistance;
		Vector3 posLocal = transform.localPosition;
		posLocal.y = posY;
		transform.localPosition = posLocal;
	}

	public void OnSelectBuyItem()
	{
		if(OnBuyItem != null)
		{
			OnBuyItem(this);
		}
	}

	public void OnSelectThis()
	{
		if(OnSelect != null)
		{
			OnSelect(this);
		}
	}

	private void Update()
	{
		if(avatar != null)
		{
			// Pins the avatar to the anchor every frame, which undoes any drift of its local
			// position.
			avatar.transform.localPosition = Vector3.zero;
		}
	}
}
