// Stand-in for NGUI's UISpriteData: one named entry of an atlas.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}
