using System.Globalization;

using UnityEngine;

//=====================================================
/// <summary>
/// Premade (AI) profiles, loaded from Resources:
/// - "PreMadeAvatars/Premades/&lt;name&gt;" (PreMadeAvatar): the avatar data, as for the default
///   characters;
/// - "PreMadeAvatars/AIInfos/&lt;name&gt;" (PreMadeAvatar, optional): sixteen values in the order
///   of the server's AI rows: level (may be fractional, "1.5" is halfway through level 1), rank,
///   play style, play tactic, difficulty, then the eleven stats as in AttributeVO.SaveAttributes;
/// - "PreMadeAvatars/Icons/&lt;name&gt;" (PreMadeAvatarIcon, optional): the face icon as PNG bytes.
/// Server AI rows (AssetManager.ReloadAIInfo) override the local values.
/// </summary>
public partial class PlayerProfile
{
	public const string PREMADE_AVATAR_PATH = "PreMadeAvatars/Premades/";
	public const string PREMADE_AI_INFO_PATH = "PreMadeAvatars/AIInfos/";
	public const string PREMADE_ICON_PATH = "PreMadeAvatars/Icons/";
	
	// Layout of the AI row handed to AssetManager.ReloadAIInfo: the four avatar header fields
	// (gender, country, skin, eyes), then the sixteen AI values from index 4.
	private const int AI_ROW_LENGTH = 20;
	private const int AI_INDEX_LEVEL = 4;
	private const int AI_INDEX_RANK = 5;
	private const int AI_INDEX_PLAY_STYLE = 6;
	private const int AI_INDEX_PLAY_TACTIC = 7;
	private const int AI_INDEX_STATS = 9;
	
	/// <summary>
	/// Loads the premade profile p_name into this profile: avatar, gender and country, and for
	/// named premades also the name, level and exp, rank, play style, assigned stats and icon
	/// (isPlayer becomes false). Default characters ("_MaleDefaultCharacter"...) give only the
	/// avatar. An unknown name leaves the profile as it is. The exp and icon of a premade are
	/// cached by name for the session.
	/// </summary>
	public void LoadAllPremadeData(string p_name)
	{
		if (p_name == null || p_name == string.Empty)
		{
			return;
		}
		
		PreMadeAvatar pm = Resources.Load<PreMadeAvatar>(PREMADE_AVATAR_PATH + p_name);
		if (pm == null || pm.data == null || pm.data.Length == 0)
		{
			Log("No premade avatar: " + p_name);
			return;
		}
		
		// A copy, so SetCountry and later edits never change the loaded asset.
		string[] avatar = (string[])pm.data.Clone();
		ParseAvatarData(new AvatarData(avatar));
		
		if (p_name.StartsWith("_"))
		{
			return;
		}
		
		this.name = p_name;
		this.isPlayer = false;
		
		string[] row = GetPremadeAIRow(p_name, avatar);
		if (!cachedPremadeExp.ContainsKey(p_name))
		{
			cachedPremadeExp[p_name] = HasValue(row, AI_INDEX_LEVEL) ? LevelValueToExp(ParseFloat(row[AI_INDEX_LEVEL])) : 0L;
		}
		this.exp = (long)cachedPremadeExp[p_name];
		this.level = LevelHelpers.XpToLevel(this.exp);
		
		if (HasValue(row, AI_INDEX_RANK))
		{
			this.rank = int.Parse(row[AI_INDEX_RANK]);
		}
		if (HasValue(row, AI_INDEX_PLAY_STYLE))
		{
			this.playStyle.style = (PlayStyle)int.Parse(row[AI_INDEX_PLAY_STYLE]);
		}
		if (HasValue(row, AI_INDEX_PLAY_TACTIC))
		{
			this.playStyle.tactic = (PlayTactic)int.Parse(row[AI_INDEX_PLAY_TACTIC]);
		}
		
		string[] statValues = new string[AI_ROW_LENGTH - AI_INDEX_STATS];
		System.Array.Copy(row, AI_INDEX_STATS, statValues, 0, statValues.Length);
		this.stats.assign.Reset();
		this.stats.assign.LoadAttributes(statValues);
		this.stats.assign.StrictValue(0, PlayerAttributes.MAX_ASSIGN_POINT);
		
		this.icon = LoadPremadeIcon(p_name);
	}
	
	/// <summary>
	/// The AI row of a premade: the avatar header, the local AI values, then the server's.
	/// </summary>
	private static string[] GetPremadeAIRow(string p_name, string[] p_avatar)
	{
		string[] row = new string[AI_ROW_LENGTH];
		System.Array.Copy(p_avatar, row, System.Math.Min(AI_INDEX_LEVEL, p_avatar.Length));
		
		PreMadeAvatar info = Resources.Load<PreMadeAvatar>(PREMADE_AI_INFO_PATH + p_name);
		if (info != null && info.data != null)
		{
			System.Array.Copy(info.data, 0, row, AI_INDEX_LEVEL, System.Math.Min(info.data.Length, AI_ROW_LENGTH - AI_INDEX_LEVEL));
		}
		
		return AssetManager.ReloadAIInfo(p_name, row);
	}
	
	private static Texture2D LoadPremadeIcon(string p_name)
	{
		if (cachedIcon.ContainsKey(p_name))
		{
			return (Texture2D)cachedIcon[p_name];
		}
		
		PreMadeAvatarIcon pmIcon = Resources.Load<PreMadeAvatarIcon>(PREMADE_ICON_PATH + p_name);
		if (pmIcon == null || pmIcon.data == null || pmIcon.data.Length == 0)
		{
			return null;
		}
		
		Texture2D texture = new Texture2D(PlayerProfile.iconWidth, PlayerProfile.iconWidth, TextureFormat.ARGB32, false);
		texture.LoadImage(pmIcon.data);
		cachedIcon[p_name] = texture;
		return texture;
	}
	
	/// <summary>
	/// Level 12 gives the exp that reaches level 12; 12.5 adds half of the way to level 13.
	/// </summary>
	private static long LevelValueToExp(float p_level)
	{
		int whole = System.Math.Min(System.Math.Max((int)p_level, 1), 99);
		long exp = LevelHelpers.LevelToXp(whole);
		float fraction = Mathf.Clamp(p_level - whole, 0f, 0.99f);
		return exp + (long)(fraction * (LevelHelpers.LevelToXp(whole + 1) - exp));
	}
	
	private static bool HasValue(string[] p_row, int p_index)
	{
		return p_row != null && p_index < p_row.Length && p_row[p_index] != null && p_row[p_index].Trim() != string.Empty;
	}
	
	/// <summary>
	/// Server levels are written with the current culture, so both it and the invariant form are
	/// accepted.
	/// </summary>
	private static float ParseFloat(string p_value)
	{
		float value;
		if (float.TryParse(p_value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ||
		    float.TryParse(p_value, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
		{
			return value;
		}
		return 1f;
	}
}
