using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A wearable part: the slot it goes in, its colour sets and the meshes drawn for it.
/// </summary>
public class AvatarPart : AvatarPartBase
{
	public AvatarParts part;
	public AvatarColourSet[] colourSets = { new AvatarColourSet() };
	/// <summary>
	/// The colour set last applied to this asset; shared by every avatar wearing it.
	/// </summary>
	public int currentColourSet;
	public List<AvatarPartComponent> components = new List<AvatarPartComponent>();
	public List<AvatarPartComponent> componentsHighPoly = new List<AvatarPartComponent>();
	public bool isHavingHighPoly;
	/// <summary>
	/// Optional effect prefab (holding an AvatarPartEffect) attached while the part is worn.
	/// </summary>
	public GameObject partEffect;

	/// <summary>
	/// Takes an AvatarParts name ("Hair") or a number ("3"); a number is cast as is, so list
	/// indexes pass through unchanged. An unknown name throws.
	/// </summary>
	public static AvatarParts EnumAvatarParts(string p_name)
	{
		int l_value;
		if (int.TryParse(p_name, out l_value))
			return (AvatarParts)l_value;

		return (AvatarParts)System.Enum.Parse(typeof(AvatarParts), p_name);
	}
}
