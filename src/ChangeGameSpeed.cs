/*
 * Drives Unity's global Time.timeScale from a speed value that each increase or decrease call
 * changes by a fixed step, and shows the current value in a label.
 */
using UnityEngine;

public class ChangeGameSpeed : MonoBehaviour
{
    #region INSPECTOR SETTINGS
    [SerializeField]
    protected UILabel txtSpeed;
    [SerializeField]
    protected float gameSpeed = 1f;
    [SerializeField]
    protected float adjustSpeed = 0.5f;
    #endregion

    void Start ()
    {
        Time.timeScale = gameSpeed;
        txtSpeed.text = gameSpeed.ToString ();
    }

    public void IncreaseSpeed ()
    {
        gameSpeed += adjustSpeed;
        Time.timeScale = gameSpeed;
        txtSpeed.text = gameSpeed.ToString ();
    }

    public void DecreaseSpeed ()
    {
        gameSpeed -= adjustSpeed;
        // Keeps the speed at zero or above; at 0 scaled time stops.
        if (gameSpeed < 0f) {
            gameSpeed = 0f;
        }
        Time.timeScale = gameSpeed;
        txtSpeed.text = gameSpeed.ToString ();
    }

}
