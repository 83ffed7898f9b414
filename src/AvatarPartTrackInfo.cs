/*
 * Plain record of a part's name, slot, costume flag and the genders that may use it.
 */
using UnityEngine;

public class AvatarPartTrackInfo
{
	public string      name;
	public AvatarParts part;
	public Gender[]    gendersCompatibility;
	public bool        isAvatarCostume;
	
	public AvatarPartTrackInfo (string p_name, AvatarParts p_part, Gender[] p_gendersCompatibility, bool p_isAvatarCostume)
	{
		name = p_name;
		part = p_part;
		gendersCompatibility = p_gendersCompatibility;
		isAvatarCostume = p_isAvatarCostume;
	}

	/// <summary>
	/// None never matches and All always does. Otherwise the list must contain All or the exact
	/// gender, and a null or empty list matches nothing.
	/// </summary>
	public bool IsGenderCompatibility (Gender p_gender)
	{
		if (p_gender == Gender.None)
		{
			return false;
		}
		
		if (p_gender == Gender.All)
		{
			return true;
		}
		
		if (gendersCompatibility == null || gendersCompatibility.Length == 0)
		{
			return false;
		}
		
		foreach (Gender gender in gendersCompatibility)
		{
			if (gender == Gender.All)
			{
				return true;
			}
			
			if (gender == p_gender)
			{
				return true;
			}
		}
		
		return false;
	}
}
