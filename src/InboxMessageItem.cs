/*
 * An inbox message row whose selection flag drives a tick-box sprite and which shows null text as
 * empty.
 */
using UnityEngine;

public class InboxMessageItem : TournamentItem
{
	public GameObject btnAccept;
	public GameObject btnClose;
	
	[SerializeField] UISprite checkBtn;
	[HideInInspector] public InboxMessageVO message;
	
	public bool selected;

	public void SetSelect ( bool p_select )
	{
		selected = p_select;
		SelectPanel( selected, false );
		
		if( p_select ) checkBtn.spriteName = "tickBox_ticked";
		else checkBtn.spriteName = "tickBox_untick";
	}

	public override void SetText ( string messages )
	{
		// Null becomes an empty string before it reaches the label.
		if( messages == null ) messages = string.Empty;
		label.text = messages;
	}

}
