using UnityEngine;

/// <summary>
/// The current tournament's ladder: its name, its ten places with the player's own, the next
/// opponent and the prize for beating it. Play starts the match against the next opponent; back
/// goes to the world map.
/// </summary>
public class TournamentScreen : ScreenBase
{
	[SerializeField] private UILabel tournamentName;
	[SerializeField] private UILabel nextOpponent;
	[SerializeField] private UILabel prize;
	[SerializeField] private UIGrid ladderGrid;
	[SerializeField] private GameObject tournamentItemPrefab;
	[SerializeField] private BaseUIKeyController ui_playButton;

	/// <summary>
	/// Place i of the ladder holds rank 10 - i, the champion's is place 9. The player stands on the
	/// place of the tournament state and the next opponent holds the place above; the leading "!"
	/// places below the player's first one are empty.
	/// </summary>
	protected override void OnStart()
	{
		backButtonScreen = GameConfig.SCREEN_WORLD_MAP;

		int state = UserData.tournamentProgression.currentTournamentState;
		TournamentInfo tournamentInfo = TournamentProgression.tournaments[(int)UserData.tournamentProgression.currentTournament];
		tournamentName.text = tournamentInfo.name;

		for (int i = tournamentInfo.opponents.Length - 1; i >= 0; i--)
		{
			TournamentItem item = NGUITools.AddChild(ladderGrid.gameObject, tournamentItemPrefab).GetComponent<TournamentItem>();
			item.name = "place" + (10 - i);
			if (i == state)
			{
				item.SetText(UserData.playerProfile.name);
			}
			else if (tournamentInfo.opponents[i].IndexOf("!") != 0)
			{
				item.SetText(tournamentInfo.opponents[i]);
			}
			item.SetRank(10 - i);
			item.SelectPanel(i == state, i == state + 1);
		}
		ladderGrid.Reposition();

		nextOpponent.text = tournamentInfo.opponents[state + 1];
		prize.text = tournamentInfo.GetPrizeMoney(true, state + 1).ToString("#,0");

		PanelsKeyController.ActivePanel(AppConfig.PANEL_TOURNAMENT_SCREEN, ui_playButton, null);
	}

	protected override void UpdateScreen()
	{
		base.UpdateScreen();
		PanelsKeyController.UpdateUIAction();
	}

	/// <summary>
	/// Starts the match against the next opponent as the friend match does: a life is needed, and
	/// the control scheme follows the input that pressed the button. The opponent is loaded by
	/// name when the match starts.
	/// </summary>
	public void StartMatch(Object sender)
	{
		if (!DataManager.CheckLifeToPlay(true)) return;

		if (PanelsKeyController.IsSelectedByController()) {
			UserData.controls = ControlScheme.GameController;
		} else {
			UserData.controls = ControlScheme.Joystick;
		}
		UserData.controls2 = ControlScheme.None;

		TournamentInfo tournamentInfo = TournamentProgression.tournaments[(int)UserData.tournamentProgression.currentTournament];
		UserData.matchInfo.matchType = MatchType.Tournament;
		UserData.matchInfo.stadiumType = (StadiumType)tournamentInfo.stadiumType;
		UserData.matchInfo.courtType = (CourtType)tournamentInfo.courtType;
		UserData.matchInfo.UpdateCourtType();
		UserData.opponentName = tournamentInfo.opponents[UserData.tournamentProgression.currentTournamentState + 1];
		UserData.opponentProfile = new PlayerProfile(false, string.Empty);
		ControlsScreen.selectedOpponent = true;

		ChangeScreen(UserData.isRememberMatchMode ? GameConfig.SCREEN_PLAY_GAME : GameConfig.SCREEN_CONTROL_SCREEN);
	}
}
