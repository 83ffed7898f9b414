/*
 * A leaderboard row built on the tournament row. It adds taunt, gift and beg buttons and a
 * formatted score, and it shows trophies only for the top three ranks.
 */
using UnityEngine;

public class LeaderboardItem: TournamentItem
{
	public GameObject btnTaunt;
	public GameObject btnGift;
	public GameObject btnBeg;

	[SerializeField] private UISprite tauntTick;
	[SerializeField] private UISprite giftTick;
	[SerializeField] private UISprite begTick;
	[SerializeField] protected UILabel score;


	public void Taunted()
	{
		// Showing the tick and disabling the button's collider marks the action as done and blocks
		// repeat clicks. Gifted and Begged follow the same pattern.
		tauntTick.enabled = true;
		btnTaunt.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void Gifted()
	{
		giftTick.enabled = true;
		btnGift.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void Begged()
	{
		begTick.enabled = true;
		btnBeg.GetComponent<BoxCollider>().enabled = false;
	}

	public void SetScore( int p_score )
	{
		// "#,0" groups thousands, e.g. 12345 shows as "12,345", and zero shows as "0".
		score.text = p_score.ToString("#,0");
	}
	
	public  void RemoveSocialButtons()
	{
		// Deactivating the tick's grandparent hides everything under it.
		tauntTick.transform.parent.parent.gameObject.SetActive(false);
	}

	public override void SetRank( int p_rank )
	{
		if(p_rank < 4)
		{
			rank.spriteName = "LeaderboardTrophy"+p_rank;		
		}
		else
		{
			// Ranks from 4 upward hide the rank sprite instead of showing the base class's number
			// sprites.
			rank.enabled = false;		}
	}
}
