using UnityEngine;

/// <summary>
/// A list or carousel item for key navigation. When it gets the highlight, its scroll view
/// (dragPanel) is moved to centre it along the drag axis and then kept within the content bounds,
/// so the highlighted item stays in view. Vertical is the default when no axis is set.
/// </summary>
public class ScrollButtonKeyController : ButtonKeyController
{
	public UIScrollView dragPanel;
	public bool dragHorizontal;
	public bool dragVertical;

	public override void Select(bool p_select)
	{
		bool l_changed = isSelected != p_select;
		base.Select(p_select);

		if (l_changed && p_select)
		{
			KeepInView();
		}
	}

	/// <summary>
	/// The scroll view's own local position is the content offset, so the item sits at the view
	/// centre when panel position plus the item's offset inside the panel is zero on that axis.
	/// </summary>
	private void KeepInView()
	{
		if (dragPanel == null)
		{
			return;
		}

		Transform l_panel = dragPanel.transform;
		Vector3 l_offset = Vector3.zero;
		Transform l_node = transform;
		while (l_node != null && l_node != l_panel)
		{
			l_offset += l_node.localPosition;
			l_node = l_node.parent;
		}

		// Not inside this scroll view.
		if (l_node == null)
		{
			return;
		}

		Vector3 l_fromCentre = l_panel.localPosition + l_offset;
		Vector3 l_move = Vector3.zero;
		if (dragHorizontal)
		{
			l_move.x = -l_fromCentre.x;
		}
		if (dragVertical || !dragHorizontal)
		{
			l_move.y = -l_fromCentre.y;
		}

		if (l_move != Vector3.zero)
		{
			dragPanel.MoveRelative(l_move);
			dragPanel.RestrictWithinBounds(true);
		}
	}
}
