using System;

/// <summary>
/// Shop data of one avatar part or costume: the level that unlocks it, the gear stats it gives,
/// its coin price and the special powers it unlocks. AssetManager may override these from the
/// server once, then sets isReloadedData.
/// </summary>
[Serializable]
public class ShopInfo
{
    public int levelUnlocked;
    public AttributeVO stats = new AttributeVO();
    public int price;
    public string unlocks = string.Empty;
    public bool isReloadedData;
}
