using UnityEngine;

/// <summary>
/// One launch to try in the angle finder: from the machine position to the landing position.
/// </summary>
public class AngleTest
{
	public Vector3 from;
	public Vector3 to;
	/// <summary>
	/// The lowest angle found to clear the net, or -1 while none is.
	/// </summary>
	public float angle = -1f;

	public AngleTest(Vector3 p_from, Vector3 p_to)
	{
		from = p_from;
		to = p_to;
	}
}
