/*
 * Counts frames over windows of about one second of level time and draws the last window's count
 * in a box. Outside debug builds the object deactivates itself at Start.
 */
using UnityEngine;

public class DisplayFPS : MonoBehaviour
{
    float timeA;
    public int fps;
    public int lastFPS;

    void Start ()
    {
        if (!Debug.isDebugBuild) {
            gameObject.SetActive (false);
        }
        timeA = Time.timeSinceLevelLoad;
    }



    void Update ()
    {
        if (Time.timeSinceLevelLoad - timeA <= 1) {
            fps++;
        } else {
            lastFPS = fps + 1;//<-- add one for the few frames not counted
            timeA = Time.timeSinceLevelLoad;
            fps = 0;
        }
    }

    void OnGUI ()
    {
        GUI.Box (new Rect (0F, 0F, 100F, 30F), "" + lastFPS + " FPS");
    }
}
