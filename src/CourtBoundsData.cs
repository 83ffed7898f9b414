using UnityEngine;

/// <summary>
/// Areas of a singles tennis court in metres (8.23 wide, 23.77 long), centred at the origin with the
/// net along z = 0. Each Rect's y is world z.
/// </summary>
public static class CourtBoundsData
{
	public static readonly Rect CourtInSingles = new Rect(-4.115f, -11.885f, 8.23f, 23.77f);
	public static readonly Rect NorthCourtBounds = new Rect(-4.115f, 0f, 8.23f, 11.885f);
	public static readonly Rect SouthCourtBounds = new Rect(-4.115f, -11.885f, 8.23f, 11.885f);
}
