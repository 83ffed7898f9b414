using UnityEngine;

/// <summary>
/// The title screen. Starting a match leads a new player, who has no saved avatar ("av.dat"), to
/// character creation, and everyone else to the world map.
/// </summary>
public class HomeScreen : ScreenBase
{
    protected override void UpdateScreen()
    {
        base.UpdateScreen();
        PanelsKeyController.UpdateUIAction();
    }

    public void StartMatch()
    {
        if (!ES2.Exists("av.dat"))
        {
            ChangeScreen(GameConfig.SCREEN_CREATE_NEW_CHARACTER);
        }
        else
        {
            ChangeScreen(GameConfig.SCREEN_WORLD_MAP);
        }
    }
}
