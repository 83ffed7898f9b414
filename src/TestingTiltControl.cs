/*
 * Shows debug readouts for tilt input on UI labels: the three acceleration axes, move speed and
 * spin. The overloads for each axis add more detail. The three-value forms put the device value on
 * the first line and the using and saved values as "a + b" on the second. The four-value forms
 * also append a target in brackets. Start sets the axis labels to a zero reading.
 */
using UnityEngine;

public class TestingTiltControl : MonoBehaviour
{
    [SerializeField]
    protected UILabel accelX;

    [SerializeField]
    protected UILabel accelY;

    [SerializeField]
    protected UILabel accelZ;

    [SerializeField]
    protected UILabel moveSpeed;

    [SerializeField]
    protected UILabel spinX;

    [SerializeField]
    protected UILabel spinY;

    private void Start()
    {
        SetAccelX(0);
        SetAccelY(0);
        SetAccelZ(0);
    }

    public void SetMoveSpeed(float p_speed)
    {
        moveSpeed.text = "Speed: " + p_speed;
    }

    public void SetAccelX(float p_device)
    {
        // The value is cast to int first, so fractions are truncated toward zero (3.7 becomes 3,
        // -2.9 becomes -2). The "#.0" format then suppresses a leading zero, so 0 prints as ".0"
        // and 5 prints as "5.0".
        accelX.text = "X: "  +
                       ((int)p_device).ToString("#.0");
    }
    
    public void SetAccelX(float p_device, float p_using, float p_saved)
    {
        accelX.text = "X: "  +
                      ((int)p_device).ToString() + "\n" +
                      ((int)p_using).ToString() + " + " +
                      ((int)p_saved).ToString();
    }

    public void SetAccelX(float p_device, float p_using, float p_saved, float p_targetX)
    {
        // Unlike the counts, the target keeps two decimals. For example, 0.5 prints as ".50".
        accelX.text = "X: "  +
                      ((int)p_device).ToString() + "\n" +
                      ((int)p_using).ToString() + " + " +
                      ((int)p_saved).ToString() +
                      " (" + p_targetX.ToString("#.00") + ")";
    }

    public void SetAccelY(float p_device)
    {
        accelY.text = "Y: "  +
                       ((int)p_device).ToString("#.0");
    }
    
    public void SetAccelY(float p_device, float p_using, float p_saved)
    {
        accelY.text = "Y: "  +
                      ((int)p_device).ToString() + "\n" +
                      ((int)p_using).ToString() + " + " +
                      ((int)p_saved).ToString();
    }

    public void SetAccelZ(float p_device)
    {
        accelZ.text = "Z: "  +
                       ((int)p_device).ToString("#.0");
    }
    
    public void SetAccelZ(float p_device, float p_using, float p_saved)
    {
        accelZ.text = "Z: "  +
                      ((int)p_device).ToString() + "\n" +
                      ((int)p_using).ToString() + " + " +
                      ((int)p_saved).ToString();
    }

    public void SetAccelZ(float p_device, float p_using, float p_saved, float p_targetZ)
    {
        accelZ.text = "Z: "  +
                      ((int)p_device).ToString() + "\n" +
                      ((int)p_using).ToString() + " + " +
                      ((int)p_saved).ToString() +
                      " (" + p_targetZ.ToString("#.00") + ")";
    }

    public void setSpin(float p_spinX, float p_spinY)
    {
        // Spin values are floats and are not truncated; "#.0" rounds to one decimal, so 1.26
        // prints as "1.3".
        spinX.text = "SpinX: " + p_spinX.ToString("#.0");
        spinY.text = "SpinY: " + p_spinY.ToString("#.0");
    }

    public void setSpin(float p_spinX, float p_spinY, float p_afterSpinX, float p_afterSpinY)
    {
        // Shows each spin before and after, as "before->after".
        spinX.text = "SpinX: " + p_spinX.ToString("#.0") + "->" + p_afterSpinX.ToString("#.0");
        spinY.text = "SpinY: " + p_spinY.ToString("#.0") + "->" + p_afterSpinY.ToString("#.0");
    }
}
