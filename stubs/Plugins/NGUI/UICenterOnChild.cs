// Stand-in for NGUI's UICenterOnChild: moves the scroll view above it so that a child sits where the
// view's content started.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null) return;
		Vector3 offset = Vector3.zero;
		for (Transform t = target; t != null && t != view.transform; t = t.parent) offset += t.localPosition;
		view.ResetPosition();
		view.MoveRelative(-offset);
	}
}
