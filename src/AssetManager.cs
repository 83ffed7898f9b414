/*
 * Loads game assets from Resources and applies server configuration to avatar parts' shop data and
 * to AI parameter arrays. LoadItemInfos and LoadAIInfos parse Hashtable config into private per-id
 * records. They also note whether the game config came from the server. Until they have run,
 * ReloadItemPartInfo and ReloadAIInfo return their input unchanged. LoadAvatarPart loads a part
 * and then applies its item record, and LoadStadiumPrefab instantiates a stadium, retrying with
 * the Default type when the requested one is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AssetManager
{
	public const bool USE_ASSET_BUNDLE = false;
	public const string ASSET_BUNDLE_NAME = "tennis";
	
	public static bool isLoaded;
	public static Dictionary<string, AssetBundle> bundles;
	
	/// <summary>
	/// Copied from DataManager.loadedGameConfigFromServer by each LoadItemInfos or LoadAIInfos
	/// call, even when their data is null; it decides whether reloaded parts are marked as done.
	/// </summary>
	private static bool isLoadedDataFromServer;
	
	/// <summary>
	/// Keyed by avatar part name and replaced as a whole by each LoadItemInfos call that has
	/// non-null data.
	/// </summary>
	private static Dictionary<string, ItemInfoData> itemInfos;
	
	private static Dictionary<string, AIInfoData> aiInfos;
	
	/// <summary>
	/// A null bundle is ignored, and a second bundle under the same name replaces the first.
	/// </summary>
	public static void SetLoadedBundle(string p_bundleName, AssetBundle p_bundle)
	{
		if (p_bundle == null)
			return;
			
		if (bundles == null)
			bundles = new Dictionary<string, AssetBundle>();
			
		bundles[p_bundleName] = p_bundle;
	}
	
	/// <summary>
	/// Path and name are joined without a separator, so p_assetPath must end with a slash, as in
	/// "stadiums/" plus "StadiumDefault".
	/// </summary>
	public static T Load<T>(string p_assetPath, string p_assetName, string p_bundleName = ASSET_BUNDLE_NAME) where T : Object
	{
		return Resources.Load<T>(p_assetPath + p_assetName);
	}
	
	public static Object[] LoadAll(string p_assetPath, System.Type p_type, string p_bundleName = ASSET_BUNDLE_NAME)
	{
		return Resources.LoadAll(p_assetPath, p_type);
	}
	
	public static T LoadAvatarPart<T>(string p_assetPath, string p_assetName, bool p_reloadInfoFromServer = true, string p_bundleName = ASSET_BUNDLE_NAME) where T : AvatarPartBase
	{
		T l_avatarPart = Load<T>(p_assetPath, p_assetName, p_bundleName);
		
		if (p_reloadInfoFromServer)
		   ReloadItemPartInfo(l_avatarPart);
		
		return l_avatarPart;
	}
	
	public static T LoadCharacterPrefab<T>(string p_assetPath, string p_assetName, string p_bundleName = ASSET_BUNDLE_NAME) where T : Object
	{
		return Load<T>(p_assetPath, p_assetName, p_bundleName);
	}
	
	/// <summary>
	/// Before the retry, the match's stadium type is reset to Default, so later code sees the type
	/// that was actually loaded. The clone is placed at the origin, activated, and its
	/// ChangeCourtColour component is returned, or null if it has none.
	/// </summary>
	public static ChangeCourtColour LoadStadiumPrefab(StadiumType p_type, string p_bundleName = ASSET_BUNDLE_NAME)
	{
		GameObject l_stadium = Load<GameObject>("stadiums/", "Stadium" + p_type.ToString(), p_bundleName);
		
		if (l_stadium == null)
		{
			Debug.LogError("Couldn't found stadium: Resources/stadiums/Stadium" + p_type.ToString() + "!");
			
			UserData.matchInfo.stadiumType = StadiumType.Default;
			
			return LoadStadiumPrefab(StadiumType.Default, ASSET_BUNDLE_NAME);
		}
		
		l_stadium = GameObject.Instantiate(l_stadium);
		l_stadium.transform.position = Vector3.zero;
		l_stadium.SetActive(true);
		
		return l_stadium.GetComponent<ChangeCourtColour>();
	}
	
	/// <summary>
	/// Parts already reloaded are skipped. With no record for the part's name, the part is marked
	/// done only when config came from the server, so a part seen before server config arrives is
	/// still updated by a later call.
	/// </summary>
	public static AvatarPartBase ReloadItemPartInfo(AvatarPartBase p_part)
	{
		if (itemInfos == null || p_part == null || p_part.shopInfo == null || p_part.shopInfo.isReloadedData)
			return p_part;
			
		if (!itemInfos.ContainsKey(p_part.name) || itemInfos[p_part.name] == null)
		{
			if (isLoadedDataFromServer)
			   p_part.shopInfo.isReloadedData = true;
			   
			return p_part;
		}
		
		itemInfos[p_part.name].UpdateData(p_part.shopInfo);
		
		return p_part;
	}
	
	/// <summary>
	/// Each non-null value must be a Hashtable with the optional keys read by ItemInfoData; a null
	/// argument keeps the previous records.
	/// </summary>
	public static void LoadItemInfos(System.Collections.Hashtable p_data)
	{
		isLoadedDataFromServer = DataManager.loadedGameConfigFromServer;
		
		if (p_data == null)
			return;
			
		itemInfos = new Dictionary<string, ItemInfoData>();
		
		foreach (string l_key in p_data.Keys)
		{
			if (!p_data.Contains(l_key) || p_data[l_key] == null)
				continue;
				
			itemInfos[l_key] = new ItemInfoData(l_key, (System.Collections.Hashtable)(p_data[l_key]));
		}
	}
	
	/// <summary>
	/// The array is updated in place and returned; null, empty or unknown-id input comes back
	/// untouched.
	/// </summary>
	public static string[] ReloadAIInfo(string p_id, string[] p_AIInfo)
	{
		if (aiInfos == null || p_AIInfo == null || p_AIInfo.Length == 0)
			return p_AIInfo;
			
		if (!aiInfos.ContainsKey(p_id) || aiInfos[p_id] == null)
			return p_AIInfo;
		
		return aiInfos[p_id].UpdateData(p_AIInfo);
	}
	
	/// <summary>
	/// Each non-null value must be an ArrayList of integers, which AIInfoData.UpdateData consumes.
	/// </summary>
	public static void LoadAIInfos(System.Collections.Hashtable p_data)
	{
		isLoadedDataFromServer = DataManager.loadedGameConfigFromServer;
		
		if (p_data == null)
			return;
			
		aiInfos = new Dictionary<string, AIInfoData>();
		
		foreach (string l_key in p_data.Keys)
		{
			if (!p_data.Contains(l_key) || p_data[l_key] == null)
				continue;
				
			aiInfos[l_key] = new AIInfoData(l_key, (System.Collections.ArrayList)(p_data[l_key]));
		}
	}
	
	private class ItemInfoData
	{
		public string id;
		
		private bool updateStats;
		private bool updatePrice;
		private bool updateLevelUnlock;
		private bool updateSpecialPowers;
		
		private int statPower;
		private int statSpeed;
		private int statStamina;
		private int statAccuracy;
		
		private int price;
		
		private int levelUnlock;
		
		private string specialPowers;
		
		public ItemInfoData(string p_id, System.Collections.Hashtable p_data)
		{
			id = p_id;
			
			// Key "s" is a four-entry list in the order power, speed, stamina, accuracy; "p" is
			// the price, "l" the unlock level and "sp" the special powers string.
			updateStats = p_data.ContainsKey("s");
			updatePrice = p_data.ContainsKey("p");
			updateLevelUnlock = p_data.ContainsKey("l");
			updateSpecialPowers = p_data.ContainsKey("sp");
			
			if (updateStats)
			{
				System.Collections.ArrayList l_stats = (System.Collections.ArrayList)p_data["s"];
				
				statPower = (int)(l_stats[0]);
				statSpeed = (int)(l_stats[1]);
				statStamina = (int)(l_stats[2]);
				statAccuracy = (int)(l_stats[3]);
			}
				
			if (updatePrice)
				price = (int)(p_data["p"]);
				
			if (updateLevelUnlock)
				levelUnlock = (int)(p_data["l"]);
				
			if (updateSpecialPowers)
				specialPowers = (string)(p_data["sp"]);
		}
		
		public void UpdateData(ShopInfo p_info)
		{
			if (updateStats)
			{
				p_info.stats.power = statPower;
				p_info.stats.stamina = statStamina;
				p_info.stats.speed = statSpeed;
				p_info.stats.accuracy = statAccuracy;
			}
				
			if (updatePrice)
				p_info.price = price;
				
			if (updateLevelUnlock)
				p_info.levelUnlocked = levelUnlock;
				
			if (updateSpecialPowers)
				p_info.unlocks = specialPowers;
				
			// Only server-backed data is marked as reloaded, so server config that arrives later
			// can still override local config.
			if (AssetManager.isLoadedDataFromServer)
				p_info.isReloadedData = true;
		}
	}
	
	private class AIInfoData
	{
		/// <summary>
		/// Positions of values in the config list; UpdateData writes every value after level four
		/// slots further on in the target array.
		/// </summary>
		private const int indexLevel = 0;
		private const int indexRank = 1;
		private const int indexPlayStyle = 2;
		private const int indexPlayTactic = 3;
		private const int indexDifficulty = 4;
		private const int indexStatPower = 5;
		private const int indexStatSpeed = 6;
		private const int indexStatStamina = 7;
		private const int indexStatAccuracy = 8;
		private const int indexSkillSideSpin = 9;
		private const int indexSkillTopSpin = 10;
		private const int indexSkillBackSpin = 11;
		private const int indexSkillSmash = 12;
		private const int indexSkillServe = 13;
		private const int indexSkillTrick = 14;
		private const int indexSkillDefend = 15;
		
		public string id;
		private System.Collections.ArrayList data;
		
		public AIInfoData(string p_id, System.Collections.ArrayList p_data)
		{
			id = p_id;
			data = p_data;
		}
		
		/// <summary>
		/// Slot 4 gets the level divided by 100, so 250 becomes "2.5". Each later value i goes to
		/// slot i + 4 as an integer string, stopping at the array's end. With a 10-slot array,
		/// values 1 to 5 fill slots 5 to 9.
		/// </summary>
		public string[] UpdateData(string[] p_data)
		{
			p_data[4] = ((int)(data[indexLevel])/100f).ToString();
			
			int l_increaseIndex = 4;
			
			for (int l_normalIndex = indexLevel + 1; l_normalIndex < data.Count; l_normalIndex ++)
			{
				if(l_normalIndex + l_increaseIndex >= p_data.Length)
					break;
					
				p_data[l_normalIndex + l_increaseIndex] = ((int)data[l_normalIndex]).ToString();
			}
			
			return p_data;
		}
	}
}
