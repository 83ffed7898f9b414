using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The match scene of the scene table: the screen with its avatar loader and HUD, the court's
/// colliders by layer (court, out of bounds, net), the ball and the cameras; and the plainest
/// character and stadium prefabs the match loads.
/// </summary>
public static partial class SceneTable
{
    private const float CourtHalfWidth = 4.115f, CourtHalfLength = 11.885f;

    /// <summary>The PlayTennis scene, its screen of the given GameFlowManager class; p_setup adds the objects of its own.</summary>
    private static GameObject PlayTennis(Type p_flow, Action<Component> p_setup = null)
    {
        Court();
        Ball ball = MakeBall();

        GameObject obj = new GameObject(p_flow.Name);
        obj.SetActive(false);
        Component flow = obj.AddComponent(p_flow);
        AvatarLoader loader = obj.AddComponent<AvatarLoader>();
        GameObject panel = new GameObject("Panel");
        panel.transform.parent = obj.transform;
        Set(flow, "screenTransitionTweens", new UITweener[] { panel.AddComponent<TweenPosition>() });
        Set(flow, "ball", ball);

        TweenPosition forfeitPanel = new GameObject("forfeitPanel").AddComponent<TweenPosition>();
        forfeitPanel.transform.parent = obj.transform;
        forfeitPanel.to = new Vector3(0f, 0f, 0f);
        forfeitPanel.from = forfeitPanel.transform.localPosition = new Vector3(1000f, 0f, 0f);
        forfeitPanel.eventReceiver = obj;
        forfeitPanel.callWhenFinished = "ForfeitPanelFinished";
        forfeitPanel.enabled = false;
        Set(flow, "forfeitPanel", forfeitPanel);

        GameObject gameCam = new GameObject("gameCam", typeof(Camera), typeof(FloatingCamera));
        gameCam.transform.position = new Vector3(0f, 8f, -22f);
        gameCam.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
        Set(loader, "gameCam", gameCam.GetComponent<Camera>());
        Set(loader, "targetObject", Target("targetObject", obj.transform));
        Set(loader, "targetObject2", Target("targetObject2", obj.transform));
        Set(loader, "hudText", HudText("hudText", obj.transform));
        Set(loader, "hudText2", HudText("hudText2", obj.transform));
        Set(loader, "powerMeter", Meter("powerMeter", obj.transform));
        Set(loader, "powerMeter2", Meter("powerMeter2", obj.transform));

        JoystickControl joystick = new GameObject("joystickControl").AddComponent<JoystickControl>();
        joystick.transform.parent = obj.transform;
        Fill(joystick, 1);
        Unfill(joystick, "human");
        Set(flow, "joystickControl", joystick);

        p_setup?.Invoke(flow);
        Fill(flow, 0);
        Fill(loader, 0);
        // The players are the code's to set, at run time.
        Unfill(flow, "player", "opponent");
        obj.SetActive(true);
        MatchPieces(obj, ball, p_flow == typeof(GameFlowManager));
        return obj;
    }

    /// <summary>Takes away the blank objects Fill gave the named fields.</summary>
    private static void Unfill(Component p_component, params string[] p_fields)
    {
        foreach (string name in p_fields)
        {
            FieldInfo field = p_component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null && field.GetValue(p_component) is Component filled)
            {
                UnityEngine.Object.DestroyImmediate(filled.gameObject);
                field.SetValue(p_component, null);
            }
        }
    }

    /// <summary>The singles court (Court layer), the ground around it (OutOfBounds) and the net.</summary>
    private static void Court()
    {
        Box("Court", 8, new Vector3(0f, -0.5f, 0f), new Vector3(CourtHalfWidth * 2, 1f, CourtHalfLength * 2), -1f);
        float side = 13f, end = 14f;
        Box("OutOfBoundsWest", 9, new Vector3(-CourtHalfWidth - side, -0.5f, 0f), new Vector3(side * 2, 1f, 80f), -1f);
        Box("OutOfBoundsEast", 9, new Vector3(CourtHalfWidth + side, -0.5f, 0f), new Vector3(side * 2, 1f, 80f), -1f);
        Box("OutOfBoundsNorth", 9, new Vector3(0f, -0.5f, CourtHalfLength + end), new Vector3(CourtHalfWidth * 2, 1f, end * 2), -1f);
        Box("OutOfBoundsSouth", 9, new Vector3(0f, -0.5f, -CourtHalfLength - end), new Vector3(CourtHalfWidth * 2, 1f, end * 2), -1f);
        Box("Net", 10, new Vector3(0f, 0.457f, 0f), new Vector3(12.8f, 0.914f, 0.1f), 0.1f);
    }

    private static void Box(string p_name, int p_layer, Vector3 p_center, Vector3 p_size, float p_bounciness)
    {
        GameObject obj = new GameObject(p_name, typeof(BoxCollider)) { layer = p_layer };
        obj.transform.position = p_center;
        BoxCollider box = obj.GetComponent<BoxCollider>();
        box.size = p_size;
        if (p_bounciness >= 0f)
            box.sharedMaterial = new PhysicMaterial { bounciness = p_bounciness };
    }

    private static Ball MakeBall()
    {
        GameObject obj = new GameObject("Ball");
        obj.SetActive(false);
        obj.AddComponent<Rigidbody>().isKinematic = true;
        obj.AddComponent<SphereCollider>().radius = 0.1f;
        obj.AddComponent<TrailRenderer>().sharedMaterial = new Material((Shader)null);
        obj.AddComponent<ParticleSystem>();
        Ball ball = obj.AddComponent<Ball>();
        Set(ball, "targetMarker", Target("targetMarker", obj.transform).gameObject);
        Set(ball, "ballGlow", Target("ballGlow", obj.transform));
        GameObject training = new GameObject("trainingManager");
        training.SetActive(false);
        training.transform.parent = obj.transform;
        Set(ball, "trainingManager", training.AddComponent<TrainingManager>());
        foreach (string list in new[] { "slimeBombExplosionParticles", "bombExplosionParticles", "thunderExplosionParticles" })
            Set(ball, list, new List<GameObject>());
        Fill(ball, 0);
        obj.SetActive(true);
        return ball;
    }

    /// <summary>A marker drawn on the court: a renderer with a material of its own.</summary>
    private static Transform Target(string p_name, Transform p_parent)
    {
        GameObject obj = new GameObject(p_name, typeof(MeshRenderer));
        obj.transform.parent = p_parent;
        obj.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        return obj.transform;
    }

    private static UILabel HudText(string p_name, Transform p_parent)
    {
        GameObject obj = new GameObject(p_name, typeof(UILabel), typeof(TweenColor), typeof(TweenScale));
        obj.transform.parent = p_parent;
        return obj.GetComponent<UILabel>();
    }

    /// <summary>A power meter inside a holder of its own, which two-player mode moves.</summary>
    private static PowerMeter Meter(string p_name, Transform p_parent)
    {
        GameObject holder = new GameObject(p_name + "Holder");
        holder.transform.parent = p_parent;
        GameObject obj = new GameObject(p_name);
        obj.transform.parent = holder.transform;
        PowerMeter meter = obj.AddComponent<PowerMeter>();
        Fill(meter, 1);
        return meter;
    }

    /// <summary>
    /// Characters and stadiums the scene table has no maker for: their plainest form. A character
    /// is left active, as its copies are used as they come.
    /// </summary>
    private static GameObject MatchPrefab(string p_path)
    {
        if (p_path.StartsWith("characters/"))
        {
            GameObject character = new GameObject(p_path.Substring(11), typeof(BoxCollider)) { layer = 11 };
            Avatar avatar = character.AddComponent<Avatar>();
            string gender = p_path.Substring(11, p_path.IndexOf("Character") - 11);
            if (Enum.TryParse(gender, out Gender parsed))
                avatar.gender = parsed;
            return character;
        }
        if (p_path.StartsWith("stadiums/"))
            return Prefab(Stadium(p_path.Substring(9)));
        return null;
    }
}
