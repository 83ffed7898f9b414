/*
 * Lists friends who can be invited, lets the player select several, and sends one request for all
 * of them. Init runs once and only while connected; it builds a row per friend and subscribes to
 * Facebook callbacks. A successful, uncancelled SEND_REQUEST callback marks the selected friends
 * as invited, removes their rows and repacks the rest. Rows are keyed by friend id in itemIds, and
 * their key controllers form an up/down chain from firstUIItem to lastUIItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.weldezo.facebook;
using com.weldezo.server;

public class InviteFriendsDialog : MonoBehaviour
{
	public UIScrollView draggablePanel;
	
	[SerializeField]
	private UIGrid grid;
	
	[SerializeField]
	private GameObject itemPrefab;

	private Dictionary<string, InviteFriendItem> itemIds = new Dictionary<string, InviteFriendItem>();
	
	private List<string> selectedIds = new List<string>();

	private bool isInitted;
	
	[HideInInspector]
	public BaseUIKeyController firstUIItem;
	[HideInInspector]
	public BaseUIKeyController lastUIItem;

	[HideInInspector]
	public System.Action<BaseUIKeyController, BaseUIKeyController> ReloadListKeyControllerLink;
	
	public void Init()
	{
		// Returns early when offline without setting isInitted, so a later call made after
		// connecting can still build the list.
		if (!SocialController.Instance.isConnected) {
			return;
		}
		
		if (isInitted) {
			return;
		}
		
		isInitted = true;
		
		FacebookWrapper.Instance.OnFacebookCallback -= OnFacebookCallback;
		FacebookWrapper.Instance.OnFacebookCallback += OnFacebookCallback;
		
		List<FacebookUser> l_friends = SocialController.Instance.GetInviteFriends();
		
		FacebookUser l_user;
		InviteFriendItem l_item;
		
		// A separate position counter means skipped duplicate ids leave no gap in the rows.
		int l_position = 0;
		
		for (int i = 0; i < l_friends.Count; i++) {
			l_user = l_friends[i];
			
			if (itemIds.ContainsKey(l_user.id)) {
				continue;
			}
			
			l_item = CreateNewListItem(l_user.id, l_user.name, l_position, l_user.id);
			l_item.SetSelect(false);
			
			l_position++;
		}
		
		draggablePanel.Scroll(1.0f);
		
		// Invoked without a null check, so the delegate must be set before Init.
		ReloadListKeyControllerLink(firstUIItem, lastUIItem);
	}
	
	void OnDestroy()
	{
		if (isInitted) {
			FacebookWrapper.Instance.OnFacebookCallback -= OnFacebookCallback;
		}
	}
	
	/// <summary>
	/// Re-reads the friend list and places each friend's row at that friend's index. Every friend
	/// returned must still have a row in itemIds, or the lookup throws.
	/// </summary>
	private void ReloadItemList() 
	{
		List<FacebookUser> l_friends = SocialController.Instance.GetInviteFriends();
		
		FacebookUser l_user;
		InviteFriendItem l_item;
		
		for (int i = 0; i < l_friends.Count; i++) {
			l_user = l_friends[i];
			l_item = itemIds[l_user.id];
			
			l_item.transform.localPosition = Vector3.up*(grid.cellHeight*-i);
		}
		
		ReloadListKeyControllerLink(firstUIItem, lastUIItem);
	}
	
	/// <summary>
	/// Buttons send passedValue back to this dialog, the row sits p_position cells down, and its
	/// key controller is appended at the chain's tail. While online, each row requests its own
	/// picture; offline, it uses the premade profile icon for the id.
	/// </summary>
	private InviteFriendItem CreateNewListItem(string id, string name, int p_position, string passedValue)
	{
		GameObject newItem = NGUITools.AddChild(grid.gameObject, itemPrefab);
		
		InviteFriendItem inviteListItem = newItem.GetComponent<InviteFriendItem>();
		inviteListItem.id = id;
		inviteListItem.name = id;
		inviteListItem.SetText(name);
		
		inviteListItem.GetComponent<UIButtonMessage>().target = gameObject;
		inviteListItem.GetComponent<UIButtonMessage>().passedValue = passedValue;
		inviteListItem.GetComponent<UIDragScrollView>().scrollView = draggablePanel;
		
		inviteListItem.btnInvite.GetComponent<UIButtonMessage>().target = gameObject;
		inviteListItem.btnInvite.GetComponent<UIButtonMessage>().passedValue = passedValue;
		inviteListItem.btnInvite.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage();
		
		newItem.transform.localPosition = Vector3.up*(grid.cellHeight*-p_position);

		itemIds.Add(id, inviteListItem);
		
		inviteListItem.SetCountry(null);
		
		if (SocialController.Instance.isConnected) {
			FacebookWrapper.Instance.GetUserPicture(id, OnLoadUserPictureComplete, true, "normal");
		} else {
			PlayerProfile l_tempProfile = new PlayerProfile(false, string.Empty);
			l_tempProfile.LoadAllPremadeData(id);
			inviteListItem.SetFaceImage(l_tempProfile.icon);
		}
		
		ScrollButtonKeyController listItemKC = newItem.GetComponent<ScrollButtonKeyController>();
		listItemKC.GetEventFromUIButtonMessage();
		listItemKC.dragPanel = draggablePanel;
		listItemKC.upController = lastUIItem;
		
		if (firstUIItem == null) {
			firstUIItem = listItemKC;
		}
		
		if (lastUIItem != null) {
			lastUIItem.downController = listItemKC;
		}
		
		lastUIItem = listItemKC;
		
		return inviteListItem;
	}
	
	private void OnLoadUserPictureComplete(string p_userId, bool p_success, Texture2D p_picture)
	{
		if (!p_success) {
			return;
		}
		
		if (!itemIds.ContainsKey(p_userId)) {
			return;
		}
		
		InviteFriendItem l_item = itemIds[p_userId];
		if (l_item == null) {
			return;
		}
		
		l_item.SetFaceImage(p_picture);
	}
	
	/// <summary>
	/// A row click toggles the selection of that friend.
	/// </summary>
	public void OnInviteItemSelect(Object sender)
	{
		string l_id = (sender as UIButtonMessage).passedValue;
		InviteFriendItem l_item = itemIds[l_id];
		
		InviteItemSelect(l_item);
	}
	
	/// <summary>
	/// Selects the clicked row if it is not selected already, then requests all selected friends at
	/// once. selectedIds stays filled until the callback, which needs it.
	/// </summary>
	public void OnInviteButtonSelect(Object sender)
	{
		if (!SocialController.Instance.isConnected) {
			return;
		}
		
		string l_id = (sender as UIButtonMessage).passedValue;
		
		InviteFriendItem l_item = itemIds[l_id];
		
		if (l_item != null && !l_item.selected) {
			InviteItemSelect(l_item);
		}
		
		if (selectedIds.Count == 0) {
			return;
		}
		
		if (SocialController.Instance.isConnected) {
			SocialController.Instance.SendRequest(selectedIds.ToArray());
		}
	}
	
	private void InviteItemSelect(InviteFriendItem p_item)
	{
		p_item.SetSelect(!p_item.selected);
		
		if (p_item.selected) {
			if (!selectedIds.Contains(p_item.id)) {
				selectedIds.Add(p_item.id);	
			}
			return;
		}
		
		if (selectedIds.Contains(p_item.id)) {
			selectedIds.Remove(p_item.id);	
		}
	}
	
	private void OnFacebookCallback(FacebookEvent p_event, Hashtable p_result)
	{
		if (p_event == FacebookEvent.SEND_REQUEST) {
			// Treats a null result, or an error value other than string.Empty, as failure. The
			// cancel flag must be present as a bool. On failure or cancel, the rows and the
			// selection are kept.
			bool hasError = p_result == null || (p_result.ContainsKey("error") && p_result["error"] != (object)string.Empty);
			if (hasError) {
				return;
			}
			
			bool cancel = (bool)p_result["cancel"];
			if (cancel) {
				return;
			}
			
			// Marked here, before the loop ends by clearing selectedIds.
			SocialController.Instance.MarkInvitedFriends(selectedIds);

			InviteFriendItem l_inviteFriendItem;
			BaseUIKeyController l_itemKC;
			
			foreach (string l_selectedId in selectedIds) {
				if (!itemIds.ContainsKey(l_selectedId)) {
					continue;
				}
				
				l_inviteFriendItem = itemIds[l_selectedId];
				
				l_itemKC = l_inviteFriendItem.GetComponent<BaseUIKeyController>();
				
				// Joins the row's neighbours so key navigation skips it.
				if (l_itemKC != null) {
					if (l_itemKC.upController != null && l_itemKC.upController.downController == l_itemKC) {
						l_itemKC.upController.downController = l_itemKC.downController;	
					}
					
					if (l_itemKC.downController != null && l_itemKC.downController.upController == l_itemKC) {
						l_itemKC.downController.upController = l_itemKC.upController;
					}
					
					// A removed first or last row hands its place to its neighbour, or to none when it was the only row.
					if (lastUIItem == l_itemKC) {
						lastUIItem = (firstUIItem == l_itemKC) ? null : l_itemKC.upController;
					}
					if (firstUIItem == l_itemKC) {
						firstUIItem = (lastUIItem == null) ? null : l_itemKC.downController;
					}
					
					PanelsKeyController.DisableUI(l_inviteFriendItem.btnInvite.GetComponent<BaseUIKeyController>());
					
					PanelsKeyController.DisableUI(l_itemKC);
				}
				
				if (l_inviteFriendItem != null) {
					Destroy(l_inviteFriendItem.gameObject);
				}
				
				itemIds.Remove(l_selectedId);
			}
			
			selectedIds.Clear();
			
			// Lays the rows out again using the friend list as it stands after marking.
			ReloadItemList();
		}
	}
}
