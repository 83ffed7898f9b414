/*
 * Shows a swatch of three colours with a border that can be highlighted and a marker that is
 * either a tick or a question mark.
 */
using UnityEngine;

public class ColourButton : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: Select un-highlights the previous holder before replacing it, so
    /// Select leaves at most one border highlighted.
    /// </summary>
    public static ColourButton lastPressed;

    [SerializeField]
    private UISprite border;
    [SerializeField]
    private UISprite col1;
    [SerializeField]
    private UISprite col2;
    [SerializeField]
    private UISprite col3;
    [SerializeField]
    private UISprite tick;

    public void SetColours(Color colour1, Color colour2, Color colour3)
    {
        col1.color = colour1;
        col2.color = colour2;
        col3.color = colour3;
    }

    public void Select()
    {
        if (lastPressed != null)
        {
            lastPressed.Deselect();
        }
        border.color = TennisColors.yellowOrange;
        lastPressed = this;
    }

    public void Deselect()
    {
        border.color = TennisColors.white;
    }

    public void SetTick(bool on, bool questionMark)
    {
        tick.enabled = on;
        tick.spriteName = questionMark ? "QuestionMark" : "Tick";
    }
}
