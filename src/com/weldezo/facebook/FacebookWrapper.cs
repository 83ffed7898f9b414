using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.weldezo.facebook
{
	/// <summary>
	/// Singleton wrapper around the FB calls. Every result is reported through OnFacebookCallback
	/// as a FacebookEvent plus a Hashtable keyed by FacebookResponseParams.
	/// </summary>
	public class FacebookWrapper : MonoBehaviour
	{
		#region Singleton Class Setup
		
		private static FacebookWrapper instance;
		private FacebookWrapper()
		{
			isInit						= false;
			isInvitableFriendsLoaded	= false;
			
			_init						= false;
			currentUser					= null;
			playingFriends				= null;
			invitableFriends			= null;
			usersHash					= null;
			usersPicture				= new Dictionary<string, Texture2D>();
		}
		
		public static FacebookWrapper Instance
		{
			get
			{
				if (instance == null)
				{
					// Created lazily on first access on its own GameObject. It is kept across
					// scene loads so coroutines and SDK callbacks still have a live target.
					instance = new GameObject("FacebookWrapper").AddComponent<FacebookWrapper>();
					DontDestroyOnLoad(instance.gameObject);
				}
				
				return instance;
			}
		}
		
		#endregion
		
		/*
		 * CONSTANT
		 */
		
		public const int	PLATFORM_ANY		= 0;
		public const int	PLATFORM_IOS		= 1;
		public const int	PLATFORM_ANDROID	= 2;
		public const int	PLATFORM_UNKNOWN	= 3;
		
		public const string PICTURE_SIZE_SMALL	= "small";
		public const string PICTURE_SIZE_NORMAL	= "normal";
		public const string PICTURE_SIZE_LARGE	= "large";
		
		// default user if picture is not found
		private const string DEFAULT_USER_PHOTO	= "http://b.static.ak.fbcdn.net/rsrc.php/v1/yo/r/UlIqmHJn-SK.gif";
		
		// app permission
		private const string PERMISSION_BASIC		= "basic_info";
		private const string PERMISSION_PUBLIC_PROFILE	= "public_profile";
		private const string PERMISSION_FRIENDS		= "user_friends";
		private const string PERMISSION_PUBLISH		= "publish_actions";
		
		// request method
		private const string REQUEST_ME				= "me";
		private const string REQUEST_FRIENDS		= "me/friends";
		private const string REQUEST_INVITABLE_FRIENDS	= "me/invitable_friends";
		private const string REQUEST_TAGGABLE_FRIENDS	= "me/taggable_friends";
		
		private const string REQUEST_STORY_OBJECT	= "me/objects/";
		private const string REQUEST_STORY_ACTION	= "me/";
		
		
		/*
		 * public VARIABLES
		 */
		
		public Action<FacebookEvent, Hashtable> OnFacebookCallback;
		
		public bool isUsingVersion1;
		/// <summary>
		/// Filter applied in ParseFriendList. An empty array lets every friend through.
		/// </summary>
		public string[] supportedPlatforms = new string[0];
		
		public FacebookUser currentUser						{get; private set;}
		public List<FacebookUser> playingFriends			{get; private set;}
		public List<FacebookUser> invitableFriends			{get; private set;}
		public Dictionary<string, FacebookUser> usersHash	{get; private set;}
		public Dictionary<string, Texture2D> usersPicture	{get; private set;}
		
		// status
		public bool isInit
		{
			get;
			private set;
		}

		public bool isLoggedIn
		{
			get
			{
				return FB.IsLoggedIn;
			}
		}
		
		public bool isInvitableFriendsLoaded
		{
			get;
			private set;
		}
		
		/*
		 * private VARIABLES
		 */
		
		private bool _init;
		
		public void CallDispose()
		{
			OnFacebookCallback	= null;
			
			currentUser			= null;
			playingFriends		= null;
			invitableFriends	= null;
			
			usersHash			= null;
			usersPicture		= null;
		}
		
		
		
		#region Connection
		
		/// <summary>
		/// Initialise the Facebook API and connection
		/// </summary>
		public void Initialise()
		{
			// _init is set before FB.Init, so a second call made before OnInitComplete also
			// returns here. isInit becomes true only in OnInitComplete.
			if (_init)
			{
				return;
			}
			
			Log("Initialise()");
			
			_init = true;
			FB.Init(OnInitComplete, null);
		}

		/// <summary>
		/// Did last time connect FB crashed.
		/// 
		/// Android Gingerbread version FB login can cause crash,
		/// because web view OAuth redirect url need extra intent
		/// process to bring the calling process to front.
		/// 
		/// This issue can be solved by migrate FB API to SDK 3.2
		/// and bundel it in the jar file, but the default Unity
		/// SDK 2.6 does not compatible with the intent declaration
		/// in AndroidManifest.xml.
		/// 
		/// So this is the workaround to self-check this issue
		/// </summary>
		public bool isLastTimeConnectFBCrashed
		{
			get
			{
				// The flag is 1 from the start of FB.Login until a login callback clears it. If it
				// is still 1 on a later run, the previous login never returned.
				return PlayerPrefs.GetInt("_fbWrapperCheckLogin", 0) == 1;
			}
		}

		/// <summary>
		/// Check if default FB sdk has already logged into Facebook account
		/// </summary>
		/// <returns>true if FB sdk logged in</returns>
		public bool CheckDefaultFBLoggedIn()
		{
			// Counts as logged in only with a non-empty user id as well.
			return FB.IsLoggedIn && (FB.UserId != null) && (FB.UserId != string.Empty);
		}

		#endregion
		
		
		/// <summary>
		/// Login the Facebook account
		/// 
		/// This method assume default you need public profile
		/// and public friends list.
		/// 
		/// If you want publish to feed, please call Login(true).
		/// </summary>
		public void Login()
		{
			Login(false);
		}
		
		/// <summary>
		/// Login the Facebook account.
		/// 
		/// This method assume default you need public profile,
		/// and public friends list.
		/// 
		/// Based on the publishing rights is optional, this method assume yours
		/// publishing capablity.
		/// 
		/// If you do not want publish to feed by yourself, please call Login(false)
		/// otherwise the Login(true) will cause Facebook API rejection.
		/// </summary>
		/// <param name="p_usePublishPermission"></param>
		public void Login(bool p_usePublishPermission)
		{
			// Basic permission support is also permitted for Version 1
			List<string> permissions = new List<string>();
			// Version 1 asks for basic_info alone. Otherwise public_profile and user_friends are
			// requested.
			if (isUsingVersion1)
			{
				permissions.Add(PERMISSION_BASIC);
			}
			else 
			{
				permissions.Add(PERMISSION_PUBLIC_PROFILE);
				permissions.Add(PERMISSION_FRIENDS);
			}
			
			// Connect to share user stauts to facebook
			if (p_usePublishPermission)
			{
				permissions.Add(PERMISSION_PUBLISH);
			}
			
			Login(permissions.ToArray());
		}

		/// <summary>
		/// Login the Facebook account
		/// web player the login is required unless default FB logged in
		/// android do nothing because it does not support web view dialog
		/// </summary>
		/// <param name="p_permissions">app permissions, pass null or none element to use defaults</param>
		public void Login(string[] p_permissions)
		{
			// Already logged in: no dialog is shown. LOGIN is reported at once, and the crash flag
			// is cleared.
			if(CheckDefaultFBLoggedIn())
			{
				OnForceLoginComplete();
				return;
			}
			
			// Set and saved before FB.Login, so the flag survives if the app dies during the login
			// dialog.
			PlayerPrefs.SetInt("_fbWrapperCheckLogin", 1);
			PlayerPrefs.Save();

			string permissionList;
			// Null or empty permissions fall back to a default list that includes publish_actions.
			if (p_permissions == null || p_permissions.Length == 0)
			{
				if (isUsingVersion1)
				{
					permissionList = PERMISSION_BASIC + "," + PERMISSION_PUBLISH;
				}
				else
				{
					permissionList = PERMISSION_PUBLIC_PROFILE + "," + PERMISSION_FRIENDS + "," + PERMISSION_PUBLISH;
				}
			}
			else
			{
				permissionList = string.Join(",", p_permissions);
			}
			
			Log("Login() permissions: " + permissionList);
			FB.Login(permissionList, OnLoginComplete);
		}
		
		/// <summary>
		/// Logout the Facebook account
		/// </summary>
		public void Logout()
		{
			FB.Logout();
			
			currentUser 		= null;
			// Collections are replaced with empty ones rather than null, so lookups after logout
			// still work. currentUser is null until GetMyUserInfo succeeds again, and the
			// invitable friends are asked for again.
			usersHash			= new Dictionary<string, FacebookUser>();
			playingFriends		= new List<FacebookUser>();
			invitableFriends	= new List<FacebookUser>();
			isInvitableFriendsLoaded = false;
		}
		
		/// <summary>
		/// Get my user information.
		/// </summary>
		public void GetMyUserInfo()
		{
			Log("GetMyUserInfo()");
			string[] fields = {	
									"id",
									"name",
									"picture",
									"gender"
							  };
			FB.API(REQUEST_ME + "?fields=" + string.Join(",", fields), Facebook.HttpMethod.GET, OnGetMyUserInfo);
		}
		
		/// <summary>
		/// Gets my friend list.
		/// </summary>
		public void GetMyFriendList()
		{
			string[] fields = {	
									"id",
									"name",
									"picture",
									"gender"
							  };
			GetMyFriendList(fields);
		}
		
		/// <summary>
		/// Gets my friend list.
		/// </summary>
		public void GetMyFriendList(string[] p_fields)
		{
			string fieldsList = string.Join(",", p_fields);
			Log("GetMyFriendList() fields: " + fieldsList);
			FB.API(REQUEST_FRIENDS + "?fields=" + fieldsList, Facebook.HttpMethod.GET, OnGetMyFriendList);
		}
		
		/// <summary>
		/// Gets the invitable friends.
		/// </summary>
		public void GetInvitableFriends(int p_limitFriends = -1)
		{
			Log("GetInvitableFriends()");
			// Once loaded, this replies from the cache synchronously with the same INVITE_LIST
			// event. OnGetMyInvitableFriends sets the flag on error too, so later calls skip the
			// request either way.
			if (isInvitableFriendsLoaded)
			{
				Hashtable response = new Hashtable();
				response[FacebookResponseParams.FRIENDS] = invitableFriends;
				
				if (OnFacebookCallback != null)
				{
					OnFacebookCallback(FacebookEvent.INVITE_LIST, response);
				}
			}
			else
			{
				// A limit of zero or less sends no limit parameter.
				if (p_limitFriends > 0)
				{
					FB.API(REQUEST_INVITABLE_FRIENDS + "?limit=" + p_limitFriends, Facebook.HttpMethod.GET, OnGetMyInvitableFriends);
				}
				else
				{
					FB.API(REQUEST_INVITABLE_FRIENDS, Facebook.HttpMethod.GET, OnGetMyInvitableFriends);
				}
			}
		}
		
		/// <summary>
		/// Gets the taggable friends.
		/// </summary>
		public void GetTaggableFriends()
		{
			Log("GetTaggableFriends()");
			FB.API(REQUEST_TAGGABLE_FRIENDS, Facebook.HttpMethod.GET, OnGetMyTaggableFriends);
		}
		
		/// <summary>
		/// Sends the request, reference here:
		/// https://developers.facebook.com/docs/reference/unity/3.1/FB/FB.AppRequest/
		/// </summary>
		/// <param name='title'>
		/// Dialog title
		/// </param>
		/// <param name='message'>
		/// Message to be display in the dialog.
		/// </param>
		/// <param name='data'>
		/// Data.
		/// </param>
		/// <param name='ids'>
		/// Facebook ids for the friend.
		/// </param>
		public void SendRequest(string p_title, string p_message, string p_data, string[] p_ids)
		{
			Log("SendRequest: " + p_title + " - message: " + p_message);
			
			FB.AppRequest(p_message, p_ids, null, null, null, p_data, p_title, OnSendRequestComplete);
		}
		
		/// <summary>
		/// Sends the request to genuine facebook users
		/// </summary>
		/// <param name='title'>
		/// Dialog title
		/// </param>
		/// <param name='message'>
		/// Message to be display in the dialog.
		/// </param>
		/// <param name='data'>
		/// Data.
		/// </param>
		/// <param name='facebook user'>
		/// Facebook users get invite
		/// </param>
		public void SendRequest(string p_title, string p_message, string p_data, List<FacebookUser> p_users)
		{
			List<string> ids = new List<string>();
			foreach (FacebookUser user in p_users)
			{
				ids.Add(user.id);
			}
			
			SendRequest(p_title, p_message, p_data, ids.ToArray());
		}
		
		/// <summary>
		/// Sends the request.
		/// </summary>
		/// <param name='title'>
		/// Dialog title
		/// </param>
		/// <param name='message'>
		/// Message to be display in the dialog.
		/// </param>
		/// <param name='data'>
		/// Data.
		/// </param>
		public void SendRequest(string p_title, string p_message, string p_data)
		{
			Log("SendRequestNotSelectedFriends: " + p_title + " - message: " + p_message);
			
			// Send Request to user not in selected friends
			FB.AppRequest(p_message, null, null, null, null, p_data, p_title, OnSendRequestComplete);
		}
		
		/// <summary>
		/// Send Story
		/// 
		/// Returns error code:
		///  * 2500 unknown action or opengraph story
		/// 
		/// </summary>
		/// <param name="p_storyAction">[name_space:action_name]</param>
		/// <param name="p_form">Story parameters</param>
		public void SendStory(string p_storyAction, WWWForm p_form)
		{
			Log("SendStory: " + p_storyAction);
			// The path is "me/" plus the action. For example, "ns:beat" posts to "me/ns:beat".
			FB.API(REQUEST_STORY_ACTION + p_storyAction, Facebook.HttpMethod.POST, OnSendStoryComplete, p_form);
		}
		#region userdata
		
		/// <summary>
		/// Find the FB user by given id
		/// </summary>
		/// <param name="p_userId">The user id which returned by Login() method</param>
		/// <returns>Facebook user record</returns>
		public FacebookUser FindUserById(string p_userId)
		{
			FacebookUser returnValue;
			// currentUser is held outside usersHash, so it is checked first. usersHash must exist,
			// which requires OnInitComplete or Logout to have run.
			if(currentUser != null && currentUser.id == p_userId)
			{
				returnValue = currentUser;
			}
			else if(usersHash.ContainsKey(p_userId))
			{
				returnValue = usersHash[p_userId];
			}
			else
			{
				returnValue = null;
			}
			
			return returnValue;
		}
		
		public bool IsUserFriend(string p_userId)
		{
			if (currentUser != null && currentUser.id == p_userId)
			{
				return true;
			}
			
			// Users added by AddNewUserId have isFriend false. They are known, but they are not
			// friends.
			return usersHash.ContainsKey(p_userId) && usersHash[p_userId].isFriend;
		}
		
		/// <summary>
		/// Create and return an empty facebook user by id.
		/// This can usually be called when user x is not in friend list.
		/// </summary>
		/// <returns>The new user id.</returns>
		/// <param name="userId">User identifier.</param>
		public FacebookUser AddNewUserId(string p_userId, string p_userName)
		{
			FacebookUser newUser = new FacebookUser(p_userId, p_userName);
			// Replaces any entry with the same id, along with its picture, scores and day fields.
			usersHash[p_userId] = newUser;
			
			return newUser;
		}
		
		/// <summary>
		/// Cache lookup only. Returns null when nothing is loaded and never starts a download.
		/// </summary>
		public Texture2D GetUserPicture(string p_id)
		{
			if (p_id == null || p_id == string.Empty)
			{
				return null;
			}
			else if (usersPicture.ContainsKey(p_id))
			{
				return usersPicture[p_id];
			}
			else
			{
				return null;
			}
		}
		
		public void GetUserPicture(string p_userId, Action<string, bool, Texture2D> p_onLoadPictureComplete, bool p_findFBUser = true, string p_size = PICTURE_SIZE_NORMAL)
		{
			if (p_userId == null || p_userId == string.Empty)
			{
				return;
			}
			
			// A cached null entry counts as missing, so a fresh load is started.
			if (usersPicture.ContainsKey(p_userId) && usersPicture[p_userId] != null)
			{
				if (p_onLoadPictureComplete != null) p_onLoadPictureComplete(p_userId, true, usersPicture[p_userId]);
				return;
			}
			
			// With no known user, or p_findFBUser false, the Graph URL built from the id and size
			// is used.
			FacebookUser user = p_findFBUser ? FindUserById(p_userId) : null;
			if (user == null)
			{
				StartCoroutine(LoadUserPicture(p_userId, string.Empty, p_onLoadPictureComplete, p_size));
			}
			else
			{
				StartCoroutine(LoadUserPicture(p_userId, user.photoUrl, p_onLoadPictureComplete, p_size));
			}
		}

		public void GetUserPicture(FacebookUser p_user, Action<string, bool, Texture2D> p_onLoadPictureComplete, string p_size = PICTURE_SIZE_NORMAL)
		{
			if (p_user.id != null && p_user.id != string.Empty &&
				usersPicture.ContainsKey(p_user.id) && usersPicture[p_user.id] != null)
			{
				if (p_onLoadPictureComplete != null) p_onLoadPictureComplete(p_user.id, true, usersPicture[p_user.id]);
				return;
			}
			
			// Pictures are also cached under their photo URL, so users sharing a URL reuse one
			// download. In that case the callback receives the URL as its key.
			if (p_user.photoUrl != null && p_user.photoUrl != string.Empty &&
				usersPicture.ContainsKey(p_user.photoUrl) && usersPicture[p_user.photoUrl] != null)
			{
				if (p_onLoadPictureComplete != null) p_onLoadPictureComplete(p_user.photoUrl, true, usersPicture[p_user.photoUrl]);
				return;
			}
			
			StartCoroutine(LoadUserPicture(p_user.id, p_user.photoUrl, p_onLoadPictureComplete, p_size));
		}
		
		#endregion
		
		/// <summary>
		/// print log message
		/// </summary>
		/// <param name="p_data">log message</param>
		private void Log(string p_data)
		{
		}
		
		/// <summary>
		/// Dispatch load user profile request and call back after finish
		/// </summary>
		/// <param name="p_userId">The user id</param>
		/// <param name="p_photoUrl">The specify picture url</param>
		/// <param name="p_onLoadPictureComplete">Complete delegate method of current class</param>
		/// <param name="p_size">Picture quality: normal | small | large</param>
		private IEnumerator LoadUserPicture(string p_userId, string p_photoUrl, Action<string, bool, Texture2D> p_onLoadPictureComplete, string p_size = PICTURE_SIZE_NORMAL)
		{
			// Default URL from the id and size. For example, id "42" and size "small" give
			// ".../42/picture?type=small". A non-empty p_photoUrl replaces it, and p_size is then
			// ignored.
			string picUrl = "http://graph.facebook.com/" + p_userId + "/picture?type=" + p_size;
			if (p_photoUrl != null && p_photoUrl != string.Empty)
			{
				picUrl = p_photoUrl;
			}
			
			WWW www = new WWW(picUrl);
			yield return www;
            
			// On failure nothing is cached, so the next request downloads again. The callback key
			// is the id, or the URL when the id is empty.
			if ((www.error != null && www.error != string.Empty) || www.texture == null)
			{
				Log("Error loading user picture: " + picUrl + "\n" + www.error);
				if (p_onLoadPictureComplete != null)
				{
					p_onLoadPictureComplete((p_userId != null && p_userId != string.Empty) ? p_userId : p_photoUrl, false, null);
				}
				www.Dispose();
				yield break;
			}
			
			if (p_userId != null && p_userId != string.Empty)
			{
				usersPicture[p_userId] = www.texture;
			}
			
			if (p_photoUrl != null && p_photoUrl != string.Empty)
			{
				usersPicture[p_photoUrl] = www.texture;
			}
			
			if (currentUser != null && currentUser.id == p_userId)
			{
				currentUser.picture = www.texture;
			}
			else if (usersHash != null && usersHash.ContainsKey(p_userId) && usersHash[p_userId] != null)
			{
                usersHash[p_userId].picture = www.texture;
			}
			
			if (p_onLoadPictureComplete != null)
			{
				p_onLoadPictureComplete((p_userId != null && p_userId != string.Empty) ? p_userId : p_photoUrl, true, www.texture);
			}
			www.Dispose();
		}
		
		/// <summary>
        /// Parse the profile (graph) received from the server,
        /// and return a new FacebookUser object
        /// </summary>
        /// <returns>A User reference.</returns>
        /// <param name="p_user">User parameter.</param>
		private FacebookUser ParseUserGraph(Hashtable p_user)
		{
			if (p_user == null || !p_user.ContainsKey("id"))
			{
				return null;
			}
			
			// picture url
			string photoUrl = DEFAULT_USER_PHOTO;
			if (p_user.ContainsKey("picture"))
			{
				Hashtable picture = (Hashtable)p_user["picture"];
				if (picture != null && picture.ContainsKey("data"))
				{
					picture = (Hashtable)picture["data"];
					if (picture != null && picture.ContainsKey("url"))
					{
						string picUrl = (string)picture["url"];
						if (picUrl != null && picUrl != string.Empty)
						{
							photoUrl = picUrl;
						}
					}
				}
			}
			
			string userId = (string)p_user["id"];
			string gender = (string)p_user["gender"];
			
			string firstName = (string)p_user["first_name"];
			string lastName = (string)p_user["last_name"];
			// GetMyUserInfo and the default friend fields request only name. This fallback then
			// stores the whole name as firstName with an empty lastName.
			if (firstName == null || firstName.Length == 0)
			{
				// use full name if first name not available
				firstName = (string)p_user["name"];
				lastName = string.Empty;
			}
			
			return new FacebookUser(userId, firstName, lastName, photoUrl, gender, new string[0], -1);
		}

		/// <summary>
		/// New ids go into usersHash and into one list. Known ids only get UpdateInfo, so no id is
		/// added to a list twice. Returns the whole accumulated list, not just this response.
		/// </summary>
		private List<FacebookUser> ParseFriendList(ArrayList p_friends, bool p_invitableFriend = false)
		{
			foreach (Hashtable response in p_friends)
			{
				FacebookUser tmpFriend = ParseUserGraph(response);
				if (tmpFriend == null)
				{
					continue;
				}
				
				// Entries without an id cannot be keyed, so they are dropped.
				if (tmpFriend.id == null || tmpFriend.id == string.Empty)
				{
					continue;
				}
				else if (supportedPlatforms != null && !tmpFriend.Supports(supportedPlatforms))
				{
					continue;
				}
				
				tmpFriend.isFriend = true;
				
				if (FindUserById(tmpFriend.id) == null)
				{
					usersHash[tmpFriend.id] = tmpFriend;
					
					if (p_invitableFriend)
					{
						invitableFriends.Add(tmpFriend);
						// Invitable friends are marked as not playing (0) and as invitable.
						tmpFriend.playsGame = 0;
						tmpFriend.isInvitableUser = true;
					}
					else if (!isUsingVersion1)
					{
						playingFriends.Add(tmpFriend);
						tmpFriend.playsGame = 1;
						tmpFriend.isInvitableUser = false;
					}
				}
				else
				{
					// Update Facebook user info
					usersHash[tmpFriend.id].UpdateInfo(tmpFriend);
				}
			}
			
			return p_invitableFriend? invitableFriends : playingFriends;
		}
		
		/// <summary>
		/// Initted the Facebook
		/// </summary>
		private void OnInitComplete()
		{
			Log("Initted facebook!");
			isInit = true;
			
			// resets
			usersHash			= new Dictionary<string, FacebookUser>();
			playingFriends		= new List<FacebookUser>();
			invitableFriends	= new List<FacebookUser>();
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.INIT, new Hashtable());
			}
		}
		
		/// <summary>
		/// Hides the unity.
		/// </summary>
		/// <param name="isGameShown">If set to <c>true</c> is game shown.</param>
		private void OnHideUnity(bool p_isGameShown)
		{
			Log("Hide App: " + !p_isGameShown);
		}
		
		/// <summary>
		/// Announce force login complete
		/// </summary>
		private void OnForceLoginComplete()
		{
			Log("Login user: " + FB.UserId);
			
			// check callback success, so no need check in login screen anymore
			PlayerPrefs.SetInt("_fbWrapperCheckLogin", 0);
			PlayerPrefs.Save();
			
			// Login responses
			Hashtable response = new Hashtable();
			response[FacebookResponseParams.IS_LOGGED_IN] = true;
			response[FacebookResponseParams.USER_ID] = FB.UserId;
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.LOGIN, response);
			}
		}
		
		/// <summary>
		/// Logins to Facebook
		/// </summary>
		/// <param name="p_result">Login result</param>
		private void OnLoginComplete(FBResult p_result)
		{
			// check callback success, so no need check in login screen anymore
			PlayerPrefs.SetInt("_fbWrapperCheckLogin", 0);
			PlayerPrefs.Save();

			// Login responses
			Hashtable response = new Hashtable();
			
			// An error gives ERROR and IS_LOGGED_IN false. No error while still logged out means
			// the player cancelled, so IS_LOGGED_IN is false with no ERROR key.
			if (!string.IsNullOrEmpty(p_result.Error))
			{
				Log("Lopin error:\n" + p_result.Error);
				
				response[FacebookResponseParams.ERROR] = p_result.Error;
				response[FacebookResponseParams.IS_LOGGED_IN] = false;
			}
			else if (FB.IsLoggedIn)
			{
				Log("Login user: " + FB.UserId);
				response[FacebookResponseParams.IS_LOGGED_IN] = true;
				response[FacebookResponseParams.USER_ID] = FB.UserId;
			}
			else
			{
				Log("Login cancelled.");
				response[FacebookResponseParams.IS_LOGGED_IN] = false;
			}
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.LOGIN, response);
			}
		}

		#region Query

		/// <summary>
		/// Ons the get my user info.
		/// </summary>
		private void OnGetMyUserInfo(FBResult p_result)
		{
			Hashtable response = new Hashtable();
			
			if (!string.IsNullOrEmpty(p_result.Error))
			{
				Log("Error Get My Info:\n" + p_result.Error);
				response[FacebookResponseParams.ERROR] = p_result.Error;
			}
			else
			{
				Hashtable results = JsonSerializer.Decode<Hashtable>(p_result.Text);
				currentUser = ParseUserGraph(results);
				
				if (currentUser == null)
				{
					Log("Parsing current user error!");
					response[FacebookResponseParams.ERROR] = "Parsing current user error!";
				}
				else
				{
					// The signed-in player always counts as playing.
					currentUser.playsGame = 1;
					response[FacebookResponseParams.USER] = currentUser;
				}
			}
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.MY_INFO, response);
			}
		}
		
		/// <summary>
		/// Ons the get my friend list.
		/// </summary>
		private void OnGetMyFriendList(FBResult p_result)
		{
			Hashtable response = new Hashtable();
			
			if (!string.IsNullOrEmpty(p_result.Error))
			{
				Log("Error Get My Friend List:\n" + p_result.Error);
				response[FacebookResponseParams.ERROR] = p_result.Error;
			}
			else
			{
				Hashtable results = JsonSerializer.Decode<Hashtable>(p_result.Text);
				
				// Friends
				ArrayList friends = (ArrayList)results["data"];
				ParseFriendList(friends);
				
				if (isUsingVersion1)
				{
					// Version 1 has no playingFriends list, so the whole user table is returned.
					response[FacebookResponseParams.FRIENDS] = usersHash;
				}
				else
				{
					response[FacebookResponseParams.FRIENDS] = playingFriends;
				}
			}
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.FRIEND_LIST, response);
			}
		}
		
		/// <summary>
		/// Ons the get my invitable friends.
		/// </summary>
		/// <param name="p_result">P_result.</param>
		private void OnGetMyInvitableFriends(FBResult p_result)
		{
			// Set before checking the result, so a failed load also counts as loaded.
			isInvitableFriendsLoaded = true;
			
			Hashtable response = new Hashtable();
			
			if (!string.IsNullOrEmpty(p_result.Error))
			{
				Log("Error Get My Invitable Friends:\n" + p_result.Error);
				response[FacebookResponseParams.ERROR] = p_result.Error;
			}
			else
			{
				Hashtable results = JsonSerializer.Decode<Hashtable>(p_result.Text);
				
				// Friends
				ArrayList friends = (ArrayList)results["data"];
				response[FacebookResponseParams.FRIENDS] = ParseFriendList(friends, true);
			}
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.INVITE_LIST, response);
			}
		}
		
		/// <summary>
		/// Ons the get my taggable friends.
		/// </summary>
		/// <param name="p_result">P_result.</param>
		private void OnGetMyTaggableFriends(FBResult p_result)
		{
			
		}

		#endregion
		
		#region Request
		
		/// <summary>
		/// Ons the send request complete.
		/// </summary>
		private void OnSendRequestComplete(FBResult p_result)
		{
			Hashtable response = new Hashtable();
			
			if (!string.IsNullOrEmpty(p_result.Error))
			{
				Log("Error Request Response:\n" + p_result.Error);
				response[FacebookResponseParams.ERROR] = p_result.Error;
			}
			else
			{
				Log("Send Request Respone: " + p_result.Text);
				
				Hashtable results = JsonSerializer.Decode<Hashtable>(p_result.Text);
				// A completed dialog returns a "request" key. Its absence is treated as the player
				// cancelling.
				if (results.ContainsKey("request"))
				{
					Log("Send Request Success.");
					response[FacebookResponseParams.CANCEL] = false;
				}
				else
				{
					Log("User cancelled request.");
					response[FacebookResponseParams.CANCEL] = true;
				}
			}
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.SEND_REQUEST, response);
			}
		}
		
		/// <summary>
		/// Ons the send story complete.
		/// </summary>
		private void OnSendStoryComplete(FBResult p_result)
		{
			Hashtable response = new Hashtable();
			
			if (!string.IsNullOrEmpty(p_result.Error))
			{
				Log("Error Send Story:\n" + p_result.Error);
				response[FacebookResponseParams.ERROR] = p_result.Error;
			}
			else
			{
				Log("Send Story Success:" + p_result.Text);

				Hashtable results = JsonSerializer.Decode<Hashtable>(p_result.Text);
				// The id of the created story is passed on under STORY_ID.
				response[FacebookResponseParams.STORY_ID] = results["id"];
			}
			
			if (OnFacebookCallback != null)
			{
				OnFacebookCallback(FacebookEvent.SEND_STORY, response);
			}
		}
		
		#endregion
	}
}
