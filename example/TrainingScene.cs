using UnityEngine;

/// <summary>
/// The training scene of the scene table: the court (its floor a TrainingCourt that drags the hit
/// and stand targets), the ball, the ball machine with its nozzle, the training manager with the
/// player's avatar loader, a camera over the court and the Calibrate and power-shot buttons.
/// </summary>
public static partial class SceneTable
{
    private static void TrainingScene()
    {
        Court();
        // The project's layer matrix: the ball passes through the players' reach boxes.
        Physics.IgnoreLayerCollision(0, 11);
        Ball ball = MakeBall();

        // Straight down over the court: screen right is +x, screen up is +z.
        GameObject cam = new GameObject("trainingCam", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 30f, 0f);
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        GameObject obj = new GameObject("TrainingManager");
        obj.SetActive(false);
        obj.AddComponent<ChangeCourtColour>();
        obj.AddComponent<ShotAngleCalculator>();
        AvatarLoader loader = obj.AddComponent<AvatarLoader>();
        TrainingManager manager = obj.AddComponent<TrainingManager>();
        Transform hitTarget = Target("playerHitTarget", obj.transform);
        hitTarget.position = new Vector3(0f, 0.1f, -6f);
        Transform standTarget = Target("playerStandTarget", obj.transform);
        standTarget.position = new Vector3(0f, 0.1f, 9f);
        Set(manager, "ball", ball);
        Set(manager, "playerHitTarget", hitTarget);
        Set(manager, "playerStandTarget", standTarget);
        Set(manager, "ballMachine", BallMachine(obj.transform));
        Set(ball, "trainingManager", manager);
        Set(loader, "gameCam", cam.GetComponent<Camera>());
        Set(loader, "targetObject", Target("targetObject", obj.transform));
        Set(loader, "hudText", HudText("hudText", obj.transform));
        Set(loader, "powerMeter", Meter("powerMeter", obj.transform));
        Fill(manager, 0);
        Fill(loader, 0);
        // The buttons' screen layer, away from the court the ball flies over.
        Transform ui = new GameObject("UI Root").transform;
        ui.parent = obj.transform;
        foreach (string name in new[] { "Calibrate", "PlayerDoPowerShot" })
        {
            UIButtonMessage button = Button(name, ui).GetComponent<UIButtonMessage>();
            button.target = obj;
            button.functionName = name;
        }
        ui.position = new Vector3(0f, 1000f, 0f);
        obj.SetActive(true);

        GameObject court = GameObject.Find("Court");
        court.AddComponent<MeshCollider>();
        TrainingCourt drag = court.AddComponent<TrainingCourt>();
        Set(drag, "hitTarget", hitTarget);
        Set(drag, "standTarget", standTarget);
        Set(drag, "camera", cam.GetComponent<Camera>());
        // The player stands on the north half: the far half (-z) takes the hit target.
        Set(drag, "invertNorthSouth", true);
    }

    /// <summary>The ball machine behind the south baseline: a nozzle with its tip, and the angle finder, off.</summary>
    private static TennisBallMachine BallMachine(Transform p_parent)
    {
        GameObject obj = new GameObject("BallMachine");
        obj.SetActive(false);
        obj.transform.parent = p_parent;
        obj.transform.position = new Vector3(0f, 0f, -12f);
        TennisBallMachine machine = obj.AddComponent<TennisBallMachine>();
        obj.AddComponent<AngleFinderMachine>().enabled = false;
        Transform nozzle = new GameObject("nozzle").transform;
        nozzle.parent = obj.transform;
        nozzle.position = new Vector3(0f, 1f, -12f);
        Transform tip = new GameObject("nozzleTip").transform;
        tip.parent = nozzle;
        tip.position = new Vector3(0f, 1f, -11.7f);
        Set(machine, "nozzle", nozzle);
        Set(machine, "nozzleTip", tip);
        obj.SetActive(true);
        return machine;
    }
}
