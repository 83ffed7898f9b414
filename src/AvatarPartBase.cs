using UnityEngine;

/// <summary>
/// An item of the avatar editor loaded from Resources: a part or a costume. The asset name is the
/// item's name in saves and purchases.
/// </summary>
public class AvatarPartBase : ScriptableObject
{
	public ShopInfo shopInfo = new ShopInfo();
}
