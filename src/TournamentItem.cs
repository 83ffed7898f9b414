/*
 * Shared display logic for a ranked row: background colour by selection state, a shortened name, a
 * rank sprite, face, country flag and a description or wins-to-losses line. Subclasses override
 * SetText and SetRank. Face, country and desc are null-checked before use.
 */
using UnityEngine;
using System;

public class TournamentItem : MonoBehaviour
{
	public string id;
	
	public bool isActive = true;
	
	// color + styling
	[SerializeField] protected Color selectedColour;
	[SerializeField] protected Color unselectedColour;
	[SerializeField] protected Color nextColour;
	
	// controls
	[SerializeField] protected UISprite  back;
	[SerializeField] protected UITexture face;
	[SerializeField] protected UILabel   label; 
	[SerializeField] protected UISprite  rank;
	[SerializeField] protected UISprite  country;
	[SerializeField] protected UILabel	 desc;
	
	void Awake ()
	{
	}
	
	public void SelectPanel( bool selected, bool next )
	{
		// Selected takes priority over next when both are true.
		if(selected)
		{
			back.color = selectedColour;
		}
		else if(next)
		{
			back.color = nextColour;
		}
		else
		{
			back.color = unselectedColour;
		}
	}
	
	public virtual void SetText( string labelText )
	{
		if(labelText == null) {
			labelText = string.Empty;
		}
		
		if(labelText.Length > 20)
		{
			// Keeps 17 characters and adds three dots, so the result is exactly 20.
			labelText = labelText.Substring(0, 17) + "...";
		}

		label.text = labelText;
	}
	
	public virtual void SetRank( int p_rank )
	{
		if(p_rank < 4)
		{
			rank.spriteName = "LeaderboardTrophy"+p_rank;		
		}
		else
		{
			rank.spriteName = "TournamentNumbers"+p_rank;
			// Two-digit ranks get a wider sprite. Rank 12 is 131 by 135, and rank 7 is 103 by 135.
			if(p_rank >= 10)
			{
				rank.width = 131;			
				rank.height = 135;	
			}
			else
			{
				rank.width = 103;			
				rank.height = 135;		
			}
		}
	}
	
	public void SetFaceImage( Texture2D img )
	{
		if(face != null) face.mainTexture = img;		
	}

	public void SetCountry( Country c )
	{	
		// Enum.GetName returns null for an undefined value, which hides the flag.
		SetCountry(Enum.GetName(typeof(Country),c));
	}

	public void SetCountry( string c )
	{
		if(country == null)
			return;		
		if(c == null)
		{
			country.alpha = 0f;
		}
		else
		{
			country.alpha = 1f;
			country.spriteName = c;
		}
	}
	
	public void SetDescription (string p_text)
	{
		if(desc != null)
		{
			desc.text = p_text;
		}
	}
	
	public void SetWinsLose (int p_wins, int p_loses)
	{
		if(desc == null) return;
		
		// A negative count blanks the text, which IsBlankWinsLoses then reports as blank.
		if( p_wins < 0 || p_loses < 0)
		{
			desc.text = string.Empty;
		}
		else
		{
			desc.text = "" + p_wins + " : " + p_loses;
		}
	}
	
	public bool IsBlankWinsLoses()
	{
		if(desc == null) return true;
		
		return (desc.text == string.Empty);
	}
}
