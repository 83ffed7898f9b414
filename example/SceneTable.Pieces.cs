using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match scene's pieces and helpers, as its scene file holds them: the stadium's umpire and
/// crowd, the serve slot machine, the ball's effect emitters, a power-shot button and a follower;
/// and TestAI, the match with the debug tools (game speed, FPS, last hit, tilt read-out, free
/// camera, fade, audio controllers, avatar turntable).
/// </summary>
public static partial class SceneTable
{
    /// <summary>The pieces of the PlayTennis scene around its screen; the serve spin only for the match itself.</summary>
    private static void MatchPieces(GameObject p_screen, Ball p_ball, bool p_serveSpin)
    {
        GameObject.Find("gameCam").tag = "MainCamera";
        foreach (string name in new[] { "powerShotParticle", "bombShotParticle", "slimeBombParticle", "thunderShotParticle" })
            p_ball.transform.Find(name).gameObject.AddComponent<ParticleEmitterSwitch>();

        GameObject power = Button("btnPowerShot", p_screen.transform);
        power.GetComponent<UIButtonMessage>().target = p_screen;
        power.GetComponent<UIButtonMessage>().functionName = "PlayerDoPowerShot";
        power.AddComponent<TweenButton>();

        GameObject shadow = new GameObject("ballShadow");
        shadow.transform.position = p_ball.transform.position + new Vector3(0f, -0.5f, 0f);
        Set(shadow.AddComponent<Follow>(), "target", p_ball.transform);

        if (p_serveSpin)
            SlotMachine();
    }

    /// <summary>The serve slot machine: three reels with their highlights, header and arrow light.</summary>
    private static void SlotMachine()
    {
        GameObject obj = new GameObject("ServeSlotMachine", typeof(SWP_SlotMachine));
        obj.SetActive(false);
        ServeSlotMachine machine = obj.AddComponent<ServeSlotMachine>();
        List<ReelHighlight> highlights = new List<ReelHighlight>();
        List<MeshRenderer> reels = new List<MeshRenderer>();
        for (int i = 0; i < 3; i++)
        {
            highlights.Add(Child("reelHighlight" + i, obj.transform, typeof(ReelHighlight)).GetComponent<ReelHighlight>());
            reels.Add(Target("reel" + i, obj.transform).GetComponent<MeshRenderer>());
        }
        Set(machine, "reelHighlights", highlights);
        Set(machine, "reelMeshs", reels);
        Set(machine, "background", Target("background", obj.transform).GetComponent<MeshRenderer>());
        machine.header = Child("header", obj.transform, typeof(SpriteRenderer), typeof(TweenScale), typeof(SlotMachineHeader)).GetComponent<SlotMachineHeader>();
        GameObject arrow = new GameObject("arrowLightAnim");
        arrow.transform.parent = obj.transform;
        Set(arrow.AddComponent<SlotMachineArrowLight>(), "positions", new[] { new Vector3(-1f, 0f, 0f), Vector3.zero, new Vector3(1f, 0f, 0f) });
        Set(machine, "arrowLightAnim", arrow);
        Fill(machine, 0);
        obj.SetActive(true);
    }

    /// <summary>A stadium prefab: the court, its umpire (the voice of the stadium's theme) and a line of the crowd.</summary>
    private static GameObject Stadium(string p_name)
    {
        GameObject stadium = new GameObject(p_name, typeof(ChangeCourtColour));
        Umpire umpire = new GameObject("Umpire", typeof(Animator)).AddComponent<Umpire>();
        umpire.transform.parent = stadium.transform;
        umpire.currentUmpire = p_name == "StadiumTMNT" ? UmpireType.Splinter : p_name == "StadiumBikiniBottom" ? UmpireType.Squidward
            : p_name == "StadiumSanjayAndCraig" ? UmpireType.Remington : UmpireType.Default;
        Fill(umpire, 1);

        GameObject area = new GameObject("Crowd");
        area.transform.parent = stadium.transform;
        CrowdLineAnimation line = new GameObject("crowdLine").AddComponent<CrowdLineAnimation>();
        line.transform.parent = area.transform;
        CrowdCharacterGroupAnimation group = new GameObject("crowdGroup").AddComponent<CrowdCharacterGroupAnimation>();
        group.transform.parent = line.transform;
        group.characters = new CrowdCharacterAnimation[3];
        for (int i = 0; i < group.characters.Length; i++)
        {
            GameObject fan = new GameObject("fan" + i, typeof(SpriteRenderer));
            fan.transform.parent = group.transform;
            CrowdCharacterAnimation character = group.characters[i] = fan.AddComponent<CrowdCharacterAnimation>();
            Set(character, "sprite", fan.GetComponent<SpriteRenderer>());
            Sprite[] frames = new Sprite[4];
            for (int f = 0; f < frames.Length; f++)
                frames[f] = new Sprite { name = "fan_" + f };
            Set(character, "anims", frames);
        }
        line.groups = new[] { group };
        area.AddComponent<CrowdAreaAnimation>().lines = new[] { line };
        return stadium;
    }

    /// <summary>TestAI: the match, with the debug tools a tester uses.</summary>
    private static void TestAIScene()
    {
        PlayTennis(typeof(GameFlowManager));

        GameObject speed = Make("gameSpeed");
        UILabel speedLabel = Child("txtSpeed", speed.transform, typeof(UILabel)).GetComponent<UILabel>();
        Set(speed.AddComponent<ChangeGameSpeed>(), "txtSpeed", speedLabel);
        ToolButton("btnSpeedUp", speed, "IncreaseSpeed");
        ToolButton("btnSpeedDown", speed, "DecreaseSpeed");

        Make("fps", typeof(DisplayFPS));
        Make("lastHit", typeof(LastHit));
        Make("tiltControl", typeof(TestingTiltControl));

        GameObject freeCam = new GameObject("freeCam", typeof(Camera));
        freeCam.SetActive(false);
        freeCam.AddComponent<FadeInOutEffect>().shader = Shader.Find("Fade");
        freeCam.SetActive(true);
        GameObject tool = new GameObject("cameraTool");
        tool.SetActive(false);
        CameraMovementHelper helper = tool.AddComponent<CameraMovementHelper>();
        Set(helper, "camera", freeCam.GetComponent<Camera>());
        Set(helper, "speedXY", 1f);
        Set(helper, "speedZ", 1f);
        Set(helper, "courtTexture", new Material((Shader)null));
        Set(helper, "grassCourtTexture", new Texture2D(1, 1) { name = "grass" });
        Set(helper, "hardCourtTexture", new Texture2D(1, 1) { name = "hard" });
        Set(helper, "grassCourtColor", Color.green);
        Set(helper, "clayCourtColor", Color.red);
        Set(helper, "hardCourtColor", Color.blue);
        Fill(helper, 0);
        foreach (string move in new[] { "MoveForward", "MoveBackward", "MoveLeft", "MoveRight", "MoveUp", "MoveDown", "ChangeColour", "HideStuff" })
            ToolButton("btn" + move, tool, move).transform.parent = tool.transform.Find("uiContainer");
        tool.SetActive(true);

        // The first controller stays; the one of the next scene's copy is removed.
        Make("AudioController", typeof(AudioController), typeof(TooManyAudioControllers));
        Make("AudioController", typeof(AudioController));
        Make("autoDestroy", typeof(AutoDestroy));

        GameObject pivot = Make("avatarPivot", typeof(BoxCollider), typeof(RotateAvatar));
        GameObject avatar = new GameObject("avatar", typeof(Animator));
        avatar.transform.parent = pivot.transform;
        avatar.AddComponent<HeadTracking>().lookAtTarget = GameObject.Find("Ball").transform;
    }

    /// <summary>A debug button whose tap calls the tool's method.</summary>
    private static GameObject ToolButton(string p_name, GameObject p_target, string p_function)
    {
        GameObject button = Button(p_name, p_target.transform);
        button.GetComponent<UIButtonMessage>().target = p_target;
        button.GetComponent<UIButtonMessage>().functionName = p_function;
        return button;
    }
}
