/*
 * Maps each match announcement to a table of umpire cue names in SoundConfig, then plays the entry
 * for currentUmpire through AudioController. GetSounds does the mapping. Announce returns null
 * without playing when there is no table; otherwise it returns what AudioController.Play returns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The match's voice: the umpire of the current court, whose voice the calls use.
/// </summary>
public static class Announcer
{
	/// <summary>
	/// Read on every Announce call, so a change applies from the next call on.
	/// </summary>
	public static UmpireType currentUmpire = UmpireType.Default;

	/// <summary>
	/// Plays the call in the current umpire's voice; a call without a cue plays nothing.
	/// </summary>
	public static AudioObject Announce(Announcements p_announcement)
	{
		Dictionary<UmpireType, string> l_sounds = GetSounds(p_announcement);
		if (l_sounds == null)
			return null;
		return AudioController.Play(SoundConfig.GetSoundByUmpire(l_sounds, currentUmpire));
	}

	private static Dictionary<UmpireType, string> GetSounds(Announcements p_announcement)
	{
		switch (p_announcement)
		{
			// PlayerPoint and OpponentPoint share one point cue, so who scored is not voiced.
			case Announcements.PlayerPoint:
			case Announcements.OpponentPoint: return SoundConfig.UMPIRE_POINT;
			case Announcements.Deuce: return SoundConfig.UMPIRE_DEDUCE;
			case Announcements.Game: return SoundConfig.UMPIRE_GAME;
			case Announcements.Match: return SoundConfig.UMPIRE_MATCH;
			case Announcements.Set: return SoundConfig.UMPIRE_SET;
			case Announcements.Out: return SoundConfig.UMPIRE_OUT;
			case Announcements.Let: return SoundConfig.UMPIRE_LET;
			case Announcements.Fault: return SoundConfig.UMPIRE_FAULT;
			case Announcements.DoubleFault: return SoundConfig.UMPIRE_DOUBLE_FAULT;
			// Each tutorial game call reuses the cue of the match game with the same number. There
			// is no tutorial case for games four to six.
			case Announcements.TutorialGame1:
			case Announcements.Game1: return SoundConfig.UMPIRE_GAME_1;
			case Announcements.TutorialGame2:
			case Announcements.Game2: return SoundConfig.UMPIRE_GAME_2;
			case Announcements.TutorialGame3:
			case Announcements.Game3: return SoundConfig.UMPIRE_GAME_3;
			case Announcements.Game4: return SoundConfig.UMPIRE_GAME_4;
			case Announcements.Game5: return SoundConfig.UMPIRE_GAME_5;
			case Announcements.Game6: return SoundConfig.UMPIRE_GAME_6;
			case Announcements.TieBreaker: return SoundConfig.UMPIRE_GAME_TIE_BREAK;
			case Announcements.PlayerWin: return SoundConfig.UMPIRE_PLAYER_WIN;
			case Announcements.OpponentWin: return SoundConfig.UMPIRE_OPPONENT_WIN;
		}
		// Any announcement without a case lands here, so Announce plays nothing for it.
		return null;
	}
}
