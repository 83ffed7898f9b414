/*
 * Accumulates a match's counters through AddPlayTime, AddWinShot, AddReturnShot and AddGameEnd.
 * CalculateAllNewParams then turns those counters into small steps on long-lived weights:
 * toughness, offensive against defensive, and five tactic weights. It can optionally write the
 * strongest weights back into a PlayerPlayingStyle. ResetMatch clears only the counters, so the
 * weights carry over between matches, and Save, Load and Clone handle the weights alone.
 */
using UnityEngine;
using System.Globalization;

public class PlayerPlayingStyleRecording {
	//data stored as percentage and % of total 
	private const float POINT_DISTRIBUTE = 0.1f;//before game

	public float style_attacknet = 0;
	public float style_baseline = 0;
	public float style_counterattack = 0;
	public float style_junkball = 0;
	public float style_allcourt = 0;
	
	public float style_defend = 0;
	public float style_offend = 0;
	public float style_toughness = 0;
	
	private float _totalPlayTime = 0;
	private float _netPlayTime = 0;
	
	private int _junkShots = 0;
	private int _netShots = 0;
	private int _winNetShots = 0;
	
	private int _totalShots = 0;
	private int _farShots = 0;
	
	private int _winShots = 0;
	private int _loseShots = 0;
	private int _gameCounts = 0;
	private int _comebackWins = 0;
	private int _oppComebackWins = 0;

	/// <summary>
	/// Net toughness change from long exchanges, added in full to style_toughness at the next
	/// calculation.
	/// </summary>
	private float _toughnessExchange = 0;

	/// <summary>
	/// last game play time
	/// </summary>
	/// <param name="p_time">P_time.</param>
	public void AddPlayTime(float p_time, bool p_isNetPlay)
	{
		_totalPlayTime += p_time;
		if (p_isNetPlay)
		{
			_netPlayTime += p_time;
		}
	}
	/// <summary>
	/// add win loss shots record and each game end
	/// </summary>
	/// <param name="p_isWin">is player win</param>
	/// <param name="p_netPlay">was player play method near the net</param>
	/// <param name="p_exchangeHits">total hits, toughness will be increase faster against the opponent if a long exchange over 8 hits</param>
	public void AddWinShot(bool p_isWin, bool p_netPlay, int p_exchangeHits)
	{
		//stats
		if (p_isWin)
			_winShots++;
		else
			_loseShots++;
		
		if (p_netPlay)
		{
			_netShots++;
			if (p_isWin)
				_winNetShots++;
		}		
		
		//toughness stas
		if (p_exchangeHits >= 8)
		{
			// Only exchanges of 8 or more hits count; three long wins and one long loss give
			// +0.04.
			if (p_isWin)
				_toughnessExchange += 0.02f;
			else
				_toughnessExchange -= 0.02f;
		}
	}

	/// <summary>
	/// STATS : total play time against net shots and net shots won
	/// </summary>
	public void CalculateNewPlayTactic()
	{
		// Checks run in order, so a player with over 70% junk shots gets JunkBall whatever their
		// net play. With no play time recorded, 0/0 is NaN, the next comparison is false and the
		// else branch runs.
		if (_totalShots > 0 && (float)_junkShots/_totalShots > 0.7f)//70% is junkshots
		{
			IncreasePlayStaticPoint(PlayTactic.JunkBall);
		}else if (_netPlayTime/_totalPlayTime > 0.6f)
		{
			if (_netShots > 0 && (float)_winNetShots/_netShots > 0.6f)
			{
				IncreasePlayStaticPoint(PlayTactic.AttackNet);
			}
			else
			{
				IncreasePlayStaticPoint(PlayTactic.AllCourt);
			}
		}
		else
		{			
			// Away from the net, fewer than 5 net shots or under 30% won gives Baseline, 30% to
			// under 60% gives AllCourt, and higher gives CounterAttack. For example, 10 net shots
			// with 4 won gives 0.4 and AllCourt.
			if (_netShots < 5 || (float)_winNetShots/_netShots < 0.3f)
			{
				IncreasePlayStaticPoint(PlayTactic.Baseline);
			}
			else if( (float)_winNetShots/_netShots < 0.6f)
			{				
				IncreasePlayStaticPoint(PlayTactic.AllCourt);
			}
			else
			{
				IncreasePlayStaticPoint(PlayTactic.CounterAttack);
			}
		}
	}

	/// <summary>
	/// Takes one step from every other tactic weight above zero and gives the total to the chosen
	/// one, adding at least one step even if nothing was taken. Example: starting from AllCourt
	/// 0.4, picking Baseline leaves AllCourt 0.3 and Baseline 0.1; picking Baseline again gives 0.2
	/// each.
	/// </summary>
	private void IncreasePlayStaticPoint(PlayTactic p_tactic)
	{
		float pointsDistribute = 0;
		if (p_tactic != PlayTactic.AllCourt && style_allcourt > 0){
			style_allcourt -= POINT_DISTRIBUTE;
			pointsDistribute += POINT_DISTRIBUTE;
		}if (p_tactic != PlayTactic.AttackNet && style_attacknet > 0){
			style_attacknet -= POINT_DISTRIBUTE;
			pointsDistribute += POINT_DISTRIBUTE;
		}if (p_tactic != PlayTactic.Baseline && style_baseline > 0){
			style_baseline -= POINT_DISTRIBUTE;
			pointsDistribute += POINT_DISTRIBUTE;
		}if (p_tactic != PlayTactic.CounterAttack && style_counterattack > 0){
			style_counterattack -= POINT_DISTRIBUTE;
			pointsDistribute += POINT_DISTRIBUTE;
		}if (p_tactic != PlayTactic.JunkBall && style_junkball > 0){
			style_junkball -= POINT_DISTRIBUTE;
			pointsDistribute += POINT_DISTRIBUTE;
		}

		if (pointsDistribute < POINT_DISTRIBUTE)
			pointsDistribute = POINT_DISTRIBUTE;

		if (p_tactic == PlayTactic.AllCourt)
			style_allcourt += pointsDistribute;
		if (p_tactic == PlayTactic.AttackNet)
			style_attacknet += pointsDistribute;
		if (p_tactic == PlayTactic.Baseline)
			style_baseline += pointsDistribute;
		if (p_tactic == PlayTactic.CounterAttack)
			style_counterattack += pointsDistribute;
		if (p_tactic == PlayTactic.JunkBall)
			style_junkball += pointsDistribute;
		
	}


	public void AddReturnShot(bool p_isFarShot, bool p_isJunkShot)
	{
		_totalShots++;
		if (p_isFarShot)
			_farShots++;
		if (p_isJunkShot)
			_junkShots++;
	}

	//is offend and toughness
	public void CalculateNewPlayStyle()
	{
		// With no return shots recorded, the style weights stay as they are.
		if (_totalShots == 0)
			return;

		// Under half far shots moves one step toward defending, otherwise one step toward
		// offending; both weights are then clamped to 0..1.
		if ((float)_farShots/_totalShots < 0.5)
		{
			style_defend += POINT_DISTRIBUTE;
			style_offend -= POINT_DISTRIBUTE;
		}
		else
		{
			style_defend -= POINT_DISTRIBUTE;
			style_offend += POINT_DISTRIBUTE;
		}

		if (style_defend < 0)
			style_defend = 0;
		else if (style_defend > 1)
			style_defend = 1;
		if (style_offend < 0)
			style_offend = 0;
		else if (style_offend > 1)
			style_offend = 1;
	}

	public void AddGameEnd(bool p_isWin, bool p_isComeBackWin)
	{
		_gameCounts++;
		if (p_isComeBackWin)
		{
			if (p_isWin)
				_comebackWins++;
			else
				_oppComebackWins++;
		}
	}

	public void CalculateNewToughness()
	{
		
		// A shot margin over 7 moves toughness one step directly. Within that margin, the side
		// ahead moves it only if comeback wins make up at least half the games. Example: 10 won, 6
		// lost and 2 comeback wins in 4 games gives +0.1; the exchange total is then added and the
		// result clamped to 0..1.
		if (_winShots - _loseShots > 7)
		{
			style_toughness += POINT_DISTRIBUTE;
		}else if( _loseShots - _winShots > 7){
			style_toughness -= POINT_DISTRIBUTE;
		}else
		{
			if (_winShots > _loseShots)
			{
				if (_gameCounts > 0 && (float)_comebackWins / _gameCounts >= 0.5f)
				{
					style_toughness += POINT_DISTRIBUTE;
				}
			}
			else if(_winShots < _loseShots)
			{
				if (_gameCounts > 0 && (float)_oppComebackWins / _gameCounts >= 0.5f)
				{
					style_toughness -= POINT_DISTRIBUTE;
				}
			}

		}
		style_toughness += _toughnessExchange;

		if (style_toughness < 0)
			style_toughness = 0f;
		else if (style_toughness > 1)
			style_toughness = 1f;
	}

	public void CalculateAllNewParams()
	{
		CalculateAllNewParams( null );
	}

	/// <summary>
	/// Toughness, style and tactic are recalculated first. When a profile is given, a tie between
	/// defend and offend picks Defensive. The tactic is the largest weight, read in the order
	/// AllCourt, AttackNet, Baseline, CounterAttack, JunkBall, so ties go to the earlier one.
	/// </summary>
	public void CalculateAllNewParams( PlayerPlayingStyle p_playStyle )
	{
		CalculateNewToughness();
		CalculateNewPlayStyle();
		CalculateNewPlayTactic();

		if( p_playStyle == null )
			return;

		p_playStyle.toughness = this.style_toughness;
		if( style_defend >= style_offend )
			p_playStyle.style = PlayStyle.Defensive;
		else
			p_playStyle.style = PlayStyle.Offensive;

		float[] arr = new float[]{style_allcourt, style_attacknet, style_baseline, style_counterattack, style_junkball};
		int maxValPos = FindMaxValuePosition( arr );
		if( maxValPos == 0 )
			p_playStyle.tactic = PlayTactic.AllCourt;
		else if( maxValPos == 1 )
			p_playStyle.tactic = PlayTactic.AttackNet;
		else if( maxValPos == 2 )
			p_playStyle.tactic = PlayTactic.Baseline;
		else if( maxValPos == 3 )
			p_playStyle.tactic = PlayTactic.CounterAttack;
		else if( maxValPos == 4 )
			p_playStyle.tactic = PlayTactic.JunkBall;
	}

	/// <summary>
	/// Needed before the next match's counting, since the Add methods keep accumulating into these
	/// counters across matches.
	/// </summary>
	public void ResetMatch()
	{
		_totalPlayTime = 0;
		_netPlayTime = 0;		
		_totalShots = 0;
		_farShots = 0;
		_junkShots = 0;
		_netShots = 0;
		_winNetShots = 0;
		_winShots = 0;
		_loseShots = 0;
		_gameCounts = 0;
		_comebackWins = 0;
		_oppComebackWins = 0;
		_toughnessExchange = 0;
	}
	
	/// <summary>
	/// A null profile leaves everything unchanged. Otherwise all weights are zeroed, toughness is
	/// copied, and the profile's style and tactic each start at 0.4.
	/// </summary>
	public void LoadFromPlayStyle( PlayerPlayingStyle p_playstyle )
	{
		if( p_playstyle == null)
			return;

		style_defend = 0;
		style_offend = 0;
		style_attacknet = 0;
		style_baseline = 0;
		style_counterattack = 0;
		style_junkball = 0;
		style_allcourt = 0;

		style_toughness = p_playstyle.toughness;

		if (p_playstyle.style == PlayStyle.Offensive)
			style_offend = POINT_DISTRIBUTE*4;
		else
			style_defend = POINT_DISTRIBUTE*4;

		if ( p_playstyle.tactic == PlayTactic.AllCourt)
			style_allcourt = POINT_DISTRIBUTE*4;
		else if (p_playstyle.tactic == PlayTactic.AttackNet)
			style_attacknet = POINT_DISTRIBUTE*4;
		else if ( p_playstyle.tactic == PlayTactic.Baseline)
			style_baseline = POINT_DISTRIBUTE*4;
		else if ( p_playstyle.tactic == PlayTactic.CounterAttack)
			style_counterattack = POINT_DISTRIBUTE*4;
		else if ( p_playstyle.tactic == PlayTactic.JunkBall)
			style_junkball = POINT_DISTRIBUTE*4;
	}

	/// <summary>
	/// Writes the eight weights in a fixed order with invariant culture. Load reads them back by
	/// the same positions, so both lists must change together.
	/// </summary>
	public string Save(){
		string str = string.Empty;
		str += style_toughness.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_offend.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_defend.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_allcourt.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_attacknet.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_baseline.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_counterattack.ToString(CultureInfo.InvariantCulture) + ",";
		str += style_junkball.ToString(CultureInfo.InvariantCulture);
		return str;
	}

	public void Load( string p_data ){
		string[] arr = p_data.Split(',');
		style_toughness = float.Parse (arr[0], CultureInfo.InvariantCulture);
		style_offend = float.Parse (arr[1], CultureInfo.InvariantCulture);
		style_defend = float.Parse (arr[2], CultureInfo.InvariantCulture);
		style_allcourt = float.Parse (arr[3], CultureInfo.InvariantCulture);
		style_attacknet = float.Parse (arr[4], CultureInfo.InvariantCulture);
		style_baseline = float.Parse (arr[5], CultureInfo.InvariantCulture);
		style_counterattack = float.Parse (arr[6], CultureInfo.InvariantCulture);
		style_junkball = float.Parse (arr[7], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The copy carries the weights only; its match counters start at zero.
	/// </summary>
	public PlayerPlayingStyleRecording Clone(){
		PlayerPlayingStyleRecording p = new PlayerPlayingStyleRecording ();
		p.style_toughness = style_toughness;
		p.style_offend = style_offend;
		p.style_defend = style_defend;
		p.style_allcourt = style_allcourt;
		p.style_attacknet = style_attacknet;
		p.style_baseline = style_baseline;
		p.style_counterattack = style_counterattack;
		p.style_junkball = style_junkball;
		return p;
	}

	/// <summary>
	/// Returns the first position holding the largest value, since later equal values don't pass
	/// the strict comparison; an empty array gives 0.
	/// </summary>
	private int FindMaxValuePosition( float[] p_array ){
		int retVal = 0;
		float maxVal = -999f;
		for( int i = 0; i < p_array.Length; i++ )
		{
			if( p_array[i] > maxVal )
			{
				retVal = i;
				maxVal = p_array[i];
			}
		}

		return retVal;
	}
	private void Log( string p_data )
	{
	}
}
