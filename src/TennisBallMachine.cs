using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
///  Simulate launching tennis ball as training.
/// </summary>
public class TennisBallMachine : MonoBehaviour
{
    [SerializeField]
    // A target that tennis ball will be hit to.
    public Transform target;
    [SerializeField]
    // Nozzle, used for changing launch angle.
    private Transform nozzle;
    [SerializeField]
    // An actual nozzle tip, had to be used to specify a tennis ball launch position.
    private Transform nozzleTip;
    [SerializeField]
    public TrainingBallLaunchType launchType; // Launch normal ball or serve ball?
    [SerializeField]
    public float launchHeight; // Y position of nozzle tip, will be set in Start function.
    [SerializeField]
    public float distanceFromTarget; // Distance between launch position and target position.
    [SerializeField]
    public bool autoLaunch = true; // If true, tennis ball will be launch in loop. If false, will be launching only once after Launch trigger is hit.
    [SerializeField]
    public float launchInterval = 2f; // An interval for each launch.
    [SerializeField]
    public float customLaunchAngle = 10f;
    [SerializeField]
    public float customLaunchOffset = 1f;

    [SerializeField]
    public Vector3 sourcePosition = Vector3.zero;

    [SerializeField]
    public Vector3 targetPosition = Vector3.zero;

    /// <summary>
    ///  Return a Vector3 of launch position. Will take Y position from nozzleTip and return.
    /// </summary>
    public Vector3 LaunchPosition
    {
        get
        {
            // Without a tip the machine's own position is used as is, ignoring launchHeight.
            if (nozzleTip == null)
                return transform.position;

            // Copy of the tip position; only its Y is replaced, so X and Z still follow the nozzle
            // while the height stays at the value captured in Start.
            Vector3 _result = nozzleTip.position;

            _result.y = launchHeight;
            return _result;
        }
    }

    /// <summary>
    /// Runs once, so later moves of the tip in Y are not picked up; launchHeight keeps the starting
    /// height unless set from outside.
    /// </summary>
    void Start()
    {
        // Init y position.
        if (nozzleTip != null)
            launchHeight = nozzleTip.position.y;
    }

    /// <summary>
    /// Nozzle is not null-checked here; a target with no nozzle assigned throws every frame.
    /// </summary>
    void Update()
    {
        // Update nozzle direction on each frame.
        if (target != null)
            nozzle.LookAt(target.position);
    }
}

[System.Serializable]
internal class ShotAngleSettingData
{
    public float height;
    /// <summary>
    /// Holds the serialized form of the angle table for one height; empty until filled.
    /// </summary>
    public string data = string.Empty;
}

public class ShotAngleSetting
{
    public float height;
    /// <summary>
    /// Three nested float-keyed lookups ending in an angle; float keys need exact matches, so
    /// values must be built the same way they are looked up.
    /// </summary>
    public Dictionary<float, Dictionary<float, Dictionary<float, float>>> shotAngles;
}
