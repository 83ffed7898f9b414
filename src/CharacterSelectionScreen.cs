/*
 * Runs the character selection screen. Start launches a coroutine that builds one card per
 * available gender, a frame at a time. Each card is marked owned or purchasable, with a coin or
 * store price. The cards are then revealed, the current one is centred, and input is enabled. Each
 * frame, Update scales the cards by their distance from the scroll centre and selects whichever
 * card comes near it. Purchases go through a coin confirmation dialog or a billing callback, and
 * both end in PurchaseCharacterSuccess. Leaving the screen saves the last owned character chosen
 * into the player profile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelectionScreen : ScreenBase 
{
	[SerializeField]
	private GameObject itemPrefab;

	[SerializeField]
	private UIScrollView dragPanel;

	[SerializeField]
	private UIGrid grid;

	/// <summary>
	/// Equals the grid's cell width. It is the spacing passed to every card and the base of the 0.3
	/// selection threshold.
	/// </summary>
	private float itemDistance;

	private List<CharacterSelectionItem> items;
	/// <summary>
	/// The card currently at or nearest the centre, whether owned or not.
	/// </summary>
	private CharacterSelectionItem currentSelectItem;
	/// <summary>
	/// The last owned card selected. This is the one SaveAvatarData writes, so browsing to a locked
	/// card does not change the saved character.
	/// </summary>
	private CharacterSelectionItem currentSelectPlayableCharacter;
	
	/// <summary>
	/// The card awaiting a purchase result. It is cleared in PurchaseCharacterSuccess, so a second
	/// success callback does nothing.
	/// </summary>
	private CharacterSelectionItem currentPurchaseItem;
	[SerializeField]
	private GameObject purchaseConfirmDialog;

	//player select dialog
	[SerializeField]
	private TweenPosition playerSelectDialog;
	[SerializeField]
	private GameObject characterPrice;
	
	/// <summary>
	/// Set when leaving the screen. Once set, selection, clicks and purchases are ignored.
	/// </summary>
	private	bool exitScreen;

	/// <summary>
	/// Stays false while the coroutine is still creating cards. Until it becomes true, Update's
	/// proximity selection and the handlers return early.
	/// </summary>
	private	bool isAllCharactersLoaded;

	private	bool isShowPlayerSelect;

	protected override void Start()
	{
		if(StorageControl.Instance.openedCharacterSelection == false)
		{
			StorageControl.Instance.openedCharacterSelection = true;
		}

		backButtonScreen = "WorldMap";
		purchaseConfirmDialog.SetActive(false);
		base.Start();

		GameConfig.Initialize();
		items = new List<CharacterSelectionItem>();
		// Must be set before the coroutine runs, because each new card copies this value.
		itemDistance = grid.cellWidth;

		if(NavigationMenu.current != null)
		{
			NavigationMenu.current.ShowTransitionScreenLoading(true);
		}
		StartCoroutine(LoadAllCharacters());
	}

	private IEnumerator LoadAllCharacters()
	{
		// A short wait before building, while the loading overlay is shown.
		yield return new WaitForSeconds(0.3f);
		AvatarData avatarData;
		Gender gender;
		bool owned = false;

		for(int i = 0; i < GenderUtils.sortedGenders.Length; ++i)
		{
			gender = GenderUtils.sortedGenders[i];

			if(GameConfig.IsCharacterAvaiable(gender) == false)
			{
				continue;
			}

			avatarData = UserData.playerProfile.GetCharacterData(gender);
			if(avatarData == null)
			{
				owned = false;
				// With no saved data for the gender, the profile's default avatar is used. If that
				// default belongs to another gender, no card is made.
				avatarData = UserData.playerProfile.GetDefaultAvatarByGender(gender);
				if(avatarData.gender != gender)
				{
					continue;
				}
			}
			else
			{
				owned = true;
			}

			GameObject itemGo = Instantiate(itemPrefab);
			CharacterSelectionItem item = itemGo.GetComponent<CharacterSelectionItem>();
			item.transform.parent = grid.transform;
			item.transform.localScale = Vector3.one;
			// Cards are laid out left to right by index. The third card created starts at x = 2 ×
			// cellWidth, before grid.Reposition runs.
			item.transform.localPosition = new Vector3(items.Count * grid.cellWidth, 0, 0);
			item.itemDistance = itemDistance;
			item.Show(avatarData);
			item.SetOwned(owned);
			item.SetNameLabel(GenderUtils.GenderToName(gender));
			item.OnSelect = OnClickItem;
			item.OnBuyItem = OnBuyItem;
			items.Add(item);
			if(owned)
			{
				item.SetPurchaseInfo(false);
			}
			else
			{
				// The billing id is "character" followed by the gender enum's name.
				string itemId = "character" + gender;
				BillingStoreItem storeItem = (BillingStoreItem)BillingController.Instance.GetBillingItem(itemId);
				if(storeItem == null)
				{
					// With no billing entry, the character costs 1000 coins.
					item.SetPurchaseInfo(true, true, "1000");
				}
				else
				{
					if(storeItem.notStoreItem)
					{
						item.SetPurchaseInfo(true, true, storeItem.coins.ToString());
					}
					else
					{
						// Shows the store's formatted price text when it is present, and otherwise
						// the numeric money value.
						string price = (storeItem.price != null && storeItem.price != string.Empty) ? storeItem.price : storeItem.money.ToString();
						item.SetPurchaseInfo(true, false, price, storeItem.storeId);
					}
				}
			}

			// Starts every card unselected: pushed back, with its lock shown if unowned.
			item.Select(false);
			// The card matching the profile's current gender becomes both the centred card and the
			// playable one.
			if(UserData.playerProfile.avatarData != null && 
				avatarData.gender == UserData.playerProfile.avatarData.gender)
			{
				currentSelectItem = item;
				currentSelectPlayableCharacter = item;
			}

			// Cards stay hidden until every one is built, and then they are all revealed together.
			item.gameObject.SetActive(false);

			// Waits 0.1 s between cards, so building n characters takes at least 0.3 + 0.1n
			// seconds.
			yield return new WaitForSeconds(0.1f);
		}

		foreach(CharacterSelectionItem _item in items)
		{
			_item.gameObject.SetActive(true);
			_item.SetInitAnimation();
		}
		grid.Reposition();

		if(currentSelectItem == null)
		{
			// Falls back to the first card. If no gender produced a card, the list is empty and
			// this throws.
			currentSelectItem = items[0];
		}

		CenterItemPos(currentSelectItem);
		currentSelectItem.Select(true);
		// Calls Update directly, so every card gets its distance scale at once instead of on the
		// next frame.
		Update();
		
		isAllCharactersLoaded = true;

		if(NavigationMenu.current != null)
		{
			NavigationMenu.current.ShowTransitionScreenLoading(false);
		}
	}

	protected override void Update()
	{
		base.Update();
		float distance;
		foreach(CharacterSelectionItem item in items)
		{
			// The panel scrolls opposite to the content, so the sum is the item's offset from the
			// centre. For example, with the panel at x -380 and an item at x 400, the distance is
			// 20.
			distance = dragPanel.transform.localPosition.x + item.transform.localPosition.x;
			if(distance < 0)
			{
				distance = -distance;
			}
			item.DistanceToCenter(distance);
			// A card within 30% of a cell of the centre becomes selected. With a cell width of 200
			// the threshold is 60, so the distance of 20 above selects that card.
			if(currentSelectItem != item && distance < (itemDistance * 0.3f))
			{
				OnSelectItem(item);
			}
		}
	}
	
	public void ShowPlayerSelectDialog()
	{
		// Toggles the dialog: an odd call plays it in, and an even call hides it.
		isShowPlayerSelect = !isShowPlayerSelect;
		if(isShowPlayerSelect)
		{
			playerSelectDialog.Play();
		}
		else
		{
			HidePlayerSelectDialog();
		}
	}

	public void HidePlayerSelectDialog(UnityEngine.Object sender = null)
	{
		isShowPlayerSelect = false;
		playerSelectDialog.enabled = true;
		playerSelectDialog.from = playerSelectDialog.gameObject.transform.localPosition;
		// Slides the dialog from where it is now to x 3000, keeping its y and z.
		playerSelectDialog.to = new Vector3(3000, playerSelectDialog.gameObject.transform.localPosition.y, playerSelectDialog.gameObject.transform.localPosition.z);
		playerSelectDialog.ResetToBeginning();
		playerSelectDialog.Play ();
	}

	/// <summary>
	/// Shows the player select dialog for two seconds and then hides it.
	/// </summary>
	private IEnumerator PlayerSelectDialog()
	{
		ShowPlayerSelectDialog();
		yield return new WaitForSeconds(2);
		HidePlayerSelectDialog();
	}

	#region select item
	private void OnSelectItem(CharacterSelectionItem p_item)
	{
		if(isAllCharactersLoaded == false)
		{
			return;
		}
		
		if(exitScreen)
		{
			return;
		}

		if(currentSelectItem == p_item)
		{
			return;
		}

		if(currentSelectItem != null)
		{
			currentSelectItem.Select(false); 
			AudioController.Play("ui_customize_softselect");
		}
		currentSelectItem = p_item;

		// Only an owned card replaces the playable character. The previous playable card is
		// deselected first.
		if(currentSelectItem.isOwned)
		{
			if(currentSelectPlayableCharacter != null)
			{
				currentSelectPlayableCharacter.Select(false);
			}
			currentSelectPlayableCharacter = currentSelectItem;
		}
		else
		{
			if(currentSelectPlayableCharacter != null)
			{
				// When browsing a locked card, the last playable card is asked to keep its select
				// effect.
				currentSelectPlayableCharacter.SelectEffect(true);
			}
		}
		currentSelectItem.Select(true);
	}

	private void OnClickItem(CharacterSelectionItem p_item)
	{
		if(isAllCharactersLoaded == false)
		{
			return;
		}

		if(exitScreen)
		{
			return;
		}

		// Only scrolls the card to the centre. Update then selects it once its distance drops
		// under the threshold.
		grid.GetComponent<UICenterOnChild>().CenterOn(p_item.transform);
	}

	private void OnBuyItem(CharacterSelectionItem p_item)
	{		
		if(isAllCharactersLoaded == false)
		{
			return;
		}

		if(exitScreen)
		{
			return;
		}

		if(p_item.purchaseByCoin)
		{
			//buy by coin
			if(p_item.GetCoinPrice() > UserData.MONEY)
			{
				AudioController.Play("ui_negative");
				NavigationMenu.current.MoneyChanged();
			}
			else
			{
				AudioController.Play("ui_positive");
				currentPurchaseItem = p_item;
				ShowPurchaseConfirmPanel();
			}
		}
		else
		{
			//buy by real money
			currentPurchaseItem = p_item;
			// The success callback is registered before the purchase starts, so the result reaches
			// OnBillingPurchaseSuccess.
			NavigationMenu.current.OnForwardBillingPurchaseSuccess = OnBillingPurchaseSuccess;
			NavigationMenu.current.PurchaseCharacter(p_item.purchaseItemId);
		}
	}
	#endregion
	#region center item
	/// <summary>
	/// Scrolls the panel so the item lines up with the centre, using the grid's y and z in place of
	/// the item's. With the grid at x 0 and the item at x 400, the panel moves by -400 in x.
	/// </summary>
	private void CenterItemPos(CharacterSelectionItem p_item)
	{
		Vector3 itemPos = p_item.transform.localPosition;
		Vector3 gridPos = grid.transform.localPosition;
		itemPos.z = gridPos.z;
		itemPos.y = gridPos.y;

		dragPanel.MoveRelative(-gridPos - itemPos);
	}
	#endregion
	#region event button click
	public void StartMatch(UnityEngine.Object sender)
	{
		StartMatch();
	}

	public void StartMatch()
	{
		// Blocks any further card selection before saving and leaving.
		exitScreen = true;
		SaveAvatarData();
		ChangeScreen("WorldMap");
	}

	public void ShopScreen(UnityEngine.Object sender)
	{
		exitScreen = true;
		SaveAvatarData();
		NavigationMenu.current.ShopScreen(sender);
	}
	#endregion
	#region save avatar
	/// <summary>
	/// Does nothing when no owned character is chosen or the chosen gender already matches the
	/// profile; otherwise writes the avatar, bumps the profile index and retakes the head icon.
	/// </summary>
	private void SaveAvatarData()
	{
		if(currentSelectPlayableCharacter == null || (UserData.playerProfile.avatarData != null &&
			UserData.playerProfile.avatarData.gender == currentSelectPlayableCharacter.avatarData.gender))
		{
			return;
		}

		UserData.playerProfile.iconChanged = true;
		UserData.playerProfile.avatarDataChanged = true;
		UserData.playerProfile.gender = currentSelectPlayableCharacter.avatarData.gender;
		UserData.playerProfile.WriteAvatarData(currentSelectPlayableCharacter.avatarData);
		StorageControl.Instance.IncreaseProfileIndex();
		
		if(SocialController.Instance.isConnected)
		{
			UserData.playerProfile.SendAvatarData();
		}
		Avatar avatar = currentSelectPlayableCharacter.avatar;
		if(UserData.playerProfile.iconChanged)
		{
			// The screenshot is written to the profile icon first, then saved, and then read back.
			avatar.AddHeadCamera().TakeScreenshot(out UserData.playerProfile.icon);
			UserData.playerProfile.WriteIconData();
			UserData.playerProfile.ReadIconData();
		}
	}
	#endregion
	#region Show character purchase info
	private void ShowPurchaseConfirmPanel() 
	{
		// Shows the price of the item being bought, the one ConfirmPurchase charges.
		characterPrice.GetComponent<UILabel>().text = "Use " + currentPurchaseItem.GetCoinPrice() + " coins.";
		purchaseConfirmDialog.SetActive(true);
		TweenScale ts = purchaseConfirmDialog.GetComponent<TweenScale>();
		// The tween is started and then rewound, so it always plays from its start value.
		ts.Play();
		ts.ResetToBeginning();
		PanelsKeyController.ActivePanel("ShopPurchaseDialog", purchaseConfirmDialog);
	}
	
	public void ConfirmPurchase(UnityEngine.Object sender)
	{
		TweenScale ts = purchaseConfirmDialog.GetComponent<TweenScale>();
		ts.Play(false);

		PanelsKeyController.RemovePanel("ShopPurchaseDialog");
		// The dialog's button passes "Yes" to confirm; any other value cancels. A sender that is
		// not a UIButtonMessage makes this cast null, and the access throws.
		bool result = (sender as UIButtonMessage).passedValue == "Yes";
		AudioController.Play(result ? "ui_buy_confirm" : "ui_negative");
		if(result == false)
		{
			return;
		}
		
		// Adds a negative amount, which deducts the card's coin price.
		NavigationMenu.current.ReadyAddMoney(-currentPurchaseItem.GetCoinPrice());
		PurchaseCharacterSuccess();
	}

	private void OnBillingPurchaseSuccess(BillingStoreItem p_item)
	{
		// Ignores billing results for other item types.
		if(p_item.type != "character")
		{
			return;
		}
		// A result counts if either its id or its store id matches the pending item's purchase id.
		if(p_item.id == currentPurchaseItem.purchaseItemId || p_item.storeId == currentPurchaseItem.purchaseItemId)
		{
			PurchaseCharacterSuccess();
		}
	}

	private void PurchaseCharacterSuccess()
	{
		if(currentPurchaseItem == null)
		{
			return;
		}
		currentPurchaseItem.SetLock(false);
		currentPurchaseItem.SetOwned(true);
		currentPurchaseItem.SetPurchaseInfo(false);

		// Clearing the selection makes Update reselect this card once it is centred. Select(true)
		// then runs with isOwned true, which shows the play button and makes it the playable
		// character.
		if(currentSelectItem == currentPurchaseItem)
		{
			currentSelectItem = null;
		}
		OnClickItem(currentPurchaseItem);

		// Unlocks the character in the profile before the pending purchase is cleared.
		UserData.playerProfile.UnlockCharacter(currentPurchaseItem.avatarData, true);
		currentPurchaseItem = null;
	}
	#endregion
}
