/*
 * Keeps the game's session state in static fields shared across the program: lives, money,
 * purchases, settings, tournament progress, match details, and player and opponent profiles.
 * MatchInfo, declared alongside, gathers one match's type, court and score statistics.
 * UserData.Reset returns part of this state to new-game values and then calls
 * DataManager.SaveTutorial.
 */
using UnityEngine;
using System;
using com.braravan.gamecontroller;

public static class UserData
{
	public static ControllerPlayerIndex controls1Index;
	public static ControllerPlayerIndex controls2Index;

	public static int LIVES = 3;
	public static int MONEY = 999888777; // Starting money

	/// <summary>
	/// Set once when the class is first initialised: 1800 seconds, that is 30 minutes, after app
	/// start as measured by Time.realtimeSinceStartup.
	/// </summary>
	public static float timeOfNextLife = Time.realtimeSinceStartup + 1800f; // minutes times 60 to convert to seconds
	
	public static DateTime lastSavingTime = DateTime.MinValue;

	public static int energyPower = 1;
	public static bool isFinishedTutorial = false;

    public static bool isJustFinishedTutorial = false;

	public static bool livesCapPurchased = true;
	public static bool firstTicketPurchased = true;
	public static bool secondTicketPurchased = true;
	public static bool thirdTicketPurchased = true;
	public static bool isProFeaturePurchased = true;
	public static bool musicOn =  true;
	public static bool soundOn =  true;
	public static int gamesPlayedThisSession = 0;

	public static TournamentProgression tournamentProgression = new TournamentProgression();

	public static bool isRememberMatchMode = false;
	public static MatchMode matchMode = MatchMode.QuickMatch;
	
	//Controls
	public static ControlScheme controls = ControlScheme.Joystick;
	public static ControlScheme controls2 = ControlScheme.Joystick;
	
	//Match Info
	public static MatchInfo matchInfo = new MatchInfo();
	
	//Opponent
	public static string opponentName = "Anita Beks";
	
	//Player Profile
	public static PlayerProfile playerProfile = new PlayerProfile(true, String.Empty);
	
	//Opponent Profile
	public static PlayerProfile opponentProfile = new PlayerProfile(false, String.Empty);
	
	//Opponent Profile
	public static PlayerProfile opponentProfile0 = new PlayerProfile(false, String.Empty);
	
	//Match Results
	public static MatchResults lastMatchResults = MatchResults.NotPlayed;
	
	public static void Reset()
	{
		// Restores LIVES to 3 and MONEY to 50 and replaces progress, match info and the two main
		// profiles with new instances. Purchase flags, audio settings, controls, opponentProfile0
		// and timeOfNextLife keep their values.
		LIVES = 3;
		MONEY = 50;
		
		tournamentProgression = new TournamentProgression();
		matchInfo = new MatchInfo();
		opponentName = "Anita Beks";
		playerProfile = new PlayerProfile(true, String.Empty);
		opponentProfile = new PlayerProfile(false, String.Empty);
		lastMatchResults = MatchResults.NotPlayed;
		
		isFinishedTutorial = false;
		
		isRememberMatchMode = false;
		matchMode = MatchMode.QuickMatch;
		
		// Called last, after isFinishedTutorial has been cleared.
		DataManager.SaveTutorial();
	}
	
}

#region MatchInfo

public class MatchInfo
{
	public MatchType matchType = MatchType.FriendVS;

	public StadiumType stadiumType = StadiumType.Default;
	public CourtType courtType;

	public bool firstTutorial;
	public bool forfeit;

    public bool isIndoorCourt;

	public int playerScore;
	public int opponentScore;
	public int winningShots;
	public int faults;
	public int doubleFaults;
	public int specials;
	public int xpGained;
	public int moneyGained;
	
	//Constructor, runs when class is instantiated
	public MatchInfo()
	{
		// Clear overrides the FriendVS initializer, so a new MatchInfo has MatchType.None. Clear
		// leaves the stadium, court type, firstTutorial and isIndoorCourt unchanged.
		Clear();
	}
	
	public void Clear()
	{
		matchType = MatchType.None;
		
		forfeit = false;
		playerScore = 0;
		opponentScore = 0;
		winningShots = 0;
		faults = 0;
		doubleFaults = 0;
		specials = 0;
		xpGained = 0;
		moneyGained = 0;
	}
	
	public bool DidPlayerWin()
	{
		// A forfeit counts as a loss whatever the score, and an equal score is not a win.
		return !forfeit && playerScore > opponentScore;
	}

    public bool UpdateCourtType()
    {
        // Grass and Artificial courts count as indoor and every other court type as outdoor; the
        // result is both stored and returned.
        isIndoorCourt = (courtType == CourtType.Grass || courtType == CourtType.Artificial);

        return isIndoorCourt;
    }
}
#endregion MatchInfo
