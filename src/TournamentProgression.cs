/*
 * Holds a player's tournament progress and the fixed table of tournaments it refers to. A
 * Tournaments enum value, cast to int, indexes the static tournaments array, and Tournaments.MAX
 * sets the size of bestRank. Both lookups by tournament check that index first and return -1 or
 * Gender.None when it is out of range. Progress round-trips through one colon-separated string:
 * SaveTournamentProgression writes six fields and LoadTournamentProgression parses them back in
 * the same order. The constructor calls Reset, so a new instance starts with no current
 * tournament.
 */
using UnityEngine;

public class TournamentProgression
{
	public const int BEST_RANK_TO_UNLOCK_NEXT_TOURNAMENT = 3;
	public const int DEFAULT_RANK = 101;
	
/// <summary>
/// Each entry passes, in order: the long name, a short name split over two lines by \n, the
/// character it unlocks, ten coin rewards, ten XP rewards, the stadium and court types, a stadium
/// image name, ten opponent IDs and whether the court is forced indoors. Entry order must follow
/// the Tournaments enum, because its int value indexes this array.
/// </summary>
public static TournamentInfo[] tournaments = new TournamentInfo[]{	
new TournamentInfo(
"TRAILER PARK SLAM",																			//tournamentName
"Trailer Park\nSlam",																			//tournamentShortName
Gender.NickHector,																				//unlockCharacter
new int[]{0, 0, 0, 0, 100, 100, 100, 100, 100, 1000},											//tournamentRewards
new int[]{0, 0, 0, 0, 50, 50, 50, 50, 50, 500},													//tournamentRewardsXP
StadiumType.SanjayAndCraig,																		//stadiumType
CourtType.Clay,																					//courtType
"StadiumImageSanjayAndCraig",																	//stadiumImage
new string[]{"!0", "!1", "!2", "!3", "Megan 1", "Mr. Krabs 1", "Raph 1", "Patrick 1", "Donnie 1", "Hector 1"},			//opponents
false),																						//forceIndoorCourt
			
new TournamentInfo(
"TURTLES CUP",																					//tournamentName
"Ninja Turtles\nChallenge",																		//tournamentShortName
Gender.NickLeonardo,																			//unlockCharacter
new int[]{0, 0, 0, 100, 100, 100, 100, 100, 100, 1500},											//tournamentRewards
new int[]{0, 0, 0, 50, 50, 50, 50, 50, 50, 500},												//tournamentRewardsXP
StadiumType.TMNT,																				//stadiumType
CourtType.Hard2,																				//courtType
"StadiumImageTMNT",																				//stadiumImage
new string[]{"!0", "!1", "!2", "Mikey 2", "Hector 2", "Raph 2", "Sanjay and Craig 2", "Donnie 2", "Sandy 2", "Leo 2"},			//opponents
false),																						//forceIndoorCourt
			
new TournamentInfo(
"BIKINI BOTTOM CUP",																			//tournamentName
"Bikini Bottom\nCup",																			//tournamentShortName
Gender.NickKrabs,																				//unlockCharacter
new int[]{0, 0, 0, 100, 100, 100, 100, 100, 100, 2000},											//tournamentRewards
new int[]{0, 0, 0, 50, 50, 50, 50, 50, 50, 500},												//tournamentRewardsXP
StadiumType.BikiniBottom,																		//stadiumType
CourtType.Grass,																				//courtType
"StadiumImageBikiniBottom",																		//stadiumImage
new string[]{"!0", "!1", "!2", "Mr. Krabs 3", "Sanjay and Craig 3", "Patrick 3", "Hector 3", "Raph 3", "Spongebob 3", "Sandy 3"},			//opponents
false),																						//forceIndoorCourt

new TournamentInfo(
"DOWN UNDER SLAM",																				//tournamentName
"Down Under Slam Cup\nTournament",																//tournamentShortName
Gender.NickDonatello,																			//unlockCharacter
new int[]{0, 0, 100, 100, 100, 100, 100, 100, 100, 3000},										//tournamentRewards
new int[]{0, 0, 50, 50, 50, 50, 50, 50, 50, 500},												//tournamentRewardsXP
StadiumType.Default,																			//stadiumType
CourtType.Hard,																					//courtType
"StadiumImageDefault_Hard",																		//stadiumImage
new string[]{"!0", "!1", "Alize Comet 4", "Leo 4", "Rich Lobbs 4", "Patrick 4", "Maddy Kewl 4", "Megan 4", "Mr. Krabs 4", "Donnie 4"},			//opponents
true),																							//forceIndoorCourt
new TournamentInfo(
"BRAZIL INVITATIONAL",																			//tournamentName
"Brazil Invitational\nTournament",																//tournamentShortName
Gender.NickRaphael,																				//unlockCharacter
new int[]{0, 0, 100, 100, 100, 100, 100, 100, 100, 2000},										//tournamentRewards
new int[]{0, 0, 50, 50, 50, 50, 50, 50, 50, 500},												//tournamentRewardsXP
StadiumType.Default,																			//stadiumType
CourtType.Grass,																				//courtType
"StadiumImageDefault_Grass",																	//stadiumImage
new string[]{"!0", "!1", "Spongebob 5", "Pedro Primo 5", "Donnie 5", "Hector 5", "Maria Fabulous 5", "Sandy 5", "Gail Trickster 5", "Megan 5"},			//opponents
false),																						//forceIndoorCourt
			
new TournamentInfo(
"FRENCH SLAM",																					//tournamentName
"French Slam\nTournament",																		//tournamentShortName
Gender.NickPatrick,																				//unlockCharacter
new int[]{0, 0, 100, 100, 100, 100, 100, 100, 100, 3000},										//tournamentRewards
new int[]{0, 0, 50, 50, 50, 50, 50, 50, 50, 500},												//tournamentRewardsXP
StadiumType.Default,																			//stadiumType
CourtType.Clay,																					//courtType
"StadiumImageDefault_Clay",																		//stadiumImage
new string[]{"!0", "!1", "Monica Star 6", "Leo 6", "Spongebob 6", "Bart Simpkins 6", "Megan 6", "Lucy Supernova 6", "Hector 6", "Patrick 6"},			//opponents
false),																						//forceIndoorCourt
new TournamentInfo(
"TOKYO CHALLENGE",																				//tournamentName
"Tokyo Challenge\nTournament",																	//tournamentShortName
Gender.NickSandy,																				//unlockCharacter
new int[]{100, 100, 100, 100, 100, 100, 100, 100, 100, 2000},									//tournamentRewards
new int[]{50, 50, 50, 50, 50, 50, 50, 50, 50, 500},												//tournamentRewardsXP
StadiumType.Default,																			//stadiumType
CourtType.Hard,																					//courtType
"StadiumImageDefault_Hard",																		//stadiumImage
new string[]{"Jacky Chan 7", "Johnny Goods 7", "Sandy 7", "Mikey 7", "Naada Li 7", "Spongebob 7", "Hector 7", "Cutsie Nakmuri 7", "Megan 7", "Sanjay and Craig 7"},			//opponents
true),																							//forceIndoorCourt
new TournamentInfo(
"BRITISH SLAM",																					//tournamentName
"British Cup\nTournament",																		//tournamentShortName
Gender.NickMichaelangelo,																		//unlockCharacter
new int[]{100, 100, 100, 100, 100, 100, 100, 100, 100, 4000},									//tournamentRewards
new int[]{50, 50, 50, 50, 50, 50, 50, 50, 50, 1000},												//tournamentRewardsXP
StadiumType.Default,																			//stadiumType
CourtType.Grass,																				//courtType
"StadiumImageDefault_Grass",																	//stadiumImage
new string[]{"Raph 8", "Janie Topspin 8", "Mr. Krabs 8", "Sandy 8", "Micky Aces 8", "Sanjay and Craig 8", "Francesca Meow 8", "Patrick 8", "Andy Rockit 8", "Mikey 8"},			//opponents
false),																						//forceIndoorCourt
new TournamentInfo(
"US GRAND SLAM",																					//tournamentName
"US Open\nTournament",																	//tournamentShortName
Gender.NickSpongebob,																			//unlockCharacter
new int[]{100, 100, 100, 100, 100, 100, 100, 100, 100, 6000},									//tournamentRewards
new int[]{50, 50, 50, 50, 50, 50, 50, 50, 50, 1000},											//tournamentRewardsXP
StadiumType.Default,																			//stadiumType
CourtType.Hard2,																				//courtType
"StadiumImageDefault_Hard",																		//stadiumImage
new string[]{"Alexi Cool 9", "Hector 9", "Megan 9", "Anna Peachy 9", "Leo 9", "Dave Awesome 9", "Sandy 9", "Samantha Heart 9", "Patrick 9", "Spongebob 9"},			//opponents
true)};																						//forceIndoorCourt
			
	/// <summary>
	/// Reset sets currentTournament back to None but leaves currentTournamentState as it was.
	/// </summary>
	public Tournaments currentTournament = Tournaments.None;
	public int currentTournamentState = -1;

	/// <summary>
	/// bestRank has one slot per tournament, sized by Tournaments.MAX; opponentIDs has ten slots,
	/// matching the ten '~'-separated IDs in the save string.
	/// </summary>
	public int[] bestRank;
	public string[] opponentIDs;
	public int highestRank;
	public Tournaments highestTournament = Tournaments.None;

	public TournamentProgression()
	{
		Reset();
	}

	public int GetCurrentTournamentInitPlayerIndex()
    {
        return GetTournamentInitPlayerIndex(currentTournament);
    }

    public int GetTournamentInitPlayerIndex(Tournaments p_tournament)
    {
        if (((int)p_tournament < 0) || ((int)p_tournament >= tournaments.Length))
        {
            return -1;
        }

		string[] opponents = tournaments[(int)p_tournament].opponents;
		int count = 0;
		
		for(int i = 0; i < opponents.Length; i++)
		{
			// Counts opponent entries whose first character is '!'. Example: the first tournament
			// lists four such entries, so the method returns 3; the fourth lists two and returns
			// 1. A tournament with none returns -1.
			if(opponents[i].IndexOf("!") == 0)
			{
				count++;
			}
		}
		
		return count - 1;
    }

    public void CheckCurrentTournamentStateIndex()
    {
        int initIndex = GetCurrentTournamentInitPlayerIndex();

        // Raises the state to that index when it is lower and never lowers it. For an out-of-range
        // tournament the index is -1, so any state of -1 or more is kept.
        if (currentTournamentState < initIndex)
        {
            currentTournamentState = initIndex;
        }
    }

	public Gender GetCurrentTournamentUnlockCharacter()
	{
        if (((int)currentTournament < 0) || ((int)currentTournament >= tournaments.Length))
        {
            return Gender.None;
        }

        return tournaments[(int)currentTournament].unlockCharacter;
	}

	public void Reset()
	{
		// Both arrays are reallocated, discarding loaded IDs and ranks. Every best rank starts at
		// 11 and highestRank at DEFAULT_RANK (101).
		opponentIDs = new string[10];
		bestRank = new int[(int)Tournaments.MAX];
		
		for(int i=0; i < (int)Tournaments.MAX; i++)
		{
			bestRank[i] = 11;
		}
		
		highestRank = DEFAULT_RANK;
		currentTournament = Tournaments.None;
		highestTournament = Tournaments.None;
	}

	public string SaveTournamentProgression()
	{
		// Format is current:state:highestRank:highestTournament:ids:ranks, with enums written as
		// ints and the IDs and ranks each joined by '~'. A null ID leaves an empty slot, so a
		// fresh save has nine '~' and nothing else in the ID field.
		string tournamentProgressionString = (int)currentTournament + ":";
		tournamentProgressionString += currentTournamentState + ":";
		tournamentProgressionString += highestRank + ":";
		tournamentProgressionString += (int)highestTournament + ":";
		
		for(int i=0; i < 10; i++)
		{
			if(opponentIDs[i] != null)
			{
				tournamentProgressionString += opponentIDs[i];
			}
			
			if(i < 9)
			{
				tournamentProgressionString += "~";
			}
		}
		
		tournamentProgressionString += ":";
		
		// One rank is written for every bestRank entry, so this field's count follows
		// Tournaments.MAX.
		for(int i = 0; i < bestRank.Length; i++)
		{
			tournamentProgressionString += bestRank[i];
			if(i < bestRank.Length - 1)
			{
				tournamentProgressionString += "~";
			}
		}
		
		return tournamentProgressionString;
	}
	
	public void LoadTournamentProgression(string s)
	{
		// Expects the six fields written by SaveTournamentProgression. int.Parse throws
		// FormatException on a non-numeric field, and fewer than six fields throws
		// IndexOutOfRangeException.
		string[] splitString = s.Split(':');
		currentTournament = (Tournaments)int.Parse(splitString[0]);
		currentTournamentState = int.Parse(splitString[1]);
		highestRank = int.Parse(splitString[2]);
		highestTournament = (Tournaments)int.Parse(splitString[3]);
		
		string[] splitStringID;
		
		splitStringID = splitString[4].Split('~');
		
		for(int i=0; i < splitStringID.Length; i++)
		{
			// Empty ID segments are skipped rather than cleared, so those slots keep what they
			// held before the load. The split must yield at most ten segments to fit opponentIDs.
			if(splitStringID[i] != string.Empty)
			{
				opponentIDs[i] = splitStringID[i];
			}	
		}
		
		string[] splitStringBestRank;
		
		splitStringBestRank = splitString[5].Split('~');
		
		for(int i=0; i < splitStringBestRank.Length; i++)
		{
			// Ranks are assigned by position; a string with fewer ranks than Tournaments.MAX
			// leaves the remaining entries unchanged.
			bestRank[i] = int.Parse(splitStringBestRank[i]);
		}
	}
}
