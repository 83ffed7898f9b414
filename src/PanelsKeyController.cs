/*
 * Keeps a static stack of open panels and routes controller input to the focused element of the
 * top one. Opening a panel pushes the previous panel name onto panelStacks, and its focused and
 * back elements onto currentUIStacks. Removing the top panel pops them and restores the saved
 * selection. UpdateUIAction, polled by the caller, turns input into activation, a move or a back
 * action.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelsKeyController {

	public static List<string> panelStacks;
	public static List<BaseUIKeyController> currentUIStacks;
	public static string currentPanel;
	public static BaseUIKeyController currentUI;
	public static BaseUIKeyController currentBackUI;

	public static float minKeyTime = 0.2f;
	/// <summary>
	/// Starts at -1, so the first key is always allowed. SetKeyAction at 10.0 s blocks keys until
	/// after 10.2 s; UpdateUIAction only reads this gate.
	/// </summary>
	private static float nextKeyTime = -1;

	public static bool isLockControl = false;

	public PanelsKeyController() {}

	static PanelsKeyController()
	{
		panelStacks = new List<string>();
		currentUIStacks = new List<BaseUIKeyController>();

		currentPanel = null;
		currentUI = null;
		currentBackUI = null;
	}

	public static bool IsAllowNextKey()
	{
		return Time.realtimeSinceStartup > nextKeyTime;
	}

	public static void SetKeyAction()
	{
		nextKeyTime = Time.realtimeSinceStartup + minKeyTime;
	}

	public static bool IsCurrentUISelected()
	{
		if (currentUI == null)
		{
			return false;
		}
		
		return currentUI.isSelected;
	}

	public static bool IsSelectedByController()
	{
		return (IsCurrentUISelected() && com.braravan.gamecontroller.ControllerWrapper.Instance.GetButtonDown_Active());
	}

	public static void SetCurrentUI(BaseUIKeyController p_ui, bool p_selected = false)
	{
		if (p_ui == null || currentUI == p_ui)
		{
			return;
		}
		
		if (currentUI != null)
		{
			currentUI.Select(false);
		}
		
		currentUI = p_ui;
		// The new element is selected only when p_selected is true.
		currentUI.Select(p_selected);
	}

	public static void InitPanel(string p_panel, BaseUIKeyController p_currentUI = null, BaseUIKeyController p_currentBackUI = null)
	{
		// Resets the stack without deselecting anything, unlike RemoveAllPanels.
		panelStacks.Clear();
		currentUIStacks.Clear();

		currentPanel = p_panel;
		currentUI = p_currentUI;
		currentBackUI = p_currentBackUI;

		com.braravan.gamecontroller.ControllerWrapper.Instance.ResetInput();
	}

	public static void ActivePanel(string p_panel, BaseUIKeyController p_currentUI = null, BaseUIKeyController p_currentBackUI = null)
	{
		if (currentPanel == p_panel)
		{
			return;
		}

		// A panel already in the stack is removed first, so it is not stacked twice.
		RemovePanel(p_panel);

		if (currentPanel != null)
		{
			if (currentUI != null && !currentUI.isDisabled)
			{
				currentUI.SaveSelectedState();
				currentUI.Select(false);
			}
			panelStacks.Insert(0, currentPanel);
			currentUIStacks.Insert(0, currentBackUI);
			// Two entries per panel: index 0 now holds the focused UI and index 1 the back UI, so
			// panel i owns entries 2i and 2i+1.
			currentUIStacks.Insert(0, currentUI);
		}

		currentPanel = p_panel;
		currentUI = p_currentUI;
		currentBackUI = p_currentBackUI;

		com.braravan.gamecontroller.ControllerWrapper.Instance.ResetInput();
	}

	public static void ActivePanel(string p_panel, GameObject p_rootObject)
	{
		ActivePanel(p_panel, FindDefaultUI(p_rootObject), FindDefaultBackUI(p_rootObject));
	}

	public static BaseUIKeyController FindDefaultUI(GameObject p_root)
	{
		if (p_root == null)
		{
			return null;
		}
		
		// Passing false skips inactive children; the first enabled element flagged isDefaultUI
		// wins.
		BaseUIKeyController[] list = p_root.GetComponentsInChildren<BaseUIKeyController>(false);
		if (list == null || list.Length == 0)
		{
			return null;
		}
		
		foreach (BaseUIKeyController item in list)
		{
			if (item != null && !item.isDisabled && item.isDefaultUI)
			{
				return item;
			}
		}
		
		return null;
	}

	public static BaseUIKeyController FindDefaultBackUI(GameObject p_root)
	{
		if (p_root == null)
		{
			return null;
		}
		
		BaseUIKeyController[] list = p_root.GetComponentsInChildren<BaseUIKeyController>(false);
		if (list == null || list.Length == 0)
		{
			return null;
		}
		
		foreach (BaseUIKeyController item in list)
		{
			if (item != null && !item.isDisabled && item.isDefaultBackUI)
			{
				return item;
			}
		}
		
		return null;
	}

	public static void RemovePanel(string p_panel)
	{
		if (currentPanel == p_panel)
		{
			if (currentUI != null && !currentUI.isDisabled)
			{
				currentUI.Select(false);
			}

			if (panelStacks.Count > 0)
			{
				currentPanel = panelStacks[0];
				panelStacks.RemoveAt(0);

				currentUI = currentUIStacks[0];
				currentUIStacks.RemoveAt(0);

				// After the first RemoveAt, the back UI has shifted to index 0.
				currentBackUI = currentUIStacks[0];
				currentUIStacks.RemoveAt(0);

				if (currentUI != null && !currentUI.isDisabled)
				{
					currentUI.LoadSelectedState();
				}
			}
			else
			{
				currentPanel = null;
				currentUI = null;
				currentBackUI = null;
			}
		}
		else
		{
			int index = panelStacks.IndexOf(p_panel);
			if (index >= 0)
			{
				panelStacks.RemoveAt(index);
				// The second removal takes the back UI, which has shifted into the same slot. For
				// example, panel 1 of [uiB, backB, uiA, backA] loses entries 2 and 3.
				currentUIStacks.RemoveAt(index * 2);
				currentUIStacks.RemoveAt(index * 2);
			}
		}
	}

	public static void RemoveAllPanels()
	{
		panelStacks.Clear();
		currentUIStacks.Clear();

		if (currentUI != null && !currentUI.isDisabled)
		{
			currentUI.Select(false);
		}

		currentPanel = null;
		currentUI = null;
		currentBackUI = null;
	}

	public static bool IsActivating(string p_panel)
	{
		return currentPanel == p_panel;
	}

	public static void DisableUI(BaseUIKeyController p_ui)
	{
		if (p_ui == null)
		{
			return;
		}
		
		if (currentUI == p_ui)
		{
			// Passes the element's own selection state as p_effectNextSelect, so a neighbour is
			// selected only when focus really was there. If Disable returns null, currentUI
			// becomes null.
			currentUI = p_ui.Disable(p_ui.isSelected);
		}
		else
		{
			p_ui.Disable();
		}
	}

	public static void UpdateUIAction()
	{
		if (isLockControl || currentPanel == null || !IsAllowNextKey())
		{
			return;
		}
		
		if (currentUI != null && !currentUI.isDisabled)
		{
			// At most one activation or move per call, with activation checked first. Arrows are
			// read as held buttons and tabs as fresh presses, and each move's result becomes the
			// current UI.
			if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButtonDown_Active())
			{
				currentUI.DoActive();
			}
			else if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButton_KeyLeft())
			{
				currentUI = currentUI.SelectLeft();
			}
			else if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButton_KeyRight())
			{
				currentUI = currentUI.SelectRight();
			}
			else if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButton_KeyUp())
			{
				currentUI = currentUI.SelectUp();
			}
			else if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButton_KeyDown())
			{
				currentUI = currentUI.SelectDown();
			}
			else if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButtonDown_TabRight())
			{
				currentUI = currentUI.SelectTabRight();
			}
			else if (com.braravan.gamecontroller.ControllerWrapper.Instance.GetButtonDown_TabLeft())
			{
				currentUI = currentUI.SelectTabLeft();
			}
		}
		
		// Checked separately, so back can fire in the same call as a move, and also when there is
		// no current UI.
		if (currentBackUI != null && !currentBackUI.isDisabled
		    && com.braravan.gamecontroller.ControllerWrapper.Instance.GetButtonDown_Back())
		{
			currentBackUI.DoBack();
		}
	}
}
