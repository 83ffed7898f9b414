// Stand-in for the SWP slot machine's reel: its items in order and the position showing in the middle row.
// A fixed spin stops at position FixedReelValue, any other at a random position.
using System.Collections.Generic;

[System.Serializable]
public class SWP_InternalSlotReel
{
	public List<SWP_InternalSlotReelItem> ReelItems = new List<SWP_InternalSlotReelItem>();
	public int FixedReelValue;

	public int MiddlePosition { get; private set; }

	private SWP_InternalSlotReelItem Middle
	{
		get { return MiddlePosition >= 0 && MiddlePosition < ReelItems.Count ? ReelItems[MiddlePosition] : null; }
	}

	public string GetMiddleReelItemName()
	{
		return Middle == null ? null : Middle.ReelItemName;
	}

	public int GetMiddleReelItemValue()
	{
		return Middle == null ? -1 : Middle.ReelValue;
	}

	internal void Stop(bool fixedSpin)
	{
		MiddlePosition = fixedSpin ? FixedReelValue : UnityEngine.Random.Range(0, ReelItems.Count);
	}
}
