/*
 * Shows and hides tutorial popups, each held as a GameObject reference that may be left
 * unassigned. Start deactivates this component's own GameObject and every assigned popup, and each
 * Show or Hide method then toggles one popup, skipping it when the field is null. The public flags
 * are hidden from the inspector and this class writes none of them; the only one read here is
 * isFinishTutorialPowerShot, which gates the power shot button. Calls need no order: SetActive on
 * a popup already in the requested state changes nothing.
 */
using UnityEngine;

/// <summary>
///  This class is responsible for controlling tutorial popups.
/// </summary>
public class TutorialControl : MonoBehaviour
{
	// Status flags.
	[HideInInspector]
	public bool isFinishTutorialMoveJoystick;
	[HideInInspector]
	public bool isDoingTutorialMoveJoystick;
	[HideInInspector]
	public bool isFinishTutorialServe;

	[HideInInspector]
	public bool isFinishTutorialNormalShot;
	[HideInInspector]
	public bool isDoingTutorialNormalShot;

	[HideInInspector]
	public bool isFinishTutorialSideSpin;
	[HideInInspector]
	public bool isDoingTutorialSideSpin;

	[HideInInspector]
	public bool isFinishTutorialTopSpin;
	[HideInInspector]
	public bool isDoingTutorialTopSpin;

	[HideInInspector]
	public bool isFinishTutorialBackSpin;
	[HideInInspector]
	public bool isDoingTutorialBackSpin;

	/// <summary>
	/// Once set true, ShowTutorialPowerShot still shows the power bar but leaves the power shot
	/// button hidden.
	/// </summary>
	[HideInInspector]
	public bool isFinishTutorialPowerShot;
	[HideInInspector]
	public bool isDoingTutorialPowerShot;

	[HideInInspector]
	public bool isFinishTutorialNetPlay;
	[HideInInspector]
	public bool isDoingTutorialNetPlay;

	// Tutorial popup element, we have to use GameObject otherwise we have to access its RectTransform.
	[SerializeField]
	private GameObject tutorialMoveJoystick;	// Touch moving UI - iOS & Android
	/// <summary>
	/// Chosen over tutorialMoveJoystick when ShowTutorialMoveJoystick or HideTutorialMoveJoystick
	/// gets p_controller true.
	/// </summary>
	[SerializeField]
	private GameObject tutorialControllerMoveJoystick; // Game Pad moving UI
	[SerializeField]
	private GameObject tutorialServe;	// Serving UI - iOS & Android
	[SerializeField]
	private GameObject tutorialNormalShot;	// Normal shot UI - iOS & Android

	// Hint for Power shot.
	[SerializeField]
	private GameObject tutorialPowerBar;
	/// <summary>
	/// Power shot button popup; shown only through ShowTutorialPowerButton, so it stays hidden
	/// after isFinishTutorialPowerShot is set.
	/// </summary>
	[SerializeField]
	private GameObject tutorialPowerShot;

	[SerializeField]
	private GameObject tutorialNetPlay;	// Net shot UI - iOS & Android

	[SerializeField]
	private GameObject tutorialSideSpin; // Side spin shot UI
	[SerializeField]
	private GameObject tutorialTopSpin; // Top spin shot UI
	[SerializeField]
	private GameObject tutorialBackSpin; // Back spin shot UI

	[SerializeField]
	private GameObject tutorialAccuracyTarget;	// Target circle for prediction line - iOS & Android

	/// <summary>
	/// The null checks let any popup field be left unassigned in the inspector without a
	/// NullReferenceException at startup.
	/// </summary>
	void Start ()
	{
		// Make sure all popup are disabled.
		gameObject.SetActive(false);
		if(tutorialMoveJoystick != null)
		{
			tutorialMoveJoystick.SetActive(false);
		}

		if(tutorialControllerMoveJoystick != null)
		{
			tutorialControllerMoveJoystick.SetActive(false);
		}

		if(tutorialServe != null)
		{
			tutorialServe.SetActive(false);
		}

		if(tutorialNormalShot != null)
		{
			tutorialNormalShot.SetActive(false);
		}

		if(tutorialPowerBar != null)
		{
			tutorialPowerBar.SetActive(false);
		}

		if(tutorialPowerShot != null)
		{
			tutorialPowerShot.SetActive(false);
		}

		if (tutorialNetPlay != null)
		{
			tutorialNetPlay.SetActive(false);
		}
		
		if (tutorialSideSpin != null)
		{
			tutorialSideSpin.SetActive(false);
		}

		if (tutorialTopSpin != null)
		{
			tutorialTopSpin.SetActive(false);
		}

		if (tutorialBackSpin != null)
		{
			tutorialBackSpin.SetActive(false);
		}

		if(tutorialAccuracyTarget != null)
		{
			tutorialAccuracyTarget.SetActive(false);
		}

	}

	/// <summary>
	/// p_controller picks exactly one popup; if that one is unassigned the call does nothing and
	/// does not fall back to the other, e.g. p_controller true with no controller popup changes
	/// nothing.
	/// </summary>
	public void ShowTutorialMoveJoystick(bool p_controller=false)
	{
		if(p_controller && tutorialControllerMoveJoystick != null)
		{
			tutorialControllerMoveJoystick.SetActive(true);
		}
		else if(!p_controller && tutorialMoveJoystick != null)
		{
			tutorialMoveJoystick.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides only the popup p_controller selects, so if both were shown, clearing them takes one
	/// call with true and one with false.
	/// </summary>
	public void HideTutorialMoveJoystick(bool p_controller=false)
	{
		if(p_controller && tutorialControllerMoveJoystick != null)
		{
			tutorialControllerMoveJoystick.SetActive(false);
		}
		else if(!p_controller && tutorialMoveJoystick != null)
		{
			tutorialMoveJoystick.SetActive(false);
		}
	}

	/// <summary>
	/// Independent of the other popups; it is not hidden when a shot tutorial is shown or hidden.
	/// </summary>
	public void ShowTutorialAccuracyTarget()
	{
		if(tutorialAccuracyTarget != null)
		{
			tutorialAccuracyTarget.SetActive(true);
		}
	}
	
	public void HideTutorialAccuracyTarget()
	{
		if(tutorialAccuracyTarget != null)
		{
			tutorialAccuracyTarget.SetActive(false);
		}
	}

	public void ShowTutorialServe()
	{
		if(tutorialServe != null)
		{
			tutorialServe.SetActive(true);
		}
	}
	
	public void HideTutorialServe()
	{
		if(tutorialServe != null)
		{
			tutorialServe.SetActive(false);
		}
	}

	public void ShowTutorialNormalShot()
	{
		if(tutorialNormalShot != null)
		{
			tutorialNormalShot.SetActive(true);
		}
	}
	
	public void HideTutorialNormalShot()
	{
		if(tutorialNormalShot != null)
		{
			tutorialNormalShot.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the power bar whenever assigned, then the button through ShowTutorialPowerButton,
	/// which skips it once isFinishTutorialPowerShot is true.
	/// </summary>
	public void ShowTutorialPowerShot()
	{
		if(tutorialPowerBar != null)
		{
			tutorialPowerBar.SetActive(true);
		}
		ShowTutorialPowerButton();
	}
	
	/// <summary>
	/// Hides both the bar and the button regardless of isFinishTutorialPowerShot.
	/// </summary>
	public void HideTutorialPowerShot()
	{
		if(tutorialPowerBar != null)
		{
			tutorialPowerBar.SetActive(false);
		}

		if(tutorialPowerShot != null)
		{
			tutorialPowerShot.SetActive(false);
		}
	}

	private void ShowTutorialPowerButton()
	{
		if(!isFinishTutorialPowerShot && tutorialPowerShot != null)
		{
			tutorialPowerShot.SetActive(true);
		}
	}

	/// <summary>
	/// Net play and the three spin popups are independent: showing one does not hide any other, and
	/// each stays visible until its own Hide method is called.
	/// </summary>
	public void ShowTutorialNetPlay()
	{
		if(tutorialNetPlay != null)
		{
			tutorialNetPlay.SetActive(true);
		}
	}
	
	public void HideTutorialNetPlay()
	{
		if(tutorialNetPlay != null)
		{
			tutorialNetPlay.SetActive(false);
		}
	}

	public void ShowTutorialSideSpin()
	{
		if(tutorialSideSpin != null)
		{
			tutorialSideSpin.SetActive(true);
		}
	}
	
	public void HideTutorialSideSpin()
	{
		if(tutorialSideSpin != null)
		{
			tutorialSideSpin.SetActive(false);
		}
	}

	public void ShowTutorialTopSpin()
	{
		if(tutorialTopSpin != null)
		{
			tutorialTopSpin.SetActive(true);
		}
	}

	public void HideTutorialTopSpin()
	{
		if(tutorialTopSpin != null)
		{
			tutorialTopSpin.SetActive(false);
		}
	}

	public void ShowTutorialBackSpin()
	{
		if(tutorialBackSpin != null)
		{
			tutorialBackSpin.SetActive(true);
		}
	}
	
	public void HideTutorialBackSpin()
	{
		if(tutorialBackSpin != null)
		{
			tutorialBackSpin.SetActive(false);
		}
	}
}
