// Stand-in for the SWP slot machine's reel item: a value and a name.
[System.Serializable]
public class SWP_InternalSlotReelItem
{
	public int ReelValue;
	public string ReelItemName;

	public SWP_InternalSlotReelItem(int value)
	{
		ReelValue = value;
	}
}
