/*
 * Opens the match mode dialog as soon as the screen starts. When the dialog closes, the screen
 * goes to the tutorial or the tennis match only if a mode was chosen and an opponent was selected;
 * otherwise it returns to the previous screen.
 */
using UnityEngine;

public class ControlsScreen : ScreenBase
{
    [SerializeField]
    private TweenPosition tiltTween;
    [SerializeField]
    private TweenPosition swipeTween;

    /// <summary>
    /// A static flag shared across screens. Both it and the chosen mode must be true before a match
    /// starts.
    /// </summary>
    public static bool selectedOpponent;

	[SerializeField]
	private MatchModeDialog matchModeDialog;

    public void SelectControls(Object sender)
    {

    }

    protected override void OnStart()
    {
        ShowMatchMode();
    }

	protected override void UpdateScreen ()
	{
		base.UpdateScreen ();
		// Updates panel key handling every frame, so the active dialog receives input.
		PanelsKeyController.UpdateUIAction();
	}
	
	public void ShowMatchMode()
	{
		AudioController.Play("ui_customize_whoosh");

		matchModeDialog.Show(0.25f);
		PanelsKeyController.ActivePanel("ControlModeScreen", matchModeDialog.gameObject);
	}

	public void OnCloseMatchMode(bool p_selectedMode)
	{
		AudioController.Play("ui_customize_whoosh");

		// If either condition fails, the screen returns to ScreenBase.lastScreen.
		if(p_selectedMode && selectedOpponent)
        {
            if (UserData.matchInfo.matchType == MatchType.Tutorial)
            {
                ChangeScreen("PlayTutorial");
            }
            else
            {
				ChangeScreen("PlayTennis");
            }
        }
        else
        {
			ChangeScreen(ScreenBase.lastScreen);
        }
	}
}
