/*
 * A singleton Unity component that sends game-server actions over WWW, built from Hashtables, and
 * reports each reply to a shared event and an optional per-call callback. Most actions carry a
 * token: a SHA-1 hash over user id, game id and server time rounded down to the minute. Until a
 * getTime round trip has set clientTimeOffset, such requests are parked and replayed afterwards.
 * Requests without a callback go through _requestQueue one at a time via currentRequest, while
 * requests with a callback start their own coroutine at once. Initialise must run before any
 * queued request is sent.
 */
namespace com.weldezo.server
{
	using UnityEngine;
	
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	public class ServerWrapper : MonoBehaviour
	{
		public delegate void ServerRequestReturn(ServerResponse p_serverResponse);
		/// <summary>
		/// Raised for every response, including transport and parse errors, before the per-request
		/// callback. The response is disposed once both return.
		/// </summary>
		public event ServerRequestReturn OnServerRequestReturn;
		
		/// <summary>
		/// One minute in milliseconds. GetServerToken rounds server time down to a multiple of it.
		/// </summary>
		private const int roundMinutes = 60000;
		private static DateTime epochTime = new DateTime(1970, 1, 1);
		private static ServerWrapper instance = null;
		
		protected ServerWrapper()
		{
			this.connected = false;
			this.isTimeSet = false;
			this.clientTimeOffset = 0;
			this.minRequestDelay = 0;
			this.currentRequest = null;
		}
		
		/// <summary>
		/// The first access creates the component on a new GameObject and keeps it across scene
		/// loads. CallDispose clears the field, so the next access builds a fresh one.
		/// </summary>
		public static ServerWrapper Instance 
		{
			get {
				if (ServerWrapper.instance == null)
				{
					ServerWrapper.instance = new GameObject("ServerWrapper").AddComponent<ServerWrapper>();
					DontDestroyOnLoad(ServerWrapper.instance.gameObject);
				}
				return ServerWrapper.instance;
			}
		}
		
		public string serverUrl = "http://game-sandbox.example/game";
		public string currentUserId;
		public string gameId;
		
		public bool connected {get; private set;}
		public bool isTimeSet {get; private set;}
		/// <summary>
		/// Server clock minus client clock in milliseconds, set by a getTime reply. It stays zero
		/// until then.
		/// </summary>
		public long clientTimeOffset {get; private set;}
		public float minRequestDelay {get; private set;}
		/// <summary>
		/// The queued request now in flight, or null when the queue may start the next one.
		/// Callback requests never occupy it.
		/// </summary>
		public ServerRequest currentRequest {get; private set;}
		
		private bool _init;
		/// <summary>
		/// Requests without a callback, waiting their turn. Only Initialise creates this list.
		/// </summary>
		private List<ServerRequest> _requestQueue;
		/// <summary>
		/// Starts far in the past so the first queued request passes the minRequestDelay check: at
		/// Time.time 0, 0 - (-999) = 999.
		/// </summary>
		private float _lastRequestTime = -999;
		/// <summary>
		/// True while a getTime request is outstanding, so parking further token requests does not
		/// start another one.
		/// </summary>
		private bool _isRequestingServerTime;
		/// <summary>
		/// Token requests parked until server time is known. Each is stored as its action, data,
		/// token flag and callback.
		/// </summary>
		private List<Hashtable> _requestsWhenHavingServerTime;
		
		public virtual void Initialise(string p_serverUrl, string p_gameId)
		{
			// Repeat calls are ignored, so the URL and game id from the first call stay for this
			// instance.
			if (this._init == true)
				return;
			this._init = true;
			
			connected = false;
			serverUrl = p_serverUrl;
			gameId = p_gameId;
			// Queued sends add to this list, so without Initialise they hit a null list.
			_requestQueue = new List<ServerRequest>();
		}
		
		public virtual void CallDispose()
		{
			currentUserId = null;
			gameId = null;
			_requestQueue = null;
			_requestsWhenHavingServerTime = null;
			ServerWrapper.instance = null;
			if (this.gameObject != null)
			{
				Destroy(this.gameObject);
			}
		}
		
		public long GetCurrentTimeMS()
		{
			// Milliseconds since the Unix epoch, taken from the device's UTC clock.
			return (long)(DateTime.UtcNow - ServerWrapper.epochTime).TotalMilliseconds;
		}
		
		public long GetCurrentServerTimeMS()
		{
			return GetCurrentTimeMS() + clientTimeOffset;
		}
		
		public int GetServerToday()
		{
			// Whole days since the epoch on the server clock, since 86,400,000 fits in int. For
			// example, 259,200,005 ms gives day 3.
			return (int)(GetCurrentServerTimeMS() / (1000 * 60 * 60 * 24));
		}
		
		public long GetServerTodayInMS()
		{
			// Start of the current server day in ms. The long literals make the product long,
			// because a day count times 86,400,000 overflows int.
			return GetServerToday() * 1000L * 60L * 60L * 24L;
		}
		
		public int GetServerWeek()
		{
			// Weeks counted in seven-day steps from the epoch day, so days 7 to 13 are week 1.
			return GetServerToday() / 7;
		}
		
		public int GetServerMonth()
		{
			return 0;
		}
		
		public bool IsRequestActionInQueue(string p_action)
		{
			// Looks only at requests still waiting in _requestQueue. It does not see the one in
			// flight, callback requests or parked token requests.
			if (_requestQueue == null || _requestQueue.Count == 0)
				return false;
			foreach (ServerRequest request in _requestQueue)
			{
				if (request.action == p_action)
					return true;
			}
			return false;
		}
		
		public void ClearRequestActionInQueue(string p_action)
		{
			if (_requestQueue == null || _requestQueue.Count == 0)
				return;
			// Walks backwards so RemoveAt does not shift items not yet visited, and every match is
			// removed.
			for (int i = _requestQueue.Count - 1; i >= 0; i --)
			{
				if (_requestQueue[i].action == p_action)
					_requestQueue.RemoveAt(i);
			}
		}
		
		public void RequestServerTime()
		{
			RequestServerTime(null);
		}
		
		public void RequestServerTime(ServerRequestReturn p_callback)
		{
			// Set before sending so token requests arriving meanwhile are parked without starting
			// another getTime.
			_isRequestingServerTime = true;
			Hashtable data = new Hashtable();
			// ProcessServerResponseValid reads this value back from the reply's input and
			// subtracts it from the server time.
			data["ct"] = GetCurrentTimeMS().ToString();
			// Sent without a token, so it skips the parking that waits for server time.
			SendRequest("getTime", data, false, p_callback);
		}
		
		public string RequestServerToken()
		{
			// Computes the current user's token locally and sends nothing.
			return GetServerToken(null);
		}
		
		public void ClearUserScores(string p_userId, string[] p_levelIds)
		{
			ClearUserScores(p_userId, p_levelIds, true);
		}
		
		public void ClearUserScores(string p_userId, string[] p_levelIds, bool p_useWeek)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			// wk is 1 or 0 from p_useWeek. lids joins the ids with commas, so {"a","b"} becomes
			// "a,b".
			data["wk"] = p_useWeek?1:0;
			data["lids"] = string.Join(",", p_levelIds);
			// The SendRequest result is discarded, so callers cannot tell a sent request from a
			// parked or rejected one.
			SendRequest("clearScores", data, true);
		}
		
		public void ClearMyScores(string[] p_levelIds)
		{
			ClearUserScores(currentUserId, p_levelIds, true);
		}
		
		public void ClearMyScores(string[] p_levelIds, bool p_useWeek)
		{
			ClearUserScores(currentUserId, p_levelIds, p_useWeek);
		}
		
		public void SetVersionNumber(string p_userId, int p_versionNumber)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["cv"] = p_versionNumber;
			SendRequest("setVersion", data, true);
		}
		
		public void SetMyVersionNumber(int p_versionNumber)
		{
			SetVersionNumber(currentUserId, p_versionNumber);
		}
		
		public void GetLastRanking(string p_userId, string p_levelId)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["lid"] = p_levelId;
			SendRequest("getLastRanking", data, true);
		}
		
		public void GetMyLastRanking(string p_levelId)
		{
			GetLastRanking(currentUserId, p_levelId);
		}
		
		public bool SubmitUserLevelScore(string p_userId, string p_levelId, int p_score)
		{
			return SubmitUserLevelScore(p_userId, p_levelId, p_score, true);
		}
		
		public bool SubmitUserLevelScore(string p_userId, string p_levelId, int p_score, bool p_useWeek)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["wk"] = p_useWeek?1:0;
			data["lid"] = p_levelId;
			data["sc"] = p_score;
			return SendRequest("submitScore", data, true);
		}
		
		public bool SubmitMyLevelScore(string p_levelId, int p_score)
		{
			return SubmitUserLevelScore(currentUserId, p_levelId, p_score, true);
		}
		
		public bool SubmitMyLevelScore(string p_levelId, int p_score, bool p_useWeek)
		{
			return SubmitUserLevelScore(currentUserId, p_levelId, p_score, p_useWeek);
		}
		
		public bool SyncFriends(string[] p_friends)
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			data["gid"] = gameId;
			data["f"] = string.Join(",", p_friends);
			return SendRequest("syncFriends", data, true);
		}
		
		public bool SyncScores(string[] p_levelIds, int[] p_scores)
		{
			return SyncScores(p_levelIds, p_scores, true);
		}
		
		public bool SyncScores(string[] p_levelIds, int[] p_scores, bool p_useWeek)
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			data["gid"] = gameId;
			data["wk"] = p_useWeek?1:0;
			data["lids"] = string.Join(",", p_levelIds);
			string scs = string.Empty;
			foreach(int score in p_scores)
			{
				// The first score is written without a leading comma, so {10, 0, 5} becomes
				// "10,0,5" and an empty array leaves scs empty.
				if (scs == string.Empty)
					scs += score;
				else
					scs = scs + "," + score;
			}
			data["scs"] = scs;
			return SendRequest("syncScores", data, true);
		}
		
		public bool GetTopScores(string p_levelId)
		{
			return GetTopScores(p_levelId, true);
		}
		
		public bool GetTopScores(string p_levelId, bool p_useWeek)
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			data["gid"] = gameId;
			data["wk"] = p_useWeek?1:0;
			data["lid"] = p_levelId;
			return SendRequest("getTopScores", data, true);
		}
		
		public bool GetMyCurrentLevel()
		{
			return GetUserCurrentLevel(currentUserId);
		}
		
		public bool GetUserCurrentLevel(string p_userId)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			return SendRequest("getCurrentLevel", data, true);
		}
		
		public bool SetCurrentLevel(string p_userId, string p_levelId)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["lid"] = p_levelId;
			data["gid"] = gameId;
			return SendRequest("setCurrentLevel", data, true);
		}
		
		public bool SetMyCurrentLevel(string p_levelId)
		{
			return SetCurrentLevel(currentUserId, p_levelId);
		}
		
		public bool GetFriendsCurrentLevels(string p_userId)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			return SendRequest("getFriendsCurrentLevels", data, true);
		}
		
		public bool GetMyFriendsCurrentLevels()
		{
			return GetFriendsCurrentLevels(currentUserId);
		}
		
		public bool GetUserScores(string p_userId)
		{
			return GetUserScores(p_userId, true);
		}
		
		public bool GetUserScores(string p_userId, bool p_useWeek)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["wk"] = p_useWeek?1:0;
			return SendRequest("getUserScores", data, true);
		}
		
		public bool GetMyScores()
		{
			return GetUserScores(currentUserId);
		}
		
		public bool GetFriendsLevelScores(string p_levelId)
		{
			return GetFriendsLevelScores(p_levelId, true);
		}
		
		public bool GetFriendsLevelScores(string p_levelId, bool p_useWeek)
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			data["gid"] = gameId;
			data["wk"] = p_useWeek?1:0;
			data["lid"] = p_levelId;
			return SendRequest("getLevelScores", data, true);
		}
		
		public bool SendMessages(string p_userId, string[] p_recipients, string p_item = "0", string p_message = "Sup Bro")
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			// suid carries the sender while uid is always the current user. SendRequest signs the
			// token with suid when it is present.
			data["suid"] = p_userId;
			data["ruids"] = string.Join(",", p_recipients);
			data["gid"] = gameId;
			data["item"] = p_item;
			data["msg"] = p_message;
			return SendRequest("sendMessages", data, true);
		}
		
		public bool SendMessagesFromMe(string[] p_recipients, string p_item = "0", string p_message = "Sup Bro")
		{
			return SendMessages(currentUserId, p_recipients, p_item, p_message);
		}
		
		public bool AcceptMessages(string p_userId, string[] p_messageIds)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["mids"] = string.Join(",", p_messageIds);
			return SendRequest("acceptMessages", data, true);
		}
		
		public bool AcceptMyMessages(string[] p_messageIds)
		{
			return AcceptMessages(currentUserId, p_messageIds);
		}
		
		public bool GetInbox(string p_userId, ServerRequestReturn p_callback = null)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			// A request with a callback skips the queue and starts its own coroutine at once.
			return SendRequest("getInbox", data, true, p_callback);
		}
		
		public bool GetMyInbox(ServerRequestReturn p_callback = null)
		{
			return GetInbox(currentUserId, p_callback);
		}
		
		public bool GetGameDataVersion(string p_social)
		{
			Hashtable data = new Hashtable();
			data["social"] = p_social;
			// Sent without a token and without uid or gid, so it goes out before server time is
			// known and skips the empty-id checks.
			return SendRequest("getGameDataVersion", data, false);
		}
		
		public bool GetGameData(string p_social)
		{
			Hashtable data = new Hashtable();
			data["uid"] = gameId;
			data["gid"] = gameId;
			data["social"] = p_social;
			return SendRequest("getGameData", data, true);
		}
		
		public bool UpdateProfile(string p_userId, string p_profileData)
		{
			return UpdateProfile(p_userId, p_profileData, null);
		}
		
		public bool UpdateProfile(string p_userId, string p_profileData, ServerRequestReturn p_callback)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["prof"] = p_profileData;
			return SendRequest("updateProfile", data, true, p_callback);
		}
		
		public bool UpdateMyProfile(string p_profileData)
		{
			return UpdateProfile(currentUserId, p_profileData);
		}
		public bool UpdateMyProfile(string p_profileData, ServerRequestReturn p_callback)
		{
			return UpdateProfile(currentUserId, p_profileData, p_callback);
		}
		
		public bool GetProfile(string p_userId, string[] p_properties, ServerRequestReturn p_callback)
		{
			return GetProfile(p_userId, string.Join(",", p_properties), p_callback);
		}
		
		public bool GetProfile(string p_userId, string p_properties, ServerRequestReturn p_callback)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["prof"] = p_properties;
			return SendRequest("getProfile", data, true, p_callback);
		}
		
		public bool GetMyProfile(string p_properties)
		{
			return GetProfile(currentUserId, p_properties, null);
		}
		
		public bool GetMyProfile(string[] p_properties)
		{
			return GetProfile(currentUserId, string.Join(",", p_properties), null);
		}
		
		public bool SubmitExperience(string p_userId, long p_experience)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			data["exp"] = p_experience.ToString();
			return SendRequest("submitExp", data, true);
		}
		
		public bool SubmitMyExperience(long p_experience)
		{
			return SubmitExperience(currentUserId, p_experience);
		}
		
		public bool GetExperience(string p_userId)
		{
			return GetExperience(p_userId, null);
		}
		
		public bool GetExperience(string p_userId, ServerRequestReturn p_callback)
		{
			Hashtable data = new Hashtable();
			data["uid"] = p_userId;
			data["gid"] = gameId;
			return SendRequest("getExp", data, true, p_callback);
		}
		
		public bool GetMyExperience()
		{
			return GetExperience(currentUserId, null);
		}
		
		public bool GetMyExperience(ServerRequestReturn p_callback)
		{
			return GetExperience(currentUserId, p_callback);
		}
		
		public bool SubmitData(int p_index, string p_data)
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			data["gid"] = gameId;
			data["ind"] = p_index;
			data["d"] = p_data;
			return SendRequest("submitData", data, true);
		}
		
		public bool GetData(int p_index)
		{
			return GetData(p_index, null);
		}
		
		public bool GetData(int p_index, ServerRequestReturn p_callback)
		{
			Hashtable data = new Hashtable();
			data["uid"] = currentUserId;
			data["gid"] = gameId;
			data["ind"] = p_index;
			return SendRequest("getData", data, true, p_callback);
		}
		
		public virtual bool SendRequest(string p_action, Hashtable p_data, bool p_needsToken)
		{
			return SendRequest(p_action, p_data, p_needsToken, null);
		}
		
		public virtual bool SendRequest(string p_action, Hashtable p_data, bool p_needsToken, ServerRequestReturn p_callback)
		{
			// Token requests need server time. Before the first getTime reply they are parked and
			// false is returned, even though they will be sent later.
			if (p_needsToken && !this.isTimeSet)
			{
				if (_requestsWhenHavingServerTime == null)
				{
					_requestsWhenHavingServerTime = new List<Hashtable>();
				}
				Hashtable param = new Hashtable();
				param["action"] = p_action;
				param["data"] = p_data;
				param["token"] = p_needsToken;
				param["callback"] = p_callback;

				_requestsWhenHavingServerTime.Add(param);
				// A getTime starts only if none is outstanding, and its reply replays the parked
				// list.
				if (!_isRequestingServerTime)
					RequestServerTime();
				return false;
			}
			
			// These checks run after parking, so a parked request with an empty uid or gid is
			// dropped without notice when replayed. A present but null or empty id returns false
			// and sends nothing.
			if (p_data.ContainsKey("uid"))
			{
				string uid = (string)p_data["uid"];
				if (uid == null || uid == string.Empty)
					return false;
			}
			if (p_data.ContainsKey("gid"))
			{
				string gid = (string)p_data["gid"];
				if (gid == null || gid == string.Empty)
					return false;
			}
			// The token is signed for suid first, then uid, else currentUserId. Like "a", it is
			// written into the caller's Hashtable.
			if (p_needsToken)
			{
				if (p_data.ContainsKey("suid"))
					p_data["token"] = GetServerToken((string)p_data["suid"]);
				else if (p_data.ContainsKey("uid"))
					p_data["token"] = GetServerToken((string)p_data["uid"]);
				else
					p_data["token"] = GetServerToken(currentUserId);
			}
			p_data["a"] = p_action;
			ServerRequest request = new ServerRequest(this.serverUrl, p_data);
			
			// Without a callback the request waits for ProcessRequestQueue. With one, it runs at
			// once alongside the queue and never becomes currentRequest.
			if (p_callback == null)
			{
				_requestQueue.Add(request);
				Log("Appending request to queue:\n " + request.ToString());
				ProcessRequestQueue();
			}
			else
			{
				Log("Process request to queue:\n " + request.ToString());
				StartCoroutine( ProcessRequest(request, p_callback) );
			}
			// True means queued or started, not that the server accepted the request.
			return true;
		}
		
		protected virtual string GetServerToken(string p_userId)
		{
			if (p_userId == null)
				p_userId = currentUserId;
			// Server time rounded down to the minute: 1,234,567 ms becomes 20 × 60,000 =
			// 1,200,000, so the token stays the same for that whole minute.
			long timestamp = (GetCurrentTimeMS() + clientTimeOffset) / ServerWrapper.roundMinutes * ServerWrapper.roundMinutes;
			string appendedString = p_userId + gameId + timestamp.ToString();
			byte[] appendedBytes = System.Text.Encoding.UTF8.GetBytes(appendedString);
			System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			byte[] hashFromBytes = sha1.ComputeHash(appendedBytes);
			sha1.Clear();
			// The 20-byte hash as uppercase hex with the dashes removed, giving 40 characters.
			return System.BitConverter.ToString(hashFromBytes).Replace("-",string.Empty);
		}
		
		protected virtual void ProcessRequestQueue()
		{
			if (_requestQueue.Count == 0)
				return;
			// Only one queued request is in flight at a time.
			if (this.currentRequest != null)
				return;
			float now = Time.time;
			// With minRequestDelay at zero, any later Time.time passes. If the check fails nothing
			// retries, and the queue moves on at the next SendRequest or finished request.
			if (now - _lastRequestTime > this.minRequestDelay)
			{
				_lastRequestTime = now;
				this.currentRequest = _requestQueue[0];
				_requestQueue.RemoveAt(0);
				StartCoroutine( ProcessRequest(this.currentRequest, null) );
			}
		}
		
		protected virtual IEnumerator ProcessRequest(ServerRequest p_request, ServerRequestReturn p_callback)
		{
			if (p_request == null)
				yield break;
			Log("Sending request to server:\n    " + p_request.ToString());
			WWW www = p_request.ToRequest();
			// Suspends until the WWW finishes, whether or not it failed.
			yield return www;
			// Cleared whatever the outcome, so after a failed getTime the next token request can
			// start another.
			if (p_request.action == "getTime")
				_isRequestingServerTime = false;

			// Callback requests are never currentRequest, so only a queued request frees the slot.
			if (this.currentRequest == p_request)
				this.currentRequest = null;
			// The next queued request starts before this response is dispatched.
			ProcessRequestQueue();
			
			if (www.error != null)
			{
				ServerResponse wwwErrorResponse = new ServerResponse(true, www.error);
				wwwErrorResponse.wwwError = true;
				wwwErrorResponse.request = p_request;
				Log("WWW Error: " + wwwErrorResponse.errorMessage + "\nLink: " + p_request.ToString()); 
				DispatchResponse(wwwErrorResponse, p_callback);
			}
			else
			{
				ProcessServerResponse(www.text, p_request, p_callback);
			}
			// Disposed only after the response handlers have run.
			p_request.Dispose();
		}
		
		protected virtual void ProcessServerResponse(string p_data, ServerRequest p_request, ServerRequestReturn p_callback)
		{
			// An empty body, unparseable JSON or a reply missing input or output each produce an
			// error response with action and request set, dispatched like a WWW error.
			if (p_data == null || p_data.Length == 0)
			{
				ServerResponse errorResponse = new ServerResponse(true, "Error: JSON response from server is empty.\nLink: " + p_request.ToString());
				errorResponse.action = p_request.action;
				errorResponse.request = p_request;
				Log(errorResponse.errorMessage);	
				DispatchResponse(errorResponse, p_callback);	
				return;
			}
			
			Log("ProcessServerResponse: \n\t" + p_data);
			Hashtable decodedJson = JsonSerializer.Decode<Hashtable>(p_data);
			
			if (decodedJson == null || decodedJson.Count < 1)
			{
				ServerResponse errorResponse = new ServerResponse(true, "Error: JSON response from server cannot be parsed.\nLink: " + p_request.ToString());
				errorResponse.action = p_request.action;
				errorResponse.request = p_request;
				Log(errorResponse.errorMessage);
				DispatchResponse(errorResponse, p_callback);
				return;
			}
			
			// Checks input before output, so a reply lacking both reports input.
			string missingField = CheckHasFields(decodedJson, new string[] {"input","output"});
			
			
			if (missingField != null)
			{
				ServerResponse errorResponse = new ServerResponse(true, "Error: JSON response from server missing '" + missingField + "'.\nLink: " + p_request.ToString());
				errorResponse.action = p_request.action;
				errorResponse.request = p_request;
				Log(errorResponse.errorMessage);
				DispatchResponse(errorResponse, p_callback);
				return;
			}
			
			ServerResponse serverResponse = new ServerResponse(decodedJson);
			serverResponse.action = p_request.action;
			serverResponse.request = p_request;
			
			// Runs before dispatch, so for getTime the offset is set and parked requests are
			// resent before listeners see the reply.
			ProcessServerResponseValid(serverResponse);
			DispatchResponse(serverResponse, p_callback);
		}
		
		protected virtual void ProcessServerResponseValid(ServerResponse p_serverResponse)
		{
			string action = p_serverResponse.action;
			if (action == "getTime")
			{
				long clientTimeMS = long.Parse((string)p_serverResponse.input["ct"]);
				long serverTimeMS = long.Parse((string)p_serverResponse.output["st"]);
				// For example, ct 1,000,000 and st 1,003,500 give an offset of 3,500, so
				// GetCurrentServerTimeMS runs 3.5 s ahead of the device.
				this.clientTimeOffset = serverTimeMS - clientTimeMS;
				this.connected = true;
				// isTimeSet must be true before the replay loop, or SendRequest would park each
				// request again into the list being enumerated.
				this.isTimeSet = true;
				_isRequestingServerTime = false;
				if (_requestsWhenHavingServerTime != null && _requestsWhenHavingServerTime.Count > 0)
				{
					// Replayed in the order they were parked, each through the full SendRequest
					// checks. The list is then dropped.
					foreach(Hashtable param in _requestsWhenHavingServerTime)
					{
						this.SendRequest((string)param["action"],
						                 (Hashtable)param["data"],
						                 (bool)param["token"],
						                 (ServerRequestReturn)param["callback"]);
					}
					_requestsWhenHavingServerTime = null;
				}
			}
		}
		
		protected virtual void DispatchResponse(ServerResponse p_serverResponse, ServerRequestReturn p_callback)
		{
			if (p_serverResponse == null)
				return;

			// The shared event fires before the per-request callback, and the response is disposed
			// right after both, so handlers should not keep it.
			if (this.OnServerRequestReturn != null)
			{
				this.OnServerRequestReturn(p_serverResponse);
			}
			if (p_callback != null)
			{
				p_callback(p_serverResponse);
			}
			p_serverResponse.Dispose();
		}

		private string CheckHasFields(Hashtable p_object, string[] p_fields)
		{
			// Returns the first field missing in p_fields order, or null when all exist or the
			// list is empty.
			foreach (string field in p_fields)
			{
				if (!p_object.ContainsKey(field))
					return field;
			}
			return null;
		}
		
		private bool ValidateInputOutput(Hashtable p_input, Hashtable p_output, string p_action)
		{
			string missingField;
			if (ServerConfig.FIELDS.ContainsKey(p_action + "input"))
			{
				missingField = CheckHasFields(p_input, (string[]) ServerConfig.FIELDS[p_action + "input"]);
				if (missingField != null)
				{
					Log("Error: JSON response from server missing '" + missingField + "' in 'input");
					return false;
				}
			}
			if (ServerConfig.FIELDS.ContainsKey(p_action + "output"))
			{
				missingField = CheckHasFields(p_output, (string[]) ServerConfig.FIELDS[p_action + "output"]);
				if (missingField != null)
				{
					Log("Error: JSON response from server missing '" + missingField + "' in 'output");
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Empty hook: log messages are discarded unless a subclass overrides it.
		/// </summary>
		protected virtual void Log(string p_data)
		{
		}
	}
}
