// Stand-in for IPNumberPicker: a number picker from min to max (max excluded). Setting initValue moves
// the picker to that value; the player (or a host) changes CurrentValue.
using UnityEngine;

public class IPNumberPicker : MonoBehaviour
{
	public int min = 0;
	public int max = int.MaxValue;

	[SerializeField] private int mInitValue;
	private int mCurrent;
	private bool mSet;

	public int initValue
	{
		get { return mInitValue; }
		set { mInitValue = value; CurrentValue = value; }
	}

	public int CurrentValue
	{
		get { return mSet ? mCurrent : Mathf.Clamp(mInitValue, min, Mathf.Max(min, max - 1)); }
		set { mCurrent = Mathf.Clamp(value, min, Mathf.Max(min, max - 1)); mSet = true; }
	}
}
