/*
 * Holds one player's profile (identity, experience and level, rank, avatars, purchases, assigned
 * attributes, play style, wins and losses, icon) and moves it between three places: local ES2
 * files, the game server through ServerConnection, and other PlayerProfile instances. A local
 * profile (isMe) reads every local file in its constructor. Each Write method saves only when its
 * matching changed flag is true. Server reads raise loadingCounter and go through a callback that
 * lowers it, parses the response and raises OnLoadingDataComplete with a tag such as
 * "FullProfile", "Icon" or "WinsLoses". LevelHelpers converts experience to levels and match
 * rewards, and TournamentInfo stores one tournament's setup and prize lookup.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

using UnityEngine;

using com.weldezo.server;

//=====================================================
public partial class PlayerProfile
{
	/// <summary>
	/// Side length in pixels of the square ARGB32 texture created before icon bytes are loaded into
	/// it.
	/// </summary>
	public const int iconWidth = 128;
		
	/// <summary>
	/// Marks the local player's profile: only such a profile reads local files in the constructor,
	/// keeps a playStyleRecord, and passes the isMe checks in the Send and Submit methods.
	/// </summary>
	public bool isMe;
	/// <summary>
	/// Set to true by ReadAllPlayerData and RetrieveFullProfile, and copied by LoadFrom.
	/// </summary>
	public bool isPlayer;
	
	#region properties
	public string uid { get; private set; }
	public string name { get; private set; }
	
	public Texture2D icon = null;
	public Gender gender = Gender.None;
	public Country country = Country.Australia;
	public int level = 1;
	public long exp = 0;
	public int rank = -1;
	
	public PlayerAttributes stats;
	public PlayerPlayingStyle playStyle;
	public PlayerPlayingStyleRecording playStyleRecord;
	
	public bool winsLossesChanged = false;
	public ProfileWinsLoses winsLosses;
	
	/// <summary>
	/// Counts pending loads: each request raises it, each callback lowers it, and ClearAllData
	/// resets it to zero.
	/// </summary>
	private int loadingCounter = 0;
	public bool LoadingData
	{
		get { return loadingCounter > 0; }
	}
	
	public bool avatarDataChanged = false;
	public bool attributeDataChanged = false;
	public bool playerPurchasesChanged = false;
	public bool playDataChanged = false;
	public bool iconChanged = false;
	#endregion
	
	#region avatar data
	public AvatarData avatarData = null;
	public string[] purchaseData = null;
	public List<AvatarData> allCharacters = null;
	#endregion
	
	#region Classes and Events
	
	/// <summary>
	/// Shared by every instance and keyed by uid plus a suffix: "_profile" holds a cloned
	/// ServerResponse, "_profile_loading" marks a request in flight, and "_icon" holds a Texture2D.
	/// </summary>
	public static Hashtable cachedProfiles = new Hashtable();
	public static Hashtable cachedPremadeExp = new Hashtable();
	public static Hashtable cachedIcon = new Hashtable();
	
	private Action<PlayerProfile, string> loadingDataComplete;
    public event Action<PlayerProfile, string> OnLoadingDataComplete { add { loadingDataComplete += value; } remove { loadingDataComplete -= value; } } 

	#endregion
	
	#region Constructors & Core functions
	public PlayerProfile(bool p_isMe, string name = "")
	{
		this.stats = new PlayerAttributes();
		this.playStyle = new PlayerPlayingStyle();
		this.winsLosses = new ProfileWinsLoses();
		this.purchaseData = new string[0];
		this.allCharacters = new List<AvatarData>();
		this.isMe = p_isMe;
		if (this.isMe)
		{
			this.playStyleRecord = new PlayerPlayingStyleRecording();
			// Runs before the name check below, so a name read from md.dat is already in place
			// there.
			this.ReadAllPlayerData();
		}
		
		// This runs after ReadAllPlayerData: without a name given, a name just loaded from md.dat is kept.
		if (((name == null) || (name == string.Empty)) && ((this.name == null) || (this.name == string.Empty)))
		{
			if (this.isMe) {
				this.name = "Player";
			} else {
				this.name = "Opponent";
			}
		}
		else if ((name != null) && (name != string.Empty))
		{
			this.name = name;
		}
	}
	
	public static Country EnumCountry (string p_country) {
		// Enum.Parse matches the member name case-sensitively and throws ArgumentException on an
		// unknown name.
		return (Country)Enum.Parse (typeof(Country), p_country);
	}
	
	public void SetUID(string newUID)
	{
		this.uid = newUID;
	}

	public void SetName(string newName)
	{
		this.name = newName;
	}
	
	public void ReadAllPlayerData()
	{
		// Taken before isPlayer is set to true a few lines down, so the log shows the earlier
		// state.
		string user = isMe ? "me" : (isPlayer ? "player" : "AI");
		Log("Profile " + this.uid + "(" + user + "): ReadAllPlayerData()");
		this.isPlayer = true;
		
		// Each Read step below returns without change when its file does not exist.
		ReadMiscData ();   // exp, winlose
		ReadAvatarData(); // character
		ReadAssignAttributeData(); // attribute
		ReadAllPlayStyle();
		ReadPurchaseData();
        ReadIconData();
	}
	
	/// <summary>
	/// Each Write method returns early unless its changed flag is set, so all four flags are raised
	/// first. The icon file is not part of this write.
	/// </summary>
	public void ForceWriteAllData() {
		if (!isMe) {
			return;
		}
		
		if (avatarData == null) {
			Log ("ForceWriteAllData with avatarData null ??!!!");
			return;
		}
		
		this.avatarDataChanged = true;
		this.attributeDataChanged = true;
		this.playDataChanged = true;
		this.playerPurchasesChanged = true;
		
		WriteMiscData ();
        WriteAvatarData(this.avatarData);
        WriteAssignAttributeData(this.GetAssignAttributeString());
        WriteAllPlayStyle(this.playStyle.Save());
        WritePurchaseData(this.GetPurchaseDataString());
	}
	
	public void RetrieveAllUserData()
	{
		RetrieveFullProfile();
	}

	/// <summary>
	/// Copies another profile's state into this one. avatarData and each character are cloned and
	/// winsLosses goes through Save and Load, but icon is the same Texture2D reference.
	/// purchaseData and playStyleRecord are not copied.
	/// </summary>
	public void LoadFrom(PlayerProfile p_profile)
	{		
		uid = p_profile.uid;
		name = p_profile.name;
		
        level = p_profile.level;
        exp = p_profile.exp;
        rank = p_profile.rank;
		
		this.playStyle.style = p_profile.playStyle.style;
		this.playStyle.tactic = p_profile.playStyle.tactic;
		this.playStyle.toughness = p_profile.playStyle.toughness;

		stats.CopyFrom(p_profile.stats);
		winsLosses.Load(p_profile.winsLosses.Save());
		
		this.icon = p_profile.icon;
		this.gender = p_profile.gender;
		this.country = p_profile.country;

		isPlayer = p_profile.isPlayer;
		
		this.avatarData = p_profile.avatarData != null ? p_profile.avatarData.Clone() : null;
		this.allCharacters = new List<AvatarData>();
		if (p_profile.allCharacters != null) {
			foreach (AvatarData ad in p_profile.allCharacters) {
				this.allCharacters.Add(ad.Clone ());
			}
		}
	}

	#region Default functions
	/// <summary>
	/// Loads a premade from Resources. For example, Female looks up
	/// "PreMadeAvatars/Premades/_FemaleDefaultCharacter". Gender.None is treated as Male, and a
	/// missing asset falls back to the male premade. The result gets the requested country.
	/// </summary>
	public static AvatarData GenerateDefaultAvatarByGender (Gender p_gender, Country p_setCountry = Country.Australia) {
		if (p_gender == Gender.None) p_gender = Gender.Male;
		string pathName = "_" + p_gender.ToString () + "DefaultCharacter";
		string path = "PreMadeAvatars/Premades/" + pathName;
		PreMadeAvatar pm = Resources.Load<PreMadeAvatar>(path);
		if (pm == null)
		{
			Debug.LogError ("Didnt found premade avatar: " + path);
			return GenerateDefaultAvatarByGender(Gender.Male, p_setCountry);
		}
		AvatarData ava = new AvatarData (pm.data);
		ava.SetCountry (p_setCountry.ToString ());
		return ava;
	}

	public AvatarData GetDefaultAvatarByGender(Gender p_gender) {
		return GenerateDefaultAvatarByGender (p_gender, country);
	}

	public void LoadDefaultCharacter (Gender p_gender) {	
		if (p_gender == Gender.None) p_gender = Gender.Male;
		LoadAllPremadeData ("_" + p_gender.ToString () + "DefaultCharacter");
	}
	#endregion

	#region Data functions
	/// <summary>
	/// Resets counter, identity, avatars, purchases, experience and wins/losses. stats and
	/// playStyle are kept.
	/// </summary>
	public void ClearAllData ()
	{
		loadingCounter = 0;
		
		uid = null;
		name = null;
        
		avatarData = null;
		allCharacters = null;
		
		purchaseData = null;

		ClearMiscData ();
	}

	private void ClearMiscData()
	{
		exp = 0;
		level = 1;
		winsLosses.Clear();
	}
	
	public void ClearScoreForNewWeek()
	{
		winsLosses.Clear();
	}
	
	public void GainExperience(int amount)
	{
		exp += amount;
		// Level is always recomputed from total experience rather than raised step by step.
		level = LevelHelpers.XpToLevel(exp);
	}
	
	public float GetRankingPoint()
	{
		// Wins count two points and losses one. For example, 5 wins and 4 losses give 5*2 - 4 = 6.
		return (winsLosses.exhibitionWins + winsLosses.tournamentWins)*2 - (winsLosses.exhibitionLosses + winsLosses.tournamentLosses)*1;
	}
	#endregion
	#endregion

	#region Connecting to Server functions
	/// <summary>
	/// Each call raises loadingCounter. The callback lowers it, and on a cache hit that happens
	/// synchronously. While an earlier request is still marked as loading, a new call lowers it
	/// again and returns without contacting the server. p_force skips both the cache and that wait.
	/// </summary>
	public void RetrieveFullProfile(bool p_force = false)
	{
		this.loadingCounter++;
		this.isPlayer = true;
		// cachedProfiles is static and keyed by uid, so every instance with the same uid shares
		// the latest cached response.
		if (!p_force && cachedProfiles.ContainsKey(uid + "_profile"))
		{
			Log ("Load " + uid + " profile from cached");
			OnFullProfileCallBack(((ServerResponse)cachedProfiles[uid + "_profile"]));
			return;
		}
		if (!p_force && cachedProfiles.ContainsKey(uid + "_profile_loading"))
		{
			this.loadingCounter--;
			return;
		}
		if (isMe) {
			ServerConnection.Instance.GetFullMyProfile (OnFullProfileCallBack);
		}
		else
		{
			ServerConnection.Instance.GetFullFriendProfile(uid, OnFullProfileCallBack);
		}
		cachedProfiles[uid + "_profile_loading"] = true;
	}
	/// <summary>
	/// Accepts a response fetched elsewhere and runs it through the same parsing path as a
	/// requested one.
	/// </summary>
	public void UpdateFullProfileFromServer(ServerResponse rp) {
		// The callback lowers the counter, so it is raised first as a request would.
		this.loadingCounter++;
		OnFullProfileCallBack(rp);
	}
	
	private void OnFullProfileCallBack(ServerResponse rp)
	{
		// The loading marker is removed even on error, so a later call can try the server again.
		this.loadingCounter--;
		cachedProfiles.Remove(uid + "_profile_loading");
		if (rp.error || rp.output == null)
		{
			return;
		}
		// Each successful response replaces the cached one.
		cachedProfiles[uid + "_profile"] = rp.Clone();
		
		// Each field is optional. A key that is absent leaves the current value unchanged.
		Hashtable profileData = (Hashtable)rp.output["prof"];
		if (profileData.ContainsKey("uid")) {
			this.uid = (string)profileData["uid"];
		}
		if (profileData.ContainsKey("name")) {
			this.name = (string)profileData["name"];
		}
		if (profileData.ContainsKey("exp")) {
			this.ParseExperience((string)profileData["exp"]);
		}
		if (profileData.ContainsKey("country")) {
			string position = (string)profileData["country"];
			if (position != null && position != string.Empty) {
				this.rank = int.Parse(position);
			}
			// An empty or non-positive value is stored as 101. For the local profile, a smaller
			// rank overwrites tournamentProgression.highestRank.
			if (this.rank < 1) {
				this.rank = 101;
			}
			if(isMe && rank < UserData.tournamentProgression.highestRank) {
				UserData.tournamentProgression.highestRank = rank;
			}
		}
		if (profileData.ContainsKey("gender")) {
			this.gender = GenderUtils.EnumGender((string)profileData["gender"]);
		}
		// Handled before "av": parsing "av" then sets country again from the chosen character
		// through ParseAvatarData.
		if (profileData.ContainsKey("country_zzz")) {
			this.ParseCountry((string)profileData["country_zzz"], true);
		}
		if (profileData.ContainsKey("av")) {
			this.ParseFullCharactersData((string)profileData["av"]);
		}
		if (profileData.ContainsKey("ad")) {
			this.ParseAssignAttributeData((string)profileData["ad"]);
		}
		if (profileData.ContainsKey("pc")) {
			this.ParsePurchaseData((string)profileData["pc"]);
		}
		if (profileData.ContainsKey("pt")) {
			this.ParsePlayStyle((string)profileData["pt"]);
		}
		if (loadingDataComplete != null) {
			this.loadingDataComplete (this, "FullProfile");
		}
    }
	#endregion
	
	#region Connecting to Server functions
	
	/// <summary>
	/// Uploads the whole character list string, in the same format as av.dat.
	/// </summary>
	public void SendAvatarData()
	{
		if (avatarData == null)
		{
			return;
		}
		
		Log("Send avatar data to server");
		ServerConnection.Instance.UpdateMyAvatarData(this.GetFullCharactersDataString());
	}
	
	/// <summary>
	/// Sends one request carrying all three strings along with a flag for each, and does nothing
	/// while avatarData or purchaseData is null.
	/// </summary>
	public void SendAvatarPurchaseAttribute(bool p_updateAvatar, bool p_updatePurchase, bool p_updateAttribute)
	{
		if (avatarData == null || purchaseData == null)
		{
			return;
		}
		
		Log ("Send avatar, purchase, attribute data to server");
		ServerConnection.Instance.UpdateAvatarPurchaseAttribute(p_updateAvatar, this.GetFullCharactersDataString(), p_updatePurchase, this.GetPurchaseDataString(), p_updateAttribute, this.GetAssignAttributeString());
	}
	
	public void SendAttributeData()
	{
		if (stats == null)
		{
			return;
		}
		
		Log("Send attribute data to server");
		ServerConnection.Instance.UpdateMyAttributeData(this.GetAssignAttributeString());
	}
	
	public void SendPurchaseData()
	{
		if (purchaseData == null)
		{
			return;
		}
		
		Log("Send purchase data to server");
		ServerConnection.Instance.UpdateMyPurchaseData(this.GetPurchaseDataString());
	}
	
	public void SendPlayStyle()
	{
		if (playStyle == null)
		{
			return;
		}
		
		Log("Send play style to server");
		ServerConnection.Instance.UpdateMyPlayStyle(this.playStyle.Save());
	}
	
	/// <summary>
	/// Makes two requests: experience plus play style, then wins and losses with no callback.
	/// </summary>
	public void SendExpAndPlayStyle()
	{
		if (!isMe)
		{
			return;
		}
		
		Log ("Send Experience and PlayStyle");
		ServerConnection.Instance.UpdateMyExpAndPlayStyle(this.exp.ToString(), this.playStyle.Save());
		SendWinsLosses(null);
	}

    public void SendExpRankAndPlayStyle()
    {
        if (!isMe)
        {
            return;
        }
        Log("Send Experience, Rank and PlayStyle");
        // Sends the stored highestRank rather than the current rank field.
        ServerConnection.Instance.UpdateMyExpRankAndPlayStyle(this.exp.ToString(), UserData.tournamentProgression.highestRank.ToString(), this.playStyle.Save());
        SendWinsLosses(null);
    }
	
	public void SendFullProfile(ServerWrapper.ServerRequestReturn p_callback)
	{
		if (!isMe)
		{
			return;
		}
		
		Log ("Send full profile to server: Name, Exp, Attribute, PlayStyle, Avatar, Purchase");
        // Returns without calling p_callback when this is not the local profile.
        ServerConnection.Instance.UpdateMyFullProfile(this.name, this.exp.ToString(), UserData.tournamentProgression.highestRank.ToString(), this.GetAssignAttributeString(), this.playStyle.Save(), this.GetFullCharactersDataString(), this.GetPurchaseDataString(), p_callback);
	}
	
	/// <summary>
	/// Makes two server requests, neither with a callback.
	/// </summary>
	public void SendInitProfile()
	{
		SendFullProfile(null);
		SendWinsLosses(null);
	}
    
	public void SendExperience()
	{
		Log ("Sending experience to server");
		ServerConnection.Instance.SubmitMyExperience(this.exp);
	}
	
	public void SendIconData(ServerWrapper.ServerRequestReturn p_callback)
	{
		if (this.icon == null)
		{
			return;
		}
		
		Log ("Sending icon data to server");
        // Latin-1 maps each byte to one character and back, so every PNG byte survives.
        Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
        string icondata = latin1.GetString(icon.EncodeToPNG());
        icondata = WWW.EscapeURL(icondata);
		ServerConnection.Instance.UpdateMyAvatarIcon(icondata, p_callback);
	}
	#endregion

	#region Retrieving functions
	
	/// <summary>
	/// The icon is cleared first. On a cache hit the counter goes back down at once and the cached
	/// Texture2D object is shared with the other instances for this uid.
	/// </summary>
	public void RetrieveIconData()
	{
		Debug.Log ("Retrieving icon data from server");
		this.loadingCounter++;
		this.icon = null;
		if (cachedProfiles.ContainsKey(uid + "_icon"))
		{
			Log ("Load " + uid + " icon from cached");
			this.loadingCounter--;
			this.icon = (Texture2D)cachedProfiles[uid + "_icon"];
		}
		else
		{
			ServerConnection.Instance.GetAvatarIcon(uid, OnIconCallback);
		}
	}
	public void UpdateAvatarIconFromServer(ServerResponse rp) {
		// The callback lowers the counter, so it is raised first as a request would.
		this.loadingCounter++;
		OnIconCallback (rp);
	}
	
	private void OnIconCallback(ServerResponse rp)
	{
		this.loadingCounter--;
		if (rp.error)
		{
			return;
		}
    	
    	// Reverses the SendIconData encoding: URL-unescape, then Latin-1 bytes, then PNG decode.
    	string icondata = (string)rp.output[ServerConnection.ICON];
		if (icondata == string.Empty)
		{
			return;
		}
		
        icondata = WWW.UnEscapeURL(icondata);
        if (this.icon == null)
        {
            // Texture2D.LoadImage replaces the size with that of the decoded image, so the
            // starting size only matters when this call creates the texture.
            this.icon = new Texture2D(PlayerProfile.iconWidth, PlayerProfile.iconWidth, TextureFormat.ARGB32, false);
        }
        Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
        this.icon.LoadImage(latin1.GetBytes(icondata));
		
		// Only the first texture stored for a uid is cached. Later responses update this.icon but
		// keep that first cache entry.
		if (!cachedProfiles.ContainsKey(uid + "_icon")) {
			cachedProfiles[uid + "_icon"] = this.icon;
		}
		
		if (loadingDataComplete != null) {
			loadingDataComplete (this, "Icon");
		}
	}
	
	public void SendWinsLosses(ServerWrapper.ServerRequestReturn p_callback)
	{
		Log ("Sending wins/losses to server");
		ServerConnection.Instance.SubmitMyWinsLoses(winsLosses, true, true, p_callback);
	}
	
	public void RetrieveWinsLosses()
	{
		Log ("Retrieving wins/losses to server");
		this.loadingCounter++;
		// Counts are cleared before the request, so an error response leaves them at zero.
		this.winsLosses.Clear();
		ServerConnection.Instance.GetMyWinsLoses(OnWinsLosesCallback);
	}
	public void UpdateWinsLosesFromServer(ServerResponse rp) {
		// The callback lowers the counter, so it is raised first as a request would.
		this.loadingCounter++;
		OnWinsLosesCallback (rp);
	}
	
	private void OnWinsLosesCallback(ServerResponse rp)
	{
		this.loadingCounter--;
		if (rp.error)
		{
			return;
		}
		
		// These are unboxing casts, so each value in rp.output must be a boxed int or the cast
		// throws InvalidCastException.
		this.winsLosses.exhibitionWins = (int)rp.output["ew"];
		this.winsLosses.exhibitionLosses = (int)rp.output["el"];
		this.winsLosses.tournamentWins = (int)rp.output["tw"];
		this.winsLosses.tournamentLosses = (int)rp.output["tl"];
        
        this.winsLosses.totalExhibitionWins = (int)rp.output["tew"];
        this.winsLosses.totalExhibitionLosses = (int)rp.output["tel"];
        this.winsLosses.totalTournamentWins = (int)rp.output["ttw"];
        this.winsLosses.totalTournamentLosses = (int)rp.output["ttl"];
		if (loadingDataComplete != null) {
			this.loadingDataComplete (this, "WinsLoses");
		}
	}
	
	public void SubmitPvPMatch(string p_opponentId, bool p_isPlayerWin)
	{
		// Only the local profile submits, and never against its own uid.
		if (!isMe || p_opponentId == uid)
		{
			return;
		}
		
		Log ("Submit PvPMatch: player(" + uid + ") + vs opp(" + p_opponentId + ") - playerWin: " + p_isPlayerWin);
		ServerConnection.Instance.SubmitPvPMatch(p_opponentId, p_isPlayerWin);
	}

	public void RetrieveChallengers(ServerWrapper.ServerRequestReturn p_callback)
	{
		if (!isMe)
		{
			return;
		}
		
		ServerConnection.Instance.GetChallengers(p_callback);
	}
	
    #endregion

	#region AvatarData

	/// <summary>
	/// allCharacters holds at most one character per gender, kept that way by
	/// AddCharacterToAllCharacterList.
	/// </summary>
	public bool HasCharacterGender (Gender p_gender) {
		if (p_gender == Gender.None) return false;
		if (allCharacters == null) return false;
		foreach (AvatarData ad in allCharacters) {
			if (ad != null && ad.gender == p_gender) {
				return true;
			}
		}
		return false;
	}

	public int GetCharacterIndex (Gender p_gender) {
		if (p_gender == Gender.None) return -1;
		if (allCharacters == null) return -1;
		for (int i = 0; i < allCharacters.Count; i++) {
			if (allCharacters[i] != null && allCharacters[i].gender == p_gender) {
				return i;
			}
		}
		return -1;
	}

	public AvatarData GetCharacterData (Gender p_gender) {
		if (p_gender == Gender.None) return null;
		if (allCharacters == null) return null;
		for (int i = 0; i < allCharacters.Count; i++) {
			if (allCharacters[i] != null && allCharacters[i].gender == p_gender) {
				return allCharacters[i];
			}
		}
		return null;
	}

	public void AddCurrentCharacterToAllCharacterList() {
		AddCharacterToAllCharacterList(this.avatarData);
	}

	/// <summary>
	/// Adds a character, or replaces the entry that has the same gender. The data object is stored
	/// as given, not cloned.
	/// </summary>
	public void AddCharacterToAllCharacterList(AvatarData p_data) {
		if (p_data == null) return;
		if (allCharacters == null) allCharacters = new List<AvatarData>();

		int index = GetCharacterIndex(p_data.gender);
		if (index < 0) {
			allCharacters.Add(p_data);
		} else {
			allCharacters[index] = p_data;
		}
	}

	/// <summary>
	/// Saves the current avatarData, not p_avatarData. The upload goes through
	/// UserData.playerProfile rather than this instance.
	/// </summary>
	public void UnlockCharacter(AvatarData p_avatarData, bool p_updateData = true) {
		AddCharacterToAllCharacterList(p_avatarData);
		
		if (p_updateData)
		{
			this.avatarDataChanged = true;
			this.WriteAvatarData(this.avatarData);
			
			StorageControl.Instance.IncreaseProfileIndex();
			
			if (SocialController.Instance.isConnected)
			{
				UserData.playerProfile.SendAvatarData();
			}
		}
	}
	/// <summary>
	/// Does nothing when a character of that gender already exists. Otherwise it unlocks the
	/// default premade in this profile's country.
	/// </summary>
	public void UnlockCharacterByGender(Gender p_gender, bool p_updateData = true) {
		if (HasCharacterGender(p_gender)) return;
		UnlockCharacter(this.GetDefaultAvatarByGender(p_gender), p_updateData);
	}
	#endregion

	#region Parsing functions
	/// <summary>
	/// Builds a new AvatarData from the pieces and applies it through the overload below. Null or
	/// empty input leaves avatarData unchanged.
	/// </summary>
	public void ParseAvatarData (string[] p_data) {
		if (p_data == null || p_data.Length == 0) return;
		avatarData = new AvatarData ();
		avatarData.Load (p_data);
		ParseAvatarData (avatarData);
	}
	/// <summary>
	/// Sets the current character and takes gender, country and gear stats from it.
	/// </summary>
	public void ParseAvatarData (AvatarData p_data) {
		if (p_data == null || p_data.data == null || p_data.data.Length == 0) return;
		avatarData = p_data;
		gender = avatarData.gender;
		country = avatarData.country;
		stats.LoadGearAttributeFromAvatarData(avatarData);
	}
	/// <summary>
	/// Expects "index[]char1||char2...". For example, "1[]A||B" gives two characters and makes B
	/// current. The list is replaced before the format check, so input without both parts leaves it
	/// empty.
	/// </summary>
	public void ParseFullCharactersData (string p_data) {
		if (p_data == null || p_data.Length == 0) return;
		allCharacters = new List<AvatarData>();
		string[] chars = p_data.Split(new string[] {"[]"}, System.StringSplitOptions.RemoveEmptyEntries);
		if (chars.Length < 2) return;
		int currentIndex = int.Parse(chars[0]);
		string[] getAll = chars[1].Split(new string[] {"||"}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string s in getAll) {
			AvatarData ad = new AvatarData(s);
			allCharacters.Add(ad);
		}
		// An out-of-range index is clamped: -3 becomes 0, and 7 with two characters becomes 1.
		if (currentIndex < 0) currentIndex = 0;
		else
		if (currentIndex > allCharacters.Count - 1) currentIndex = allCharacters.Count - 1;
		ParseAvatarData(allCharacters[currentIndex]);
	}
	public void ParseCountry (string p_data, bool p_updateAvatarData) {
		if (p_data == null || p_data.Length == 0) return;
		country = EnumCountry(p_data);
		if (p_updateAvatarData && avatarData != null)
		{
			avatarData.SetCountry(p_data);
		}
	}
	private void ParseAssignAttributeData (string p_data) {
		if (p_data == null || p_data.Length == 0) return;
		this.stats.assign.LoadAttributes(p_data.Split (new char[] {','}));
	}
	private void ParsePurchaseData (string p_data) {
		if (p_data == null || p_data.Length == 0) return;
		purchaseData = p_data.Split (new char[] {','});
	}
	private void ParseExperience (string p_data) {
		this.exp = long.Parse(p_data);
		this.level = LevelHelpers.XpToLevel(exp);
	}
	private void ParsePlayStyle (string p_data) {
		if (p_data == null || p_data.Length == 0) return;
		this.playStyle.Load(p_data);
		// For the local profile, the record is first built from the loaded style and then
		// overwritten by pr.dat when that file exists.
		if (this.isMe) {
			this.playStyleRecord.LoadFromPlayStyle(this.playStyle);
			this.ReadPlayStyleRecord();
		}
	}
	public string GetAvatarDataString()
	{
		if (this.avatarData == null)
		{
			return null;
		}
		
		return this.avatarData.Save();
	}

	/// <summary>
	/// Builds the format ParseFullCharactersData reads. For example, male then female with a female
	/// current character gives "1[]&lt;male&gt;||&lt;female&gt;". An empty list first gets the
	/// current character added.
	/// </summary>
	public string GetFullCharactersDataString() {
		if (allCharacters == null || allCharacters.Count == 0) {
			AddCurrentCharacterToAllCharacterList();
		}
		string totalString = string.Empty;
		foreach (AvatarData ad in allCharacters) {
			if (ad == null || ad.data == null) continue;
			if (totalString == string.Empty) {
				totalString += ad.Save();
			} else {
				totalString = totalString + "||" + ad.Save();
			}
		}
		// The index is looked up by the current character's gender, so avatarData must not be null
		// here.
		int currentIndex = GetCharacterIndex(avatarData.gender);
		totalString = string.Empty + currentIndex + "[]" + totalString;
		return totalString;
	}

	public string GetPurchaseDataString ()
	{
		if (purchaseData == null)
		{
			return null;
		}
		
		return string.Join (",", purchaseData);
	}
	
	public string GetAssignAttributeString ()
	{
		if (stats == null)
		{
			return null;
		}
		
		return this.stats.assign.SaveAttributes();
	}
	
	#endregion
	
	#region Local DB functions
	
	#region Misc
	public void WriteMiscData ()
	{
		// Fields are joined with '|' and split the same way in ReadMiscData, in the order uid,
		// name, exp, wins/losses.
		string data = uid + "|" + name + "|" + exp + "|" + winsLosses.Save();
		byte[] bytes = Encoding.UTF32.GetBytes (data);
		// Every local file here stores its bytes reversed, and each Read method reverses them
		// again before decoding.
		Array.Reverse (bytes);
		ES2.SaveRaw (bytes, "md.dat");
	}
	
	private void ReadMiscData() {
		if (ES2.Exists("md.dat"))
		{
        	byte[] bytes = ES2.LoadRaw ("md.dat");
        	Array.Reverse (bytes);
        	string[] parts = Encoding.UTF32.GetString (bytes).Split (new char[] {'|'});
        	// The file must split into at least four parts, or the indexing below throws
        	// IndexOutOfRangeException.
        	uid = parts[0];
        	name = parts[1];
        	ParseExperience(parts[2]);
        	winsLosses.Load(parts[3]);
		}
	}
	#endregion
	
	#region Purchase
	public void WritePurchaseData (string data)
	{
        // The flag stays set when data is empty, so a later call can still write.
        if (!this.playerPurchasesChanged)
        {
            return;
        }
            
		if (data == null || data.Length == 0)
		{
			return;
		}
		
		// The in-memory purchase list is updated along with the file.
		purchaseData = data.Split (new char[] {','});
		
		byte[] bytes = Encoding.UTF32.GetBytes (data);
		Array.Reverse (bytes);
		ES2.SaveRaw (bytes, "ap.dat");
        
        this.playerPurchasesChanged = false;
	}
	
	private void ReadPurchaseData() {
		if (ES2.Exists("ap.dat"))
		{
        	byte[] bytes = ES2.LoadRaw ("ap.dat");
        	Array.Reverse (bytes);
        	ParsePurchaseData(Encoding.UTF32.GetString (bytes));
		}
	}
	#endregion

	#region Avatar
	public void WriteAvatarData (AvatarData data)
	{
        if (!this.avatarDataChanged)
        {
            return;
        }
        
		if (data == null || data.data == null || data.data.Length == 0)
		{
			return;
		}
		
		// Becomes the current character and is merged into allCharacters by gender before the full
		// list is written.
		this.avatarData = data;
		AddCurrentCharacterToAllCharacterList();
		
		byte[] bytes = Encoding.UTF32.GetBytes (GetFullCharactersDataString());
		Array.Reverse (bytes);
		ES2.SaveRaw (bytes, "av.dat");
        
        this.avatarDataChanged = false;
	}
	
	private void ReadAvatarData() {
		if (ES2.Exists("av.dat"))
		{
        	byte[] bytes = ES2.LoadRaw ("av.dat");
        	Array.Reverse (bytes);
        	ParseFullCharactersData (Encoding.UTF32.GetString (bytes));
		}
	}
	#endregion
    
    #region Icon Data
    public void WriteIconData ()
    {
        if (!iconChanged)
        {
            return;
        }
        if (icon == null)
        {
            return;
        }
        // Stores the PNG bytes directly, reversed but not text-encoded, unlike the other files.
        byte[] bytes = icon.EncodeToPNG();
        Array.Reverse(bytes);
        ES2.SaveRaw(bytes, "ic.dat");
        iconChanged = false;
    }

    public void ReadIconData()
    {
        if (ES2.Exists("ic.dat"))
        {
            byte[] bytes = ES2.LoadRaw("ic.dat");
            Array.Reverse(bytes);
            this.icon = new Texture2D(PlayerProfile.iconWidth, PlayerProfile.iconWidth, TextureFormat.ARGB32, false);   
            this.icon.LoadImage(bytes);
        }
    }
    #endregion 
    
    #region PlayStyle
    /// <summary>
    /// Shares pd.dat and playDataChanged with WriteAllPlayStyle. This one splits data on ';' into
    /// playStyle.data and saves playStyle.Save(), while the other loads data and saves it as given.
    /// </summary>
    public void WritePlayData (string data)
    {
        if (!this.playDataChanged)
        {
            return;
        }

        if (data == null || data.Length == 0)
        {
            return;
        }
        
        playStyle.data = data.Split (new char[] {';'});
        
        byte[] bytes = Encoding.UTF32.GetBytes(this.playStyle.Save());
        Array.Reverse(bytes);
        ES2.SaveRaw(bytes, "pd.dat");
        this.playDataChanged = false;
    }
    
    public void WriteAllPlayStyle (string data)
    {
        if (!this.playDataChanged)
        {
            return;
        }

        if (data == null || data.Length == 0)
        {
            return;
        }
        
        this.playStyle.Load(data);
        
        byte[] bytes = Encoding.UTF32.GetBytes(data);
        Array.Reverse(bytes);
        ES2.SaveRaw(bytes, "pd.dat");
        this.playDataChanged = false;
    }
    
    private void ReadAllPlayStyle() {
        if (ES2.Exists("pd.dat"))
        {
            byte[] bytes = ES2.LoadRaw("pd.dat");
            Array.Reverse(bytes);
            this.ParsePlayStyle(Encoding.UTF32.GetString(bytes));
        }
    }
    
    /// <summary>
    /// Unlike the other Write methods, this one has no changed flag and writes on every non-empty
    /// call. It needs playStyleRecord, which only a local profile creates.
    /// </summary>
    public void WritePlayStyleRecord (string data)
    {
        if (data == null || data.Length == 0)
        {
            return;
        }
		
		playStyleRecord.Load(data);
		 
        byte[] bytes = Encoding.UTF32.GetBytes (data);
        Array.Reverse (bytes);
        ES2.SaveRaw (bytes, "pr.dat");
    }
	
	private void ReadPlayStyleRecord() {
		if (ES2.Exists("pr.dat"))
		{
			byte[] bytes = ES2.LoadRaw("pr.dat");
			Array.Reverse(bytes);
			this.playStyleRecord.Load (Encoding.UTF32.GetString(bytes));
		}
	}
    #endregion

	#region AssignAttribute
	public void WriteAssignAttributeData(string data)
	{
        if (!this.attributeDataChanged)
        {
            return;
        }
            
		if (data == null || data.Length == 0)
		{
			return;
		}
		
		// Applies the string to stats before saving it, so memory and ad.dat match.
		this.ParseAssignAttributeData(data);
		byte[] bytes = Encoding.UTF32.GetBytes(data);
		Array.Reverse(bytes);
		ES2.SaveRaw(bytes, "ad.dat");
        
        this.attributeDataChanged = false;
	}
	
	private void ReadAssignAttributeData() {	
		if (ES2.Exists("ad.dat"))
		{
	    	byte[] bytes = ES2.LoadRaw ("ad.dat");
	    	Array.Reverse (bytes);
	    	ParseAssignAttributeData (Encoding.UTF32.GetString (bytes));
		}
	}
	#endregion
	
	#region Retrieving profile
	public void RetrievePlayersAbove(int number, ServerWrapper.ServerRequestReturn callback)
	{
		Log ("Retrieving closest players above (or equal to) your XP from server");
		// The lookup is keyed on this profile's current experience.
		ServerConnection.Instance.GetPlayersAbove(exp, number, callback);
	}
	
	public void RetrievePlayersBelow(int number, ServerWrapper.ServerRequestReturn callback)
	{
		Log ("Retrieving closest players below your XP from server");
		ServerConnection.Instance.GetPlayersBelow(exp, number, callback);
	}
	#endregion
	
	#endregion
	
	#region Debugging
	private void Log(string p_data)
	{
		Debug.Log (p_data);
	}
	#endregion

	/// <summary>
	/// Drops the event handlers and nulls the data objects. Methods that use stats, playStyle or
	/// winsLosses, such as GetRankingPoint, then throw NullReferenceException.
	/// </summary>
	public void CallDispose()
	{
		loadingDataComplete = null;
		stats = null;
		playStyle = null;
		playStyleRecord = null;
		winsLosses = null;
		avatarData = null;
		purchaseData = null;
	}
}

#region Exp Table
/**
 * Max Exp is reached at level 99.
 * Use this function to convert xp to level or vice versa.
 * Xp per level also provided.
 * 
 * The table is generated on first use and stored as long, may require 
 * re-informating if exp is saved as int.
 */
public static class LevelHelpers {
    
    public static long[] xpTable;
    
    public static void GenerateXpTable() {
        // Index is the level. xpTable[level] is the total experience at which that level starts,
        // and index 0 is -1 so any non-negative experience is above it.
        xpTable = new long[101];
        xpTable[0] = -1;
        xpTable[1] = 0;
        int multiplier = 1;
        for (int i = 2; i < 101; i++) {
            if (i <= 15) multiplier = 1;
            else if (i <= 40) multiplier = 2;
            else if (i <= 70) multiplier = 3;
            else multiplier = 4;
            // Step cost is XpPerLevel(i-1) times a band multiplier: 1 up to level 15, then 2, 3
            // and 4. For example, xpTable[2] = 100, xpTable[3] = 220, xpTable[10] = 1620, and
            // level 16 adds (80+15*20)*2 = 760 to xpTable[15].
            xpTable[i] = XpPerLevel(i-1)*multiplier + xpTable[i-1];
        }
    }
    
    public static int XpToLevel(long xp) {
        
        if (xpTable == null)
            GenerateXpTable();
        
        // Experience below zero maps to level 1.
        if (xp < xpTable[1]) {
            return 1;
        }
        int i = 0;
        // Jumps down in steps of ten to the highest multiple of ten whose threshold is below xp,
        // then the while loop walks up one level at a time. For example, xp 150 starts at 0,
        // passes xpTable[1] = 0 and xpTable[2] = 100, and stops before xpTable[3] = 220, giving
        // level 2.
        for (int j = 100; j >= 0; j -= 10)
        {
            if (xp > xpTable[j])
            {
                i = j;
                break;
            }
        }
        while (i < 100 && xpTable[(i + 1)] <= xp)
        {
            i++;
        }
        
        if (i < 1) i = 1;
        // The walk can reach 100, which is clamped so the top level is 99.
        if (i > 99) i = 99;
        
        return i;
        
    }
    
    public static long LevelToXp(int level) {
        
        if (xpTable == null)
            GenerateXpTable();
        // Levels above 99 return the level-99 threshold.
        if (level > 99)
            return xpTable[99];
        return xpTable[level];
    }
    
    public static int XpPerLevel(int level) {
        // Level 1 costs 100 and each level adds 20. For example, level 10 costs 280.
        return 80 + level*20;
    }
    
    public static int ExpGain(int playerLevel, int opponentLevel, bool win, bool forfeit = false) {
        
        if (win) {
            // A win pays by the opponent's level capped at player+4. For example, player 10
            // against 20 uses 14, giving XpPerLevel(15) = 380.
            if (opponentLevel > playerLevel+4) opponentLevel = playerLevel+4;
            return XpPerLevel(opponentLevel+1);
        }
        
        if (forfeit) {
            // A forfeit pays 1% of the cost at the opponent's level capped at the player's,
            // truncated. For example, level 10 gives 280*0.01 = 2.8, which becomes 2.
            if (opponentLevel > playerLevel) opponentLevel = playerLevel;
            return (int)(XpPerLevel(opponentLevel)*0.01f);
        }

        if (opponentLevel > playerLevel) opponentLevel = playerLevel;
        // A loss pays 40% of that cost. For example, level 10 gives 280*0.4 = 112.
        return (int)(XpPerLevel(opponentLevel)*0.4f);
    }
    
}
#endregion

//=====================================================
//=====================================================
public class TournamentInfo {
	public string name;
	public string unlockName;
    public Gender unlockCharacter;
	/// <summary>
	/// Indexed by round. Rounds past the end pay the last entry.
	/// </summary>
	public int[] prizeMoneyWins;
	public int[] prizeMoneyLosses;
	public string stadiumImage;
	public int stadiumType;
	public int courtType;
	public string champion;
	public string[] opponents;
	public bool requiresTicket;
	
	public TournamentInfo(string p_name, string p_unlockName, Gender p_unlockCharacter, int[] winPrizes, int[] losePrizes,
                          StadiumType stadium, CourtType court, string p_stadiumImage, string[] opponents, bool ticket = false) {
        name = p_name;
        unlockName = p_unlockName;
		unlockCharacter = p_unlockCharacter;
		prizeMoneyWins = winPrizes;
		prizeMoneyLosses = losePrizes;
		stadiumImage = p_stadiumImage;
		// Stadium and court are kept as the enums' int values.
		stadiumType = (int)stadium;
		courtType = (int)court;
		// The tenth opponent is the champion, so opponents needs at least ten entries or this
		// throws IndexOutOfRangeException.
		champion = opponents[9];
		this.opponents = opponents;
		requiresTicket = ticket;
	}
	
	#region Get Prize Money
	public int GetPrizeMoney(bool won, int round) {
		// Negative rounds read entry 0, and rounds past the end read the last entry. For example,
		// with four win prizes, round 6 reads index 3.
		if (round < 0)
			round = 0;
		if (won) {
			if (round >= prizeMoneyWins.Length)
				return prizeMoneyWins[prizeMoneyWins.Length - 1];
			return prizeMoneyWins[round];
		}
		
		if (round >= prizeMoneyLosses.Length)
			return prizeMoneyLosses[(prizeMoneyLosses.Length - 1)];
		
		return prizeMoneyLosses[round];
	}
	
	public int PrizeMoneyWinFinal
	{
		// The win prize for the last round.
		get { return prizeMoneyWins[prizeMoneyWins.Length - 1]; }
	}
	#endregion
}
