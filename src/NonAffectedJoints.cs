/*
 * Serializable inspector pair linking one joint transform to an effect value.
 */
using UnityEngine;

[System.Serializable]
public class NonAffectedJoints
{
    public Transform joint;
    public float effect;


}
