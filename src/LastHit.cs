using UnityEngine;

public class LastHit : MonoBehaviour
{
    int power;
    int spin;
    int angle;
    float displayTimer;
    // Use this for initialization
    void Start ()
    {
        displayTimer = 0;
    }
	
    void OnGUI ()
    {
        // OnGUI may run several times a frame; the count down is taken on the repaint alone.
        if (displayTimer > 0) {
            if (Event.current.type == EventType.Repaint)
                displayTimer -= Time.deltaTime;
            GUI.Box (new Rect (Screen.width * .5f - 100, 0, 250, 50), "LAST HIT\nPower: " + power + " - Spin: " + spin + " - Angle: " + angle);
        }
    }
	
    public void setLastHit (int power, int spin, int angle)
    {
        this.power = power;
        this.angle = angle;
        this.spin = spin;
        // Shows the last hit for about two seconds of scaled time.
        displayTimer = 2;
    }
}
