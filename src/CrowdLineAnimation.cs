/*
 * Passes Init and each time step on to every group in order, so one call drives the whole line.
 */
using UnityEngine;

[System.Serializable]
public class CrowdLineAnimation : MonoBehaviour
{
    [SerializeField]
    public CrowdCharacterGroupAnimation[] groups;

    public void Init()
    {
        enabled = false;

        foreach (CrowdCharacterGroupAnimation group in groups)
        {
            group.Init();
        }
    }

    public void OnLateUpdate(float p_time)
    {
        foreach (CrowdCharacterGroupAnimation group in groups)
        {
            group.OnLateUpdate(p_time);
        }
    }
}
