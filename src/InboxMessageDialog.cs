/*
 * Shows an inbox of social messages as a scrolling list of rows. It loads the locally stored
 * messages first, then merges in messages fetched from the server. Init subscribes to server
 * responses, builds rows from storage and starts a server fetch, and Update repeats the fetch
 * every RELOAD_INBOX seconds, throttled by the static lastInboxTime. The messages list, the
 * itemIds map and the row order stay in step: each message in messages has a row keyed by its id,
 * and ReloadItemList places rows by their index in messages. Accepting or closing rows removes
 * them from all three, saves the list and relinks the rows' up/down key navigation.
 */
using UnityEngine;
using System.Collections.Generic;

using com.weldezo.facebook;
using com.weldezo.server;

public class InboxMessageDialog : MonoBehaviour
{
	public UIScrollView draggablePanel;
	
	[SerializeField]
	private UIGrid grid;
	
	[SerializeField]
	private GameObject itemPrefab;
	
	[SerializeField]
	private Transform listLoading;
	
	/// <summary>
	/// Maps each message id to its row. It also serves as the duplicate check when loading from
	/// storage or from the server.
	/// </summary>
	private Dictionary<string, InboxMessageItem> itemIds = new Dictionary<string, InboxMessageItem>();
	/// <summary>
	/// Holds rows waiting for a sender's picture, grouped by sender id. The first row from each
	/// sender triggers the download.
	/// </summary>
	private Dictionary<string, List<InboxMessageItem>> userItemIds = new Dictionary<string, List<InboxMessageItem>>();
	
	/// <summary>
	/// Ids of the rows toggled on, which are acted on together when any Accept button is pressed.
	/// </summary>
	private List<string> selectedIds = new List<string>();
	private List<InboxMessageVO> messages;
	
	/// <summary>
	/// Head and tail of the chain of row key controllers, linked through upController and
	/// downController. New rows are appended after lastUIItem.
	/// </summary>
	[HideInInspector]
	public BaseUIKeyController firstUIItem;
	[HideInInspector]
	public BaseUIKeyController lastUIItem;

	/// <summary>
	/// Called with the chain ends after the list changes. It is invoked without a null check, so it
	/// has to be assigned before a server response, accept or close reaches it.
	/// </summary>
	[HideInInspector]
	public System.Action<BaseUIKeyController, BaseUIKeyController> ReloadListKeyControllerLink;
	
	/// <summary>
	/// Seconds between server inbox fetches.
	/// </summary>
	public const float RELOAD_INBOX = 180.0f;
	/// <summary>
	/// Static, so the throttle is shared by every dialog instance. The large negative start lets
	/// the first fetch through at any Time.time.
	/// </summary>
	public static float lastInboxTime = -999999.0f;
	
	private bool isInitted;
	
	public void Init()
	{
		// Repeated calls return here, so the handler is subscribed and the rows are built only
		// once.
		if (isInitted) {
			return;
		}
		
		isInitted = true;
		
		// Removing before adding keeps a single subscription even if one is already attached.
		ServerConnection.Instance.OnServerRequestReturn -= OnServerRequestReturn;
		ServerConnection.Instance.OnServerRequestReturn += OnServerRequestReturn;
		
		if (listLoading != null && listLoading.gameObject != null) {
			listLoading.gameObject.SetActive(false);
		}
		
		// Local rows come first, so stored messages are shown before any server reply arrives.
		GetLocalInbox();
		
		GetServerInbox();
	}
	
	/// <summary>
	/// Builds a row for each stored message and drops any whose id already has a row. After a drop,
	/// i stays the same because RemoveAt shifts the next entry into slot i. The cleaned list is
	/// saved back only when something was dropped. Example: stored ids [a, b, a] give rows for a
	/// and b and the saved list [a, b].
	/// </summary>
	private void GetLocalInbox()
	{
		messages = StorageControl.Instance.GetInboxMessages();
		
		InboxMessageVO l_message;
		int i = 0;
		bool l_changed = false;
		while (i < messages.Count) {
			l_message = messages[i];
			
			if (itemIds.ContainsKey(l_message.id)) {
				l_changed = true;
				
				messages.RemoveAt(i);
				continue;
			}
			
			CreateNewListItem(l_message, i);
			i++;
		}
		
		draggablePanel.Scroll(1.0f);
		
		if (l_changed) {
			StorageControl.Instance.SaveInboxMessages(messages);
		}
	}
	
	/// <summary>
	/// When offline it returns without touching lastInboxTime, so Update keeps retrying every frame
	/// until connected. Otherwise it fetches at most once per RELOAD_INBOX seconds; for example, a
	/// fetch at Time.time 10 blocks the next one until Time.time 190. The spinner shown here is
	/// hidden when a getInbox response reaches OnServerRequestReturn.
	/// </summary>
	public void GetServerInbox()
	{
		if (!SocialController.Instance.isConnected) {
			return;
		}
		
		if (Time.time - lastInboxTime < RELOAD_INBOX) {
			return;
		}
		
		lastInboxTime = Time.time;
		
		if (listLoading != null && listLoading.gameObject != null) {
			listLoading.gameObject.SetActive(true);
		}
		
		SocialController.Instance.GetInboxMesssages();
	}
	
	/// <summary>
	/// Creates a row under the grid and wires its row, Accept and Close buttons to send the message
	/// id back to this dialog. The row is placed p_position cells down, so position 3 with
	/// cellHeight 80 gives y = -240. It is then registered in itemIds and its key controller is
	/// appended to the navigation chain. itemIds.Add throws on an id that already has a row, so
	/// callers check first.
	/// </summary>
	private InboxMessageItem CreateNewListItem(InboxMessageVO message, int p_position)
	{
		GameObject newItem = NGUITools.AddChild(grid.gameObject, itemPrefab);
		
		InboxMessageItem inboxListItem = newItem.GetComponent<InboxMessageItem>();
		inboxListItem.id = message.id;
		inboxListItem.name = message.id;
		inboxListItem.SetText(message.message);
		inboxListItem.message = message;
		
		inboxListItem.GetComponent<UIButtonMessage>().target = gameObject;
		inboxListItem.GetComponent<UIButtonMessage>().passedValue = message.id;
		inboxListItem.GetComponent<UIDragScrollView>().scrollView = draggablePanel;
		
		inboxListItem.btnAccept.GetComponent<UIButtonMessage>().target = gameObject;
		inboxListItem.btnAccept.GetComponent<UIButtonMessage>().passedValue = message.id;
		inboxListItem.btnAccept.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage();
		
		inboxListItem.btnClose.GetComponent<UIButtonMessage>().target = gameObject;
		inboxListItem.btnClose.GetComponent<UIButtonMessage>().passedValue = message.id;
		inboxListItem.btnClose.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage();
		
		newItem.transform.localPosition = Vector3.up*(grid.cellHeight*-p_position);
		inboxListItem.SetSelect(false);

		itemIds.Add(message.id, inboxListItem);
		
		// Online, the first row from a sender starts one picture download and is queued in
		// userItemIds. Later rows use the cached picture if it has arrived, and otherwise join the
		// queue. Offline, the face comes from premade profile data keyed by the sender id.
		if (SocialController.Instance.isConnected) {
			if (!userItemIds.ContainsKey(message.fromId)) {
				userItemIds[message.fromId] = new List<InboxMessageItem>();
				userItemIds[message.fromId].Add(inboxListItem);
				FacebookWrapper.Instance.GetUserPicture(message.fromId, OnLoadUserPictureComplete, false, "large");
			} else {
				if (FacebookWrapper.Instance.GetUserPicture(message.fromId) != null) {
					inboxListItem.SetFaceImage(FacebookWrapper.Instance.GetUserPicture(message.fromId));
				} else {
					userItemIds[message.fromId].Add(inboxListItem);
				}
			}
		} else {
			PlayerProfile l_tempProfile = new PlayerProfile(false, string.Empty);
			l_tempProfile.LoadAllPremadeData(message.fromId);
			inboxListItem.SetFaceImage(l_tempProfile.icon);
		}
		
		// Appends this row to the tail of the chain. Its up link points at the old tail, the old
		// tail's down link points at it, and the first row created becomes firstUIItem.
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
		
		return inboxListItem;
	}
	
	/// <summary>
	/// Applies a downloaded picture to every row queued for that sender, skipping null entries. A
	/// failed download leaves the rows unchanged.
	/// </summary>
	private void OnLoadUserPictureComplete(string p_userId, bool p_success, Texture2D p_picture)
	{
		if (!p_success) {
			return;
		}
		
		if (!userItemIds.ContainsKey(p_userId)) {
			return;
		}
		
		List<InboxMessageItem> l_items = userItemIds[p_userId];
		if (l_items == null || l_items.Count == 0) {
			return;
		}
		
		foreach (InboxMessageItem l_item in l_items) {
			if (l_item != null) {
				l_item.SetFaceImage(p_picture);
			}
		}
	}
	
	/// <summary>
	/// A row click toggles its selection. The id comes from the passedValue set in
	/// CreateNewListItem.
	/// </summary>
	public void OnMessageItemSelect(Object sender)
	{
		string l_id = (sender as UIButtonMessage).passedValue;
		InboxMessageItem l_item = itemIds[l_id];
		
		MessageItemSelect(l_item);
	}
	
	/// <summary>
	/// Accept first selects its own row if needed, then processes every selected row, not only the
	/// clicked one. For each row it applies the effect of the message type, unlinks the row from
	/// the key chain, removes it from itemIds and messages, and destroys it. Afterwards it saves
	/// the list, clears the selection, sends gifts in one batch and repacks the rows.
	/// </summary>
	public void OnMessageAcceptSelect(Object sender)
	{
		string l_id = (sender as UIButtonMessage).passedValue;
		InboxMessageItem l_item = itemIds[l_id];
		
		if (l_item != null && !l_item.selected) {
			MessageItemSelect(l_item);
		}
		
		if (selectedIds.Count == 0) {
			return;
		}
		
		List<string> l_giftFriendIds = new List<string>();
		
		InboxMessageVO l_message;
		BaseUIKeyController l_itemKC;
		
		foreach (string l_selectedId in selectedIds) {
			if (l_selectedId == null || !itemIds.ContainsKey(l_selectedId)) {
				continue;
			}
			
			l_item = itemIds[l_selectedId];
			
			if (l_item == null) {
				continue;
			}
			
			l_message = l_item.message;
			if (l_message == null) {
				continue;
			}
			
			switch (l_message.type) {
				case "gift":
					DataManager.AddGiftEnergy();
					break;
				// A beg queues its sender for a return gift at most once per batch, and only if
				// the friend is unknown or was last gifted before today. Offline, the row is
				// deselected and skipped, so it stays in the list.
				case "beg":
					if (SocialController.Instance.isConnected) {
						FacebookUser l_friend = FacebookWrapper.Instance.FindUserById(l_message.fromId);
						if (l_friend == null || (l_friend != null && l_friend.lastGiftedDay < SocialController.today)) {
							if (!l_giftFriendIds.Contains(l_message.fromId)) {
								l_giftFriendIds.Add(l_message.fromId);
							}
						}
					} else {
						l_item.SetSelect(false);
						continue;
					}
					
					break;
				case "taunt":
				case "minit":
				case "mresult":
					//don't have to do anything here...player accepted
					break;
			}
			
			//reset keycontrollers
			l_itemKC = l_item.GetComponent<BaseUIKeyController>();
			// Unlinks this row from the doubly linked navigation chain by joining its neighbours,
			// but only where they still point back at it.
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
				
				PanelsKeyController.DisableUI(l_item.btnAccept.GetComponent<BaseUIKeyController>());
				PanelsKeyController.DisableUI(l_item.btnClose.GetComponent<BaseUIKeyController>());
				
				PanelsKeyController.DisableUI(l_itemKC);
			}
			
			// The loop iterates selectedIds while removing only from itemIds and messages, so the
			// enumeration is not disturbed.
			itemIds.Remove(l_selectedId);
			
			messages.Remove(l_message);
			
			Destroy(l_item.gameObject);
		}
		
		// Saved once after the loop, covering every removed message.
		StorageControl.Instance.SaveInboxMessages(messages);
		
		selectedIds.Clear();
		
		if (l_giftFriendIds.Count > 0) {
			SocialController.Instance.SendGiftMessage(l_giftFriendIds.ToArray());
		}
		
		ReloadItemList();
	}
	
	/// <summary>
	/// Close removes only this row, whatever else is selected. It uses the same unlinking as Accept
	/// but applies no effect for the message type.
	/// </summary>
	public void OnMessageCloseSelect(Object sender)
	{
		string l_id = (sender as UIButtonMessage).passedValue;
		InboxMessageItem l_item = itemIds[l_id];
		
		if (l_item == null) {
			return;
		}
		
		// Drops the row from the selection so a later Accept does not look for it.
		if (selectedIds != null && selectedIds.Count > 0 && selectedIds.IndexOf(l_item.id) > -1) {
			selectedIds.Remove(l_item.id);
		}
		
		//remove the previous keycontroller option
		BaseUIKeyController l_itemKC = l_item.GetComponent<BaseUIKeyController>();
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
			
			PanelsKeyController.DisableUI(l_item.btnClose.GetComponent<BaseUIKeyController>());
			PanelsKeyController.DisableUI(l_item.btnAccept.GetComponent<BaseUIKeyController>());
			PanelsKeyController.DisableUI(l_itemKC);
		}
		
		if (itemIds != null) {
			itemIds.Remove(l_item.id);
		}
		
		if (messages != null) {
			messages.Remove(l_item.message);
		}
		
		Destroy(l_item.gameObject);
		
		StorageControl.Instance.SaveInboxMessages(messages);
		
		ReloadItemList();
	}
	
	/// <summary>
	/// Toggles the row and keeps selectedIds in step with its selected flag, never adding an id
	/// twice.
	/// </summary>
	private void MessageItemSelect(InboxMessageItem p_item)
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
	
	/// <summary>
	/// Handles only "getInbox" responses. The spinner is hidden on any such result, including
	/// errors.
	/// </summary>
	private void OnServerRequestReturn(ServerResponse p_result) 
	{
		if (p_result.action != "getInbox") {
			return;
		}
		
		if (listLoading != null && listLoading.gameObject != null) {
			listLoading.gameObject.SetActive(false);
		}
		
		if (p_result.wwwError) {
			return;
		}
		
		if (p_result.error) {
			return;
		}
		
		string[] l_messages;
		
		// The msgs output is a comma-separated list of entries, each in the pipe format read by
		// InboxMessageVO.Load. An empty string means there is nothing to add.
		string l_messagesRaw = (string)p_result.output["msgs"];
		if (l_messagesRaw == null || l_messagesRaw == string.Empty) {
			return;
		}
		
		l_messages = l_messagesRaw.Split(new char[]{','});
		
		List<string> l_deleteIds = new List<string>();
		
		InboxMessageVO l_message;
		
		// Every received id is acknowledged back to the server, even one already shown. Only
		// unseen ids are appended to messages and given a row at the bottom, at index Count - 1.
		foreach (string l_entry in l_messages) {
			l_message = new InboxMessageVO(l_entry);
			l_deleteIds.Add(l_message.id);
			
			if (itemIds.ContainsKey(l_message.id)) {
				continue;
			}
			
			messages.Add(l_message);
			CreateNewListItem(l_message, messages.Count-1);
		}
		
		// Saves whenever any entry arrived, even if all of them were duplicates.
		if (l_deleteIds.Count > 0) {
			SocialController.Instance.AcceptMesssages(l_deleteIds.ToArray());
			StorageControl.Instance.SaveInboxMessages(messages);
		}
		
		draggablePanel.Scroll(-0.01f);
		
		ReloadListKeyControllerLink(firstUIItem, lastUIItem);
	}
	
	/// <summary>
	/// Spins the loading indicator 2.5 degrees per frame. After Init, it refetches the inbox once
	/// RELOAD_INBOX seconds have passed.
	/// </summary>
	void Update()
	{
		if (listLoading != null) {
			listLoading.Rotate(Vector3.forward * -2.5f);
		}
		
		if (isInitted && Time.time - lastInboxTime >= RELOAD_INBOX) {
			GetServerInbox();
		}
	}
	
	/// <summary>
	/// Unsubscribes only if Init subscribed.
	/// </summary>
	void OnDestroy()
	{
		if (isInitted) {
			ServerConnection.Instance.OnServerRequestReturn -= OnServerRequestReturn;
		}
	}
	
	/// <summary>
	/// Moves each row to the cell matching its index in messages, closing the gaps left by removed
	/// rows, then reports the chain ends. Every message in messages must have a row in itemIds, or
	/// the lookup throws.
	/// </summary>
	private void ReloadItemList() 
	{
		InboxMessageVO l_message;
		InboxMessageItem l_item;
		
		for (int j = 0; j < messages.Count; j++) {
			l_message = messages[j];
			l_item = itemIds[l_message.id];
			
			l_item.transform.localPosition = Vector3.up*(grid.cellHeight*-j);
		}
		
		ReloadListKeyControllerLink(firstUIItem, lastUIItem);
	}
	
	/// <summary>
	/// Builds a match-invite message that is not stored here. item is set before SetMessageId
	/// because the minit text is built from it. The id joins Time.time and a random number to make
	/// collisions unlikely.
	/// </summary>
	public static InboxMessageVO GenerateRandomInitPvPMessage(string p_friendId, string p_friendName)
	{
		InboxMessageVO l_message = new InboxMessageVO(null);
		l_message.id = "randomPvP"+Time.time+Random.Range(1, 999999);
		l_message.fromId = p_friendId;
		l_message.item = p_friendName;
		l_message.SetMessageId(MessageConfig.RandomMatchInitMessages());
		
		return l_message;
	}
}
