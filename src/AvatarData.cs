/*
 * Holds an avatar as a flat comma-separated record: gender, country, skin color and eye color,
 * then triples of part type, part name and part color. Load keeps the raw strings and turns each
 * triple into a loaded part plus its color. Save joins the strings back, and Clone round-trips
 * through Save and the string constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarData
{
	public string id;
	public string[] data;
	public List<AvatarPartBase> parts;
	public List<int>            partsColor;

	public AvatarData ()
	{
	}

	public AvatarData (string p_data)
	{
		if (p_data != null && p_data.Length > 0)
		{
			// ","[0] is the comma character used as the separator.
			Load (p_data.Split (","[0]));
		}
	}

	public AvatarData (string[] p_data)
	{
		if (p_data != null && p_data.Length > 0)
		{
			Load (p_data);
		}
	}

	public Gender gender
	{
		get
		{
			return ((data != null) && (data.Length >= 1)) ? GenderUtils.EnumGender (data[0]) : Gender.None;
		}
	}

	public Country country
	{
		get
		{
			// Records with fewer than two fields fall back to Australia.
			return ((data != null) && (data.Length >= 2)) ? PlayerProfile.EnumCountry (data[1]) : Country.Australia;
		}
	}

	public int skinColor
	{
		get
		{
			return ((data != null) && (data.Length >= 3)) ? int.Parse (data[2]) : 0;
		}
	}

	public int eyeColor
	{
		get
		{
			return ((data != null) && (data.Length >= 4)) ? int.Parse (data[3]) : 0;
		}
	}

	public void SetCountry (string p_country)
	{
		if ((data != null) && (data.Length >= 2))
		{ 
			data[1] = p_country;
		}
	}

	public string Save ()
	{
		if (data == null || data.Length == 0)
		{
			return null;
		}
		return string.Join (",", data);
	}

	public void Load (string[] p_data)
	{
		if (p_data == null || p_data.Length == 0)
		{
			return;
		}
		data = p_data;
		parts = new List<AvatarPartBase>();
		partsColor = new List<int>();
		// Triples start after the four fixed fields, so a seven-field record runs this loop once,
		// at i = 4.
		for (int i = 4; i < data.Length; i += 3)
		{
			string type = data[i];
			string name = data[i + 1];
			int color = int.Parse (data[i + 2]);

			// "C" or "c" marks a costume; any other type is parsed as an AvatarParts number that
			// names the folder.
			if (data[i] == "C" || data[i] == "c")
			{
				AvatarCostume costume = AssetManager.LoadAvatarPart<AvatarCostume> ("Parts/Costumes/", name, true, "tennis");
				if (costume != null)
				{
					// A part that fails to load is skipped together with its color, so parts and
					// partsColor stay index-aligned.
					partsColor.Add (color);
					parts.Add (costume);
				}
			}
			else
			{
				AvatarPartBase avatarPart = AssetManager.LoadAvatarPart<AvatarPart> ("Parts/" + (AvatarParts)int.Parse (type) + "/", name, true, "tennis");
				if (avatarPart != null)
				{
					partsColor.Add (color);
					parts.Add (avatarPart);
				}
			}
		}      
	}

	public AvatarData Clone ()
	{
		// Parts are reloaded from the saved string rather than shared; with no data, Save returns
		// null and the copy stays empty.
		return new AvatarData (Save ());
	}
}
