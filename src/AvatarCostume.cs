using UnityEngine;

/// <summary>
/// A whole outfit, drawn in the Costume slot. While worn it replaces the clothes and accessories;
/// hair and face accessory go only when the flags say so.
/// </summary>
public class AvatarCostume : AvatarPart
{
	public bool removeHair;
	public bool removeFaceAccessory;

	public AvatarCostume()
	{
		part = AvatarParts.Costume;
	}
}
