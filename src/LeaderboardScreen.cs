/*
 * Builds a ranking list of ranked players and friends, lets the user pick one as an opponent,
 * shows that opponent's avatar and stats, and starts a friend match. The list is assembled through
 * a chain of callbacks. OnStart requests the rank list, and OnGetRankList parses and trims it.
 * GetFriendsRankPoint fetches points for friends missing from it, and OnGetFriendsRankPoint merges
 * them in score order. ShowSocialRankingList then inserts the player and creates one row per
 * entry. Rows fill in names and pictures asynchronously through itemIds, while UpdateScreen polls
 * the shared opponent profile until its avatar data arrives.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using com.weldezo.facebook;
using com.weldezo.server;

public class LeaderboardScreen : ScreenBase {
	private Avatar currentAvatar;
	
	[SerializeField] private InviteFriendsDialog inviteFriendsDialog;
	[SerializeField] private InboxMessageDialog inboxMessageDialog;
	
	[SerializeField] private TweenPosition tweenLeaderboard;
	[SerializeField] private TweenPosition tweenMessage;
	[SerializeField] private TweenPosition tweenInvite;
	
	[SerializeField] private GameObject btnLeaderboard;
	[SerializeField] private GameObject btnMailbox;
	[SerializeField] private GameObject btnInviteFriend;
	
	[SerializeField] private UIScrollView draggablePanel;
	[SerializeField] private UIGrid friendsGrid;
	[SerializeField] private GameObject leaderboardItemPrefab;
	/// <summary>
	/// Maps a uid to its row so the asynchronous profile and picture callbacks can find it. Only
	/// rows for the player and for other users are registered here.
	/// </summary>
	private Dictionary<string, LeaderboardItem> itemIds;
	
	/// <summary>
	/// One avatar per gender string, created on first use and reused for later selections.
	/// </summary>
	private Dictionary<string, Avatar> avatars = new Dictionary<string, Avatar>();
	/// <summary>
	/// Index of the selected opponent row, or -1 when the player's own row or a premade entry is
	/// selected. It lets a repeated click on the same row be ignored.
	/// </summary>
	private int currentlySelected = -1;
	private PlayerAttributes playerAttributes = new PlayerAttributes();
	private PlayerProfile loadingProfile;
	
	/// <summary>
	/// listUid and listRankPoint are parallel lists sorted by descending points, so index i of both
	/// describes one row. listFriendId holds friend ids still to be ranked.
	/// </summary>
	private List<string> listUid;
	private List<string> listFriendId;
	private List<float> listRankPoint;
	
	/// <summary>
	/// Cleared whenever new opponent data is requested, so that UpdateScreen keeps polling until
	/// avatar data arrives.
	/// </summary>
	private bool avatarSet = false;
	private bool statsSet = false;
	/// <summary>
	/// Set by StartMatch. It blocks further row selection and makes UpdateScreen switch screens
	/// once the opponent profile stops loading.
	/// </summary>
	private bool changeScreen = false;
	/// <summary>
	/// True while a premade opponent is selected; StartMatch then skips the avatar spinner.
	/// </summary>
	private bool isPrefab = false;
	
	[SerializeField] private Transform buttonPlay;
	[SerializeField] private Transform listLoading;
	[SerializeField] private Transform avatarLoading;
	[SerializeField] private StatsPanel statsPanel;
	[SerializeField] private GameObject avatarStats;
	private LeaderboardItem selectedItem;
	
	private bool scrollTop = false;
	
	[SerializeField] private BaseUIKeyController ui_increaseCoinButton;
	[SerializeField] private BaseUIKeyController ui_leaderBoardButton;
	[SerializeField] private BaseUIKeyController ui_messageButton;
	[SerializeField] private BaseUIKeyController ui_inviteButton;
	[SerializeField] private BaseUIKeyController ui_settingButton;
	
	/// <summary>
	/// Key controllers of the first and last rows, at the ends of the navigation chain built in
	/// CreateNewListItem.
	/// </summary>
	private BaseUIKeyController firstUIItem;
	private BaseUIKeyController lastUIItem;
	
	/// <summary>
	/// Makes the rows get built only once, whichever callback path reaches ShowSocialRankingList.
	/// </summary>
	private bool showedRankingList = false;
	
	public bool isLeaderboardShowing = true;
	public bool isInviteFriendDialogShowing;
	public bool isMailboxDialogShowing;
	
	// Use this for initialization
	protected override void OnStart() {
		PanelsKeyController.ActivePanel("FriendVSScreen", ui_leaderBoardButton, null);
		
		avatarSet = false;
		statsSet = false;

		// Starts with empty stats and a cleared opponent profile, so the polling in UpdateScreen
		// waits for fresh data.
		UnsetStats();
		UserData.opponentProfile.ClearAllData();
		
		buttonPlay.gameObject.SetActive(false);
		
		// Both dialogs call back here to splice their own lists into the tab navigation.
		inviteFriendsDialog.ReloadListKeyControllerLink = ReloadListKeyControllerLink;
		inboxMessageDialog.ReloadListKeyControllerLink = ReloadListKeyControllerLink;
		
		itemIds = new Dictionary<string, LeaderboardItem>();
		GetLeaderBoardData();
		
		SetTabButtonActive(!isLeaderboardShowing, !isMailboxDialogShowing, !isInviteFriendDialogShowing);
	}
	
	/// <summary>
	/// Shows the list spinner, then requests the rank list only while social is connected.
	/// Otherwise no request is made and the spinner stays active.
	/// </summary>
	private void GetLeaderBoardData() {
		listLoading.gameObject.SetActive(true);
		if (SocialController.Instance.isConnected) {
			ServerConnection.Instance.GetRankList(OnGetRankList);
		}
	}
	
	private void OnGetRankList(com.weldezo.server.ServerResponse p_response) {
		listUid = new List<string>();
		listRankPoint = new List<float>();
		listFriendId = SocialController.Instance.GetPlayingFriendsId();
		
		// On a server error, or on output shorter than three characters (too short for any
		// "uid:point" entry), it falls back to fetching points for all playing friends.
		if (p_response.error) {
			GetFriendsRankPoint();
			return;
		}
		
		string uidList = (string)p_response.output[ServerConnection.PLAYER_LIST];
		if (uidList.Length < 3) {
			GetFriendsRankPoint();
			return;
		}
		
		// Friends not yet in the ranked list; only these still need their points fetched.
		List<string> newFriendId = new List<string>(listFriendId);
		
		// Output is comma-separated "uid:point" pairs kept in server order. An entry without ':'
		// or with a non-numeric point throws.
		string[] uids = uidList.Split(',');
		string[] uid_point;
		string uid;
		foreach (string entry in uids) {
			if (entry == string.Empty) continue;
			uid_point = entry.Split(':');
			
			uid = uid_point[0];
			listUid.Add(uid);
			listRankPoint.Add(float.Parse(uid_point[1]));
			
			if (newFriendId.IndexOf(uid) > -1) {
				newFriendId.Remove(uid);
			}
		}
		
		{
			// Keeps the top 5 and drops non-friend entries from index 5 upward to make room for
			// the unranked friends, removing at most one per such friend. Example: with 8 ranked
			// and 2 unranked friends, minusAmount is 3, capped to 2; indices 7, 6 and 5 are
			// checked, and the loop stops at 4.
			int topPlayer = 5;
			int minusAmount = listUid.Count - topPlayer;
			
			if (newFriendId.Count < minusAmount) {
				minusAmount = newFriendId.Count;
			}
			
			int i = listUid.Count - 1;
			while (minusAmount > 0) {
				uid = listUid[i];
				if (listFriendId.IndexOf(uid) == -1) {
					listUid.RemoveAt(i);
					listRankPoint.RemoveAt(i);
					minusAmount -= 1;
				}
				
				i -= 1;
				if (i < topPlayer) break;
			}
			
			// From here on, listFriendId holds only the friends missing from the rank list. This
			// is what GetFriendsRankPoint sends and what OnLoadUserProfileComplete later checks.
			listFriendId = newFriendId;
			GetFriendsRankPoint();
		}
	}
	
	/// <summary>
	/// Sends the remaining friend ids as one comma-joined string. With none left, it goes straight
	/// to building the list.
	/// </summary>
	private void GetFriendsRankPoint() {
		if (listFriendId.Count > 0) {
			ServerConnection.Instance.GetFriendsRankPoint(string.Join(",", listFriendId.ToArray()), OnGetFriendsRankPoint);
		} else {
			ShowSocialRankingList();
		}
	}
	
	private void OnGetFriendsRankPoint(com.weldezo.server.ServerResponse p_response) {
		// On error, the list is built from the ranked entries alone.
		if (p_response.error) {
			ShowSocialRankingList();
			return;
		}
		
		string ranks = (string)p_response.output[ServerConnection.RANKS];
		// When no points come back, each remaining friend is appended at the bottom with 0 points,
		// skipping any that are already listed.
		if (ranks.Length < 3) {
			for (int i = 0; i < listFriendId.Count; i++) {
				if (listUid.Contains(listFriendId[i])) continue;
				listUid.Add(listFriendId[i]);
				listRankPoint.Add(float.Parse("0"));
			}
			
			ShowSocialRankingList();
			return;
		}
		
		string[] userRanks = ranks.Split(',');
		string[] uid_rank;
		string newUid;
		float newPoint;
		foreach (string entry in userRanks) {
			if (entry == string.Empty) continue;
			uid_rank = entry.Split(':');
			if (uid_rank.Length != 2) continue;
			
			newUid = uid_rank[0];
			newPoint = float.Parse(uid_rank[1]);
			
			// Inserts below the last entry with at least as many points, so ties go after existing
			// equals. Example: 50 into [90, 50, 20] fails at index 2, matches at index 1 and lands
			// at index 2, giving [90, 50, 50, 20]. A score above all entries goes to the top.
			if (listRankPoint.Count > 0) {
				bool inserted = false;
				for (int i = listRankPoint.Count - 1; i >= 0; i--) {
					if (newPoint <= listRankPoint[i]) {
						listUid.Insert(i + 1, newUid);
						listRankPoint.Insert(i + 1, newPoint);
						inserted = true;
						break;
					}
				}
				
				if (!inserted) {
					listUid.Insert(0, newUid);
					listRankPoint.Insert(0, newPoint);
				}
			} else {
				listUid.Add(newUid);
				listRankPoint.Add(newPoint);
			}
		}
		
		ShowSocialRankingList();
	}
	
	private void ShowSocialRankingList() {
		if (showedRankingList) return;
		showedRankingList = true;
		
		string uid;
		// The marker string stands in for the player's own row until the rows are created.
		float rankPoint = UserData.playerProfile.GetRankingPoint();
		int playerIndex = listUid.IndexOf(UserData.playerProfile.uid);
	
		//if the user list is empty. means ther not player and friend in these rank.
		if (listUid.Count > 0) {
			// If the player's uid is already ranked, that entry becomes the marker and keeps the
			// server's points rather than the local ranking point.
			if (playerIndex > -1) {
				listUid[playerIndex] = "~!Player!~";
			} else {
				// Same ordering as the friend merge. Example: local 60 into [90, 50] matches at
				// index 0 and lands at index 1. A score above every entry leaves playerIndex at -1
				// and is caught below.
				playerIndex = listRankPoint.Count-1;
				for (; playerIndex >= 0; playerIndex--) {
					if (rankPoint <= listRankPoint[playerIndex]) {
						listUid.Insert(playerIndex + 1, "~!Player!~");
						listRankPoint.Insert(playerIndex + 1, rankPoint);
						break;
					}
				}
				
				if (playerIndex < 0 && !listUid.Contains("~!Player!~") &&
					!listUid.Contains(UserData.playerProfile.uid)) {
					listUid.Insert(0, "~!Player!~");
					listRankPoint.Insert(0, rankPoint);
				}
			}
		} else {
			listUid.Add("~!Player!~");
			listRankPoint.Add(rankPoint);
		}
		
		// Shown rank is position + 1. Other rows carry their index as the selection value; the
		// player row carries "Player".
		playerIndex = 0;
		for (; playerIndex < listUid.Count; playerIndex++) {
			uid = listUid[playerIndex];
			rankPoint = listRankPoint[playerIndex];
			if (uid == "~!Player!~") {
				CreateNewListItem(UserData.playerProfile.uid, UserData.playerProfile.name, playerIndex + 1, playerIndex, "Player");
			} else {
				CreateNewListItem(uid, "Loading...", playerIndex + 1, playerIndex, playerIndex.ToString());
			}
		}
		
		listLoading.gameObject.SetActive(false);
		draggablePanel.Scroll(1f);
		
		// Navigation is relinked only now, after the first and last rows exist.
		ReloadListKeyControllerLink(firstUIItem, lastUIItem);
	}
	
	/// <summary>
	/// Instantiates a row under the grid and routes its button messages to this screen. It fills
	/// the row by passedValue: a premade profile loaded by name, the player's own data, or another
	/// user whose profile and picture load asynchronously. Rows are chained into vertical key
	/// navigation in creation order.
	/// </summary>
	private LeaderboardItem CreateNewListItem(string id, string name, int rank, int p_position, string passedValue) {
		LeaderboardItem item = NGUITools.AddChild(friendsGrid.gameObject, leaderboardItemPrefab).GetComponent<LeaderboardItem>();
		item.id = id;
		// The GameObject name is the id; OnLeaderboardItemSelected reads sender.name as the
		// opponent uid.
		item.name = id;
		item.SetText(name);
		item.SetRank(rank);
		
		item.GetComponent<UIButtonMessage>().target = this.gameObject;
		item.GetComponent<UIButtonMessage>().passedValue = passedValue;
		item.GetComponent<UIDragScrollView>().scrollView = draggablePanel;
		// Placed by hand one cell height per position, e.g. position 3 sits at y = -3 ×
		// cellHeight.
		item.transform.localPosition = Vector3.up * (friendsGrid.cellHeight * -p_position);
		
		if (passedValue == "Premade") {
			loadingProfile = new PlayerProfile(false, string.Empty);
			loadingProfile.LoadAllPremadeData(name);
			
			item.SetCountry(loadingProfile.country);
			item.SetFaceImage(loadingProfile.icon);
			item.SetScore(loadingProfile.level);
		} else if (passedValue == "Player") {
			item.SetCountry(UserData.playerProfile.country);
			item.SetFaceImage(UserData.playerProfile.icon);
			item.SetScore(UserData.playerProfile.level);
			
			item.RemoveSocialButtons();
			
			// Dictionary.Add throws on a duplicate key, so each uid may appear only once in the
			// list.
			itemIds.Add(id, item);
			
			if (SocialController.Instance.isConnected) {
				// The player's picture is requested only while connected. Other users' pictures
				// are always requested.
				FacebookWrapper.Instance.GetUserPicture(id, OnLoadUserPictureComplete, true, "normal");
			}
		} else {
			itemIds.Add(id, item);
			
			item.SetCountry(null);
			
			loadingProfile = new PlayerProfile(false, string.Empty);
			// Each row gets its own temporary profile; OnLoadUserProfileComplete fills the row and
			// disposes it.
			loadingProfile.OnLoadingDataComplete += OnLoadUserProfileComplete;
			
			loadingProfile.SetUID(id);
			loadingProfile.RetrieveFullProfile(false);
			
			FacebookWrapper.Instance.GetUserPicture(id, OnLoadUserPictureComplete, false, "large");
			
			// Makes sure a Facebook user record exists, restored from storage, so the daily gift,
			// beg and taunt state below can be read.
			FacebookUser fbUser = FacebookWrapper.Instance.FindUserById(id);
			if (fbUser == null) {
				fbUser = FacebookWrapper.Instance.AddNewUserId(id, name);
				fbUser.Load(StorageControl.Instance.GetFacebookUser(id));
			}
			
			item.btnGift.GetComponent<UIButtonMessage>().target = this.gameObject;
			item.btnGift.GetComponent<UIButtonMessage>().passedValue = id;
			// Social buttons pass the uid, not the row index, to the gift, beg and taunt handlers.
			item.btnGift.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage(null);
			
			item.btnBeg.GetComponent<UIButtonMessage>().target = this.gameObject;
			item.btnBeg.GetComponent<UIButtonMessage>().passedValue = id;
			item.btnBeg.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage(null);
			
			item.btnTaunt.GetComponent<UIButtonMessage>().target = this.gameObject;
			item.btnTaunt.GetComponent<UIButtonMessage>().passedValue = id;
			item.btnTaunt.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage(null);
			
			// Any action already done on or after today's day value shows as used.
			if (fbUser.lastGiftedDay >= SocialController.today) item.Gifted();
			if (fbUser.lastBeggedDay >= SocialController.today) item.Begged();
			if (fbUser.lastTauntedDay >= SocialController.today) item.Taunted();
		}
		
		// The first row is selected by default, which starts loading its data.
		if (p_position == 0) { //set as default selected
			OnLeaderboardItemSelected(item.GetComponent<UIButtonMessage>());
		}
		
		// Doubly links the navigation: this row points up to the previous last row, and that row
		// points down to this one.
		ScrollButtonKeyController listItemKC = item.GetComponent<ScrollButtonKeyController>();
		listItemKC.GetEventFromUIButtonMessage(null);
		listItemKC.dragPanel = draggablePanel;
		listItemKC.upController = lastUIItem;
		
		if (firstUIItem == null) {
			firstUIItem = listItemKC;
		}
		
		if (lastUIItem != null) {
			lastUIItem.downController = listItemKC;
		}
		
		lastUIItem = listItemKC;
		
		return item;
	}
	
	/// <summary>
	/// Places a vertical list between the coin button above and the tab buttons below, with the
	/// tabs wrapping down to the first item. With a null first item, the coin button and the tabs
	/// link only to each other.
	/// </summary>
	private void ReloadListKeyControllerLink(BaseUIKeyController p_firstItem, BaseUIKeyController p_lastItem) {
		if (p_firstItem == null) {
			ui_increaseCoinButton.downController = ui_leaderBoardButton;
			ui_leaderBoardButton.upController = ui_increaseCoinButton;
			
			ui_inviteButton.upController = ui_increaseCoinButton;
			ui_messageButton.upController = ui_increaseCoinButton;
			ui_settingButton.upController = ui_increaseCoinButton;
			
			ui_leaderBoardButton.downController = ui_increaseCoinButton;
			
			ui_inviteButton.downController = ui_increaseCoinButton;
			ui_messageButton.downController = ui_increaseCoinButton;
			ui_settingButton.downController = ui_increaseCoinButton;
			
			return;
		}
		
		p_firstItem.upController = ui_increaseCoinButton;
		ui_increaseCoinButton.downController = p_firstItem;
		
		p_lastItem.downController = ui_leaderBoardButton;
		ui_leaderBoardButton.upController = p_lastItem;
		
		ui_inviteButton.upController = p_lastItem;
		ui_messageButton.upController = p_lastItem;
		ui_settingButton.upController = p_lastItem;
		
		ui_leaderBoardButton.downController = p_firstItem;
		
		ui_inviteButton.downController = p_firstItem;
		ui_messageButton.downController = p_firstItem;
		ui_settingButton.downController = p_firstItem;
	}
	
	private void OnLoadUserProfileComplete(PlayerProfile p_profile, string p_type) {
		// Only "FullProfile" loads matter here; ids without a row are ignored.
		if (p_type == "FullProfile") {
			if (!itemIds.ContainsKey(p_profile.uid)) return;
			
			LeaderboardItem item = itemIds[p_profile.uid];
			if (item == null) return;
			
			item.SetText(p_profile.name);
			item.SetCountry(p_profile.country);
			item.SetScore(p_profile.level);
			
			// If this profile belongs to the currently chosen opponent, opponent data is requested
			// again through GetOpponentData.
			if (p_profile.uid == UserData.opponentProfile.uid) {
				GetOpponentData(UserData.opponentProfile.uid);
			}
			
			// Remembers non-friend, non-player profiles in storage as [uid, name] pairs. Nothing
			// is added once 100 are stored, and a uid already present is skipped.
			if (listFriendId != null &&
				!listFriendId.Contains(p_profile.uid) && p_profile.uid != UserData.playerProfile.uid) {
				
				List<List<string>> players = StorageControl.Instance.GetLeaderboardPlayers();
				if (players.Count < 100) {
					bool hasPlayer = false;
					
					foreach (List<string> playerDetails in players) {
						if (playerDetails != null && playerDetails.Count == 2 && playerDetails[0] == p_profile.uid) {
							hasPlayer = true;
							break;
						}
					}
					
					if (!hasPlayer) {
						players.Add(new List<string>(new string[] {p_profile.uid, p_profile.name}));
						StorageControl.Instance.SaveLeaderboardPlayers(players);
					}
				}
			}
			
			// Disposes the per-row profile created in CreateNewListItem.
			p_profile.CallDispose();
		}
	}
	
	private void OnLoadUserPictureComplete(string p_userId, bool p_success, Texture2D p_picture) {
		if (!p_success) return;
		if (!itemIds.ContainsKey(p_userId)) return;
		
		LeaderboardItem item = itemIds[p_userId];
		if (item == null) return;
		
		item.SetFaceImage(p_picture);
	}

	/// <summary>
	/// Clears the avatar and stats, then reloads the shared opponent profile by uid. UpdateScreen
	/// polls its avatarData and shows the avatar and stats once it is non-null.
	/// </summary>
	private void GetOpponentData(string uid) {
		if (currentAvatar != null) {
			currentAvatar.Hide();
		}
		
		avatarSet = false;
		statsSet = false;
		UnsetStats();
		
		UserData.opponentProfile.ClearAllData();
		UserData.opponentProfile.SetUID(uid);
		UserData.opponentProfile.RetrieveFullProfile(false);
		
		avatarLoading.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Copies stats from the player or opponent profile, then shows the cached or newly created
	/// avatar for that gender. With null avatar data it returns before touching the current avatar.
	/// </summary>
	private void LoadAvatar(bool player = false) {
		AvatarData data;
		if (player) {
			data = UserData.playerProfile.avatarData;
			playerAttributes.CopyFrom(UserData.playerProfile.stats);
		} else {
			data = UserData.opponentProfile.avatarData;
			playerAttributes.CopyFrom(UserData.opponentProfile.stats);
		}
		
		if (data == null) return;

		if (currentAvatar != null) {
			currentAvatar.ClearAvatar();
			currentAvatar.Hide();
			currentAvatar = null;
		}
		
		string gender = data.gender.ToString();
		
		if (avatars.ContainsKey(gender) && avatars[gender] != null) { 
			currentAvatar = avatars[gender];
		} else {
			currentAvatar = AvatarLoader.CreateAvatarPrefab_Selection(data.gender);
			
			currentAvatar.transform.position = new Vector3(0f, -0.1f, 0f);
			currentAvatar.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			
			avatars[gender] = currentAvatar;
		}
		
		if (currentAvatar != null) {
			currentAvatar.Show(true);
			currentAvatar.LoadAvatar(data);
			currentAvatar.CalculateStats(ref playerAttributes,
				!player && !UserData.opponentProfile.isPlayer);
			
			currentAvatar.GetComponent<Animator>().SetBool("AnimationCreator", true);
			currentAvatar.GetComponent<Animator>().SetTrigger("AnimationCreatorTrigger");
		}
	}
	
	/// <summary>
	/// Checks lives and picks the control scheme by whether the selection came from a controller.
	/// It then sets changeScreen, so UpdateScreen switches once the opponent profile has finished
	/// loading.
	/// </summary>
	public void StartMatch(Object sender) {
		if (changeScreen) return;
		
		if (!DataManager.CheckLifeToPlay(true)) return;
		
		// Premade data is loaded at selection time, so no spinner is needed for it.
		if (!isPrefab) {
			avatarLoading.gameObject.SetActive(true);
		}
		
		if (PanelsKeyController.IsSelectedByController()) {
			UserData.controls = ControlScheme.GameController;
		} else {
			UserData.controls = ControlScheme.Joystick;
		}
		
		UserData.controls2 = ControlScheme.None;
		changeScreen = true;
	}
	
	protected override void UpdateScreen() {
		// Spinners turn 2.5 degrees per frame about the view axis.
		listLoading.Rotate(Vector3.forward * -2.5f);
		
		if (changeScreen && !UserData.opponentProfile.LoadingData){
			avatarLoading.gameObject.SetActive(false);
			UserData.matchInfo.matchType = MatchType.FriendVS;
			UserData.matchInfo.stadiumType = StadiumType.None;
			UserData.matchInfo.courtType = CourtType.None;
			ControlsScreen.selectedOpponent = true;
			UserData.matchMode = MatchMode.QuickMatch;
			ChangeScreen("PlayTennis");
		}
		
		if (!avatarSet) {
			avatarLoading.Rotate(Vector3.forward * -2.5f);
			
			if (UserData.opponentProfile.avatarData != null) {
				avatarLoading.gameObject.SetActive(false);
				
				avatarSet = true;
				LoadAvatar();
				
				statsSet = true;
				SetStats();
			}
		}
		
		base.UpdateScreen();
		
		PanelsKeyController.UpdateUIAction();
	}
	
	/// <summary>
	/// For a non-player opponent, the highest rank shown is its rank + 1 unless the player's best
	/// is higher than it. Example: player best 3, opponent rank 5 shows 6; player best 7 shows 5.
	/// </summary>
	private void SetStats(bool player = false) {
		if (player) {
			statsPanel.SetRank(UserData.playerProfile.exp);
			statsPanel.SetHighestRank(UserData.tournamentProgression.highestRank);
		} else {
			statsPanel.SetRank(UserData.opponentProfile.exp);
			
			if (UserData.opponentProfile.isPlayer) {
				statsPanel.SetHighestRank(UserData.opponentProfile.rank);
			} else {
				int plus = UserData.tournamentProgression.highestRank > UserData.opponentProfile.rank ? 0 : 1;
				
				statsPanel.SetHighestRank(UserData.opponentProfile.rank + plus);
			}
		}

		statsPanel.SetStats(playerAttributes.assign, playerAttributes.gear);
	}
	
	private void UnsetStats() {
		statsPanel.Clear();
	}
	
	public void OnLeaderboardItemSelected(Object sender) {
		if (changeScreen) return;
		
		if (selectedItem != null) {
			selectedItem.SelectPanel(false, false);
		}
		
		// Deselects the previous row before highlighting the new one.
		selectedItem = (sender as UIButtonMessage).GetComponent<LeaderboardItem>();
		selectedItem.SelectPanel(true, false);
		
		if ((sender as UIButtonMessage).passedValue == "Premade") {
			avatarLoading.gameObject.SetActive(false);
			currentlySelected = -1;
			UserData.opponentProfile.LoadAllPremadeData(sender.name);
			LoadAvatar();
			isPrefab = true;
			
			SetStats();
			
			buttonPlay.gameObject.SetActive(true);
			
			return;
		} else if ((sender as UIButtonMessage).passedValue == "Player") {
			avatarLoading.gameObject.SetActive(false);
			currentlySelected = -1;
			
			LoadAvatar(true);
			SetStats(true);
			
			buttonPlay.gameObject.SetActive(false);
			
			return;
		}
		
		// Other rows carry their list index; a second click on the same index does nothing.
		int index = int.Parse((sender as UIButtonMessage).passedValue);
		if (index == currentlySelected) return;
		currentlySelected = index;
		
		// Requests the opponent's data; UpdateScreen shows it once it arrives.
		GetOpponentData(sender.name);
		isPrefab = false;
		buttonPlay.gameObject.SetActive(true);
	}
	
	public void OnLeaderboardSelectGift(Object sender) {
		// passedValue holds the row's uid. The row is marked at once, and the gift is recorded and
		// sent through SocialController.
		string uid = (sender as UIButtonMessage).passedValue;
		if (uid == "Premade" || uid == "Player" || !itemIds.ContainsKey(uid)) return;
		
		LeaderboardItem item = itemIds[uid];
		if (item == null) return;
		
		item.Gifted();
		
		SocialController.Instance.MarkGiftedFriend(uid);
		SocialController.Instance.SendGiftMessage(new string[] { uid });
	}
	
	public void OnLeaderboardSelectBeg(Object sender) {
		// Same flow as the gift handler, for begging.
		string uid = (sender as UIButtonMessage).passedValue;
		if (uid == "Premade" || uid == "Player" || !itemIds.ContainsKey(uid)) return;
		
		LeaderboardItem item = itemIds[uid];
		if (item == null) return;
		
		item.Begged();
		
		SocialController.Instance.MarkBeggedFriend(uid);
		SocialController.Instance.SendBegMessage(new string[] { uid });
	}
	
	public void OnLeaderboardSelectTaunt(Object sender) {
		// Same flow as the gift handler, for taunting.
		string uid = (sender as UIButtonMessage).passedValue;
		if (uid == "Premade" || uid == "Player" || !itemIds.ContainsKey(uid)) return;
		
		LeaderboardItem item = itemIds[uid];
		if (item == null) return;
		
		item.Taunted();
		
		SocialController.Instance.MarkTauntedFriend(uid);
		SocialController.Instance.SendTauntMessage(new string[] { uid });
	}
	
	/// <summary>
	/// The three tab handlers keep exactly one view flag true, slide only that panel in, and point
	/// navigation at its list.
	/// </summary>
	public void OnClickInviteFriend(Object sender) {
		if (isInviteFriendDialogShowing) return;
		isInviteFriendDialogShowing = true;
		isMailboxDialogShowing = false;
		isLeaderboardShowing = false;
		
		tweenLeaderboard.Play(false);
		tweenMessage.Play(false);
		tweenInvite.Play(true);
		
		SetTabButtonActive(!isLeaderboardShowing, !isMailboxDialogShowing, !isInviteFriendDialogShowing);
		
		inviteFriendsDialog.Init();
		
		ReloadListKeyControllerLink(inviteFriendsDialog.firstUIItem, inviteFriendsDialog.lastUIItem);
	}
	
	public void OnClickMailbox(Object sender) {
		if (isMailboxDialogShowing) return;
		isInviteFriendDialogShowing = false;
		isMailboxDialogShowing = true;
		isLeaderboardShowing = false;
		
		tweenLeaderboard.Play(false);
		tweenMessage.Play(true);
		tweenInvite.Play(false);
		
		SetTabButtonActive(!isLeaderboardShowing, !isMailboxDialogShowing, !isInviteFriendDialogShowing);
		
		inboxMessageDialog.Init();
		
		ReloadListKeyControllerLink(inboxMessageDialog.firstUIItem, inboxMessageDialog.lastUIItem);
	}
	
	public void OnClickLeaderboard(Object sender) {
		if (isLeaderboardShowing) return;
		isInviteFriendDialogShowing = false;
		isMailboxDialogShowing = false;
		isLeaderboardShowing = true;
		
		tweenLeaderboard.Play(true);
		tweenMessage.Play(false);
		tweenInvite.Play(false);
		
		SetTabButtonActive(!isLeaderboardShowing, !isMailboxDialogShowing, !isInviteFriendDialogShowing);
		
		ReloadListKeyControllerLink(firstUIItem, lastUIItem);
	}
	
	/// <summary>
	/// Each argument is true for a tab that is not showing. That tab keeps its collider and gets
	/// the "_inactive" sprite, e.g. "tab_inactive" becomes "tab" when shown. Only the text before
	/// the first '_' is kept as the base name.
	/// </summary>
	private void SetTabButtonActive(bool p_leaderboard, bool p_mailbox, bool p_invite) {
		UISprite buttonItem;
		
		BoxCollider leaderboardCollider = btnLeaderboard.GetComponent<BoxCollider>();
		buttonItem = btnLeaderboard.GetComponentInChildren<UISprite>();
		leaderboardCollider.enabled = p_leaderboard;
		buttonItem.spriteName = buttonItem.spriteName.Split('_')[0] + ((!p_leaderboard) ? string.Empty : "_inactive");
		
		BoxCollider mailboxCollider = btnMailbox.GetComponent<BoxCollider>();
		buttonItem = btnMailbox.GetComponentInChildren<UISprite>();
		mailboxCollider.enabled = p_mailbox;
		buttonItem.spriteName = buttonItem.spriteName.Split('_')[0] + ((!p_mailbox) ? string.Empty : "_inactive");
		
		BoxCollider inviteCollider = btnInviteFriend.GetComponent<BoxCollider>();
		buttonItem = btnInviteFriend.GetComponentInChildren<UISprite>();
		inviteCollider.enabled = p_invite;
		buttonItem.spriteName = buttonItem.spriteName.Split('_')[0] + ((!p_invite) ? string.Empty : "_inactive");
	}
}
