/*
 * Lazily creates one hidden GameObject that lives across scene loads and holds a table of
 * unlockable items: eleven hard-coded character entries, followed by rows parsed from the
 * "UnlockItemList" text resource. Instance runs Initialise before handing the object out, so
 * callers always see a filled list. Calling Initialise again rebuilds the list from scratch.
 * Lookups are linear scans in list order, so the hard-coded entries are checked before file rows,
 * and the first match wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemUnlockModel : MonoBehaviour
{
	private static ItemUnlockModel instance;

	public List<ItemUnlockVO> items;
	
	public static ItemUnlockModel Instance
	{
		get
		{
			if (instance == null)
			{
				// The component is created, filled, then deactivated and marked DontDestroyOnLoad,
				// so later scene changes keep this same instance and its list.
				instance = new GameObject ("ItemUnlockModel").AddComponent<ItemUnlockModel>();
				instance.Initialise();
				instance.gameObject.SetActive (false);
				DontDestroyOnLoad (instance.gameObject);
			}
			return instance;
		}
	}

	public void Initialise()
	{
		items = new List<ItemUnlockVO>();
		items.Add (new ItemUnlockVO(999, Gender.NickSpongebob, "character_NickSpongebob", GenderUtils.GenderToName(Gender.NickSpongebob), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickPatrick, "character_NickPatrick", GenderUtils.GenderToName(Gender.NickPatrick), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickKrabs, "character_NickKrabs", GenderUtils.GenderToName(Gender.NickKrabs), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickLeonardo, "character_NickLeonardo", GenderUtils.GenderToName(Gender.NickLeonardo), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickRaphael, "character_NickRaphael", GenderUtils.GenderToName(Gender.NickRaphael), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickDonatello, "character_NickDonatello", GenderUtils.GenderToName(Gender.NickDonatello), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickMichaelangelo, "character_NickMichaelangelo", GenderUtils.GenderToName(Gender.NickMichaelangelo), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickSanjay, "character_NickSanjay", GenderUtils.GenderToName(Gender.NickSanjay), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickMegan, "character_NickMegan", GenderUtils.GenderToName(Gender.NickMegan), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickHector, "character_NickHector", GenderUtils.GenderToName(Gender.NickHector), AvatarParts.Body, "Unlock new character!"));
		items.Add (new ItemUnlockVO(999, Gender.NickSandy, "character_NickSandy", GenderUtils.GenderToName(Gender.NickSandy), AvatarParts.Body, "Unlock new character!"));

		// Resources.Load returns null when the asset is missing, so the .text access below then
		// throws NullReferenceException.
		var txtAsset = (TextAsset)Resources.Load("UnlockItemList", typeof(TextAsset));
		// Normalises Windows line endings to a lone carriage return before splitting on either
		// ending, so a file saved with "\r\n", "\r" or "\n" endings yields one entry a line.
		var lines = txtAsset.text.Replace("\r\n", "\r").Split('\r', '\n');
		for (int i = 0; i < lines.Length; i++)
		{
			// Only a "//" at the very first character marks a comment, so an indented "//" line is
			// parsed as data.
			if (lines[i] == string.Empty || lines[i].IndexOf ("//") == 0)
				continue;
			
			// A row's six comma-separated fields are id, name, level, gender, part and
			// description. A row with fewer than six fields throws IndexOutOfRangeException.
			string[] chunks = lines[i].Split(',');
			if(chunks[0] == string.Empty)
				continue;
			
			ItemUnlockVO vo = new ItemUnlockVO();
			vo.id = chunks[0];
			// The file writes a newline as the two characters \n and a comma as \c, so "Red\cBlue"
			// becomes "Red,Blue" without breaking the split above.
			vo.name = chunks[1].Replace("\\n", "\n").Replace("\\c", ",");
			// A non-numeric level throws FormatException and stops loading the remaining rows.
			vo.levelUnlock = int.Parse(chunks[2]);
			if(chunks[4] != null && chunks[4] != string.Empty)
			{
				// An empty part field leaves part at the enum's zero value; an unknown name makes
				// Enum.Parse throw ArgumentException.
				vo.part = (AvatarParts)Enum.Parse(typeof(AvatarParts), chunks[4]);
			}
			vo.desc = chunks[5].Replace("\\n", "\n").Replace("\\c", ",");

			// "Human" and "Nick" expand to lists of genders and set gender to None. Any other
			// non-empty value names a single Gender and leaves genders null.
			if (chunks[3] == "Human") {
				vo.gender = Gender.None;
				vo.genders = new List<Gender>{Gender.Male, Gender.Female};
			}
			else if (chunks[3] == "Nick") {
				vo.gender = Gender.None;
				vo.genders = new List<Gender>
				{
					Gender.NickSpongebob,
					Gender.NickPatrick,
					Gender.NickKrabs,
					Gender.NickLeonardo,
					Gender.NickRaphael,
					Gender.NickDonatello,
					Gender.NickMichaelangelo,
					Gender.NickSanjay,
					Gender.NickMegan,
					Gender.NickHector,
					Gender.NickSandy
				};
			}
			else if(chunks[3] != null && chunks[3] != string.Empty)
			{
				vo.gender = (Gender)Enum.Parse(typeof(Gender), chunks[3]);
			}
			items.Add(vo);
		}
	}
	
	/// <summary>
	/// Returns the first item at exactly this level whose gender is All or equal to p_gender, or
	/// whose genders list contains p_gender; otherwise null. For example, with p_gender None, a
	/// "Human" row passes the first test because its gender is None.
	/// </summary>
	public ItemUnlockVO GetFirstUnlockItem(int p_levelUnlock, Gender p_gender)
	{
		foreach(ItemUnlockVO item in items)
		{
			if(item.levelUnlock != p_levelUnlock)
				continue;

			if(item.gender == Gender.All || item.gender == p_gender)
			{
				return item;
			}else if(item.genders != null && item.genders.Count > 0 && item.genders.Contains(p_gender))
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses exact, case-sensitive string equality; if ids repeat, the earlier entry wins, and an
	/// unknown id gives null.
	/// </summary>
	public ItemUnlockVO GetUnlockItemById(string p_id)
	{
		foreach(ItemUnlockVO item in items)
		{
			if(item.id == p_id)
				return item;
		}
		return null;
	}
}
