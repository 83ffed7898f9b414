/*
 * Scrolls a scroll view once on start, then by a small step, up for the "Up" message and down for
 * anything else.
 */
using UnityEngine;

public class ShiftPanel : MonoBehaviour
{
	private UIScrollView panel;
    
	void Start()
	{
		if(panel == null)
		{
			panel = GetComponent<UIScrollView>();
		}
		panel.Scroll( 1 );
	}
	
	public void MovePanel( Object sender)
	{
        if ((sender as UIButtonMessage).passedValue == "Up")
        {
            panel.Scroll(0.1f);
        }
   		else
		{
			panel.Scroll( -0.1f );		
		}
	}
}
