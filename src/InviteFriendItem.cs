/*
 * A friend-invite row whose selection flag is stored, passed to SelectPanel and shown as a ticked
 * or unticked box sprite.
 */
using UnityEngine;

public class InviteFriendItem : TournamentItem
{
	public GameObject btnInvite;
	
	[SerializeField] UISprite checkBtn;
	
	public bool selected;
	
	public void SetSelect( bool p_select )
	{
		selected = p_select;
		SelectPanel( selected, false );
		
		if( p_select ) checkBtn.spriteName = "tickBox_ticked";
		else checkBtn.spriteName = "tickBox_untick";
	}
	
}
