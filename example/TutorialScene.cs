/*
 * Builds the tutorial match scene by handing PlayTennis the GameFlowTutorial type and a callback
 * that fills in the flow object. The callback makes a tutorialControl child carrying a
 * TutorialControl, one object per row of tutorialPopups, three power-shot glows and two net-play
 * key buttons. Each built object is stored on the flow or on the control through Set, under a
 * string name.
 */
using System;
using UnityEngine;

/// <summary>
/// The PlayTutorial scene: the match scene run by GameFlowTutorial, with the tutorial popups
/// (hidden until a lesson shows them, each with its hint in a label), the power-shot glows and the
/// net-play buttons.
/// </summary>
public static partial class SceneTable
{
    /// <summary>
    /// Each row is {object name, label text}. A null text, as for tutorialAccuracyTarget, makes an
    /// object with no UILabel.
    /// </summary>
    private static readonly string[][] tutorialPopups =
    {
        new[] { "tutorialMoveJoystick", "Drag the joystick to move" },
        new[] { "tutorialControllerMoveJoystick", "Use the stick to move" },
        new[] { "tutorialServe", "Tap to serve" },
        new[] { "tutorialNormalShot", "Tap to hit the ball" },
        new[] { "tutorialPowerBar", "Your power bar is full" },
        new[] { "tutorialPowerShot", "Tap the power button for a power shot" },
        new[] { "tutorialNetPlay", "Tap the net button to play at the net" },
        new[] { "tutorialSideSpin", "Swipe sideways for side spin" },
        new[] { "tutorialTopSpin", "Swipe up for top spin" },
        new[] { "tutorialBackSpin", "Swipe down for back spin" },
        new[] { "tutorialAccuracyTarget", null },
    };

    private static void TutorialScene()
    {
        PlayTennis(typeof(GameFlowTutorial), flow =>
        {
            GameObject control = Child("tutorialControl", flow.transform);
            TutorialControl tutorial = control.AddComponent<TutorialControl>();
            foreach (string[] popup in tutorialPopups)
            {
                GameObject obj = Child(popup[0], control.transform);
                if (popup[1] != null)
                    obj.AddComponent<UILabel>().text = popup[1];
                // popup[0] serves both as the object's name and as the name handed to Set.
                Set(tutorial, popup[0], obj);
            }
            Set(flow, "tutorialControl", tutorial);

            // Three glows, tutorialPowerShotGlow0 to tutorialPowerShotGlow2, are stored on the
            // flow as one array rather than one by one.
            GameObject[] glows = new GameObject[3];
            for (int i = 0; i < glows.Length; i++)
                glows[i] = Child("tutorialPowerShotGlow" + i, flow.transform);
            Set(flow, "tutorialPowerShotGlow", glows);
            // Each net-play button is wired to the flow's game object with the method name of the
            // opposite state. The active button names ToogleNetPlayInactive and the inactive one
            // names ToogleNetPlayActive.
            Set(flow, "netPlayButtonActive", KeyButton("netPlayButtonActive", flow.transform, flow.gameObject, "ToogleNetPlayInactive").gameObject);
            Set(flow, "netPlayButtonInactive", KeyButton("netPlayButtonInactive", flow.transform, flow.gameObject, "ToogleNetPlayActive").gameObject);
        });
    }
}
