/*
 * Serializable settings for bending a transform chain between firstTransform and lastTransform:
 * inspector-tunable limits and speed, plus internal runtime state that only same-assembly code can
 * set.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment
{
    public Transform firstTransform;
    public Transform lastTransform;
    public float bendingMultiplier = 0.6f;
    public float maxAngleDifference = 30f;
    public float thresholdAngleDifference;
    public float maxBendingAngle = 80f;
    public float responsiveness = 5f;
    internal float angleH;
    internal float angleV;

    internal Vector3 dirUp;

    internal Vector3 referenceLookDir;

    internal Vector3 referenceUpDir;

    internal int chainLength;
    internal Quaternion[] origRotations;


}
