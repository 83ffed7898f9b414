// Stand-in for NGUI's UIScrollView: a panel whose content is moved by dragging or scrolling. Moves are
// applied to its local position along its movement axis; nothing is clipped.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, }

	public Movement movement = Movement.Horizontal;
	/// <summary>Local units moved per unit of Scroll delta.</summary>
	public float scrollDistance = 100f;

	private bool mHasStart;
	private Vector3 mStart;

	private void Remember()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStart = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition = transform.localPosition + relative;
	}

	public void Scroll(float delta)
	{
		if (!enabled) return;
		Vector3 axis = movement == Movement.Vertical ? Vector3.up : Vector3.right;
		MoveRelative(axis * (delta * scrollDistance));
	}

	/// <summary>Back to where the content was before the first move.</summary>
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStart;
	}

	/// <summary>Bounds are not known here, so nothing is moved back.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}
}
