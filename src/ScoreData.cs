using System;

/// <summary>
/// Tennis score for both sides. Match length comes from GameConfig statics at the time of each
/// call.
/// </summary>
[Serializable]
public class ScoreData {
	public bool matchCompleted;
	public bool isPlayerServeTurn = true;

	private bool isPlayerFinalWinner;
	private bool isForfeit;

	public Score playerScore;
	public Score opponentScore;
	
	/// <summary>
	/// The events are raised without a null check, so each one needs a subscriber before scoring.
	/// </summary>
	public delegate void ScoreHandler(bool playerWins);
	public event ScoreHandler NewGame;
	public event ScoreHandler NewSet;
	public event ScoreHandler MatchOver;

	public ScoreData() {
		playerScore = new Score();
		opponentScore = new Score();
		
		matchCompleted = false;
		isPlayerFinalWinner = false;
		isForfeit = false;
	}
	public int setsPerMatch {
		get { return GameConfig.SETS_PER_MATCH; }
	}
	public int gamesPerSet {
		get { return GameConfig.GAMES_PER_SET; }
	}
	public void Reset() {
		playerScore.Reset();
		opponentScore.Reset();
		matchCompleted = false;
		isPlayerFinalWinner = false;
		isForfeit = false;
		// Reset hands the first serve to the opponent, whereas a new instance starts with the
		// player serving.
		isPlayerServeTurn = false;
	}

	public void AddScore(bool player) {
		// player score
		if (player) {
			// if scores are equal and we have no advantage (if have advantage, someone has 40, the game is over anyways)
			if (playerScore.points == 3 && opponentScore.points == 3) {
				// if opponent has advantage, revert to deuce
				if (opponentScore.advantage) {
					opponentScore.advantage = false;
				}
				// else if player has advantage, increase score and continue with no advantage
				else if (playerScore.advantage) {
					playerScore.AddScore();
					playerScore.advantage = false;
				}
				// otherwise, give this player advantage
				else {
					playerScore.advantage = true;
				}
			}
			else {
				playerScore.AddScore();
			}

			// if player has 40 and opponent does not have 15 or 30, this is a big leading point
			if (playerScore.points == 3 && opponentScore.points <= 1) {
				playerScore.isBigLeadingPoint = true;
			}
			
			// past 40 (or won by 2): player wins the game
			if (playerScore.points >= 4) {
				// A game is won when points reach 4, which happens only from 40 with no deuce or
				// from advantage.
				playerScore.games++;
				OnNewGame(true);
			}
		}
		// opponent score
		else {
			// if scores are equal and we have no advantage (if have advantage, someone has 40, the game is over anyways)
			if (playerScore.points == 3 && opponentScore.points == 3) {
				// if player has advantage, revert to deuce
				if (playerScore.advantage) {
					playerScore.advantage = false;
				}
				// else if opponent has advantage, increase score and continue with no advantage
				else if (opponentScore.advantage) {
					opponentScore.AddScore();
					opponentScore.advantage = false;
				}
				// otherwise, give opponent advantage
				else {
					opponentScore.advantage = true;
				}
			}
			else {
				opponentScore.AddScore();
			}

			// if opponent has 40 and player does not have 15 or 30, this is a big leading point
			if (opponentScore.points == 3 && playerScore.points <= 1) {
				opponentScore.isBigLeadingPoint = true;
			}

			// past 40 (or won by 2): opponent wins the game
			if (opponentScore.points >= 4) {
				opponentScore.games++;
				OnNewGame(false);
			}
		}
		
		// Normal match
		if (UserData.matchMode != MatchMode.QuickMatch) {

			// new set
			if (playerScore.games + opponentScore.games >= gamesPerSet) {
				if (playerScore.games > opponentScore.games) {
					playerScore.sets += 1;
					// only new set if multiple sets per match
					if (setsPerMatch > 1) {
						OnNewSet(true);
					}
				}
				else if (opponentScore.games > playerScore.games) {
					opponentScore.sets += 1;
					// only new set if multiple per match
					if (setsPerMatch > 1) {
						OnNewSet(false);
					}
				}
			}
		}
		// Speed Match (no sets, games only)
		else if (playerScore.games + opponentScore.games >= gamesPerSet) {
			if (playerScore.games > opponentScore.games) {
				playerScore.sets += 1;
				// only new set if multiple sets per match
				if (setsPerMatch > 1) {
					OnNewSet(true);
				}
			}
			else if (opponentScore.games > playerScore.games) {
				opponentScore.sets += 1;
				// only new set if multiple sets per match
				if (setsPerMatch > 1) {
					OnNewSet(false);
				}
			}
		}

		// match over (need to win this to win match)
		if (playerScore.sets > setsPerMatch * 0.5f) {
			OnMatchOver(true);
		}
		else if (opponentScore.sets > setsPerMatch * 0.5f) {
			OnMatchOver(false);
		}
	}
	
	private void OnNewGame(bool playerWin) {
		// Handlers run before points are cleared, so they still see the winning score.
		NewGame(playerWin);
		
		playerScore.points = opponentScore.points = 0;
		playerScore.isBigLeadingPoint = opponentScore.isBigLeadingPoint = false;
	}
	
	private void OnNewSet(bool playerWin) {
		// Handlers run before points and games are cleared.
		NewSet(playerWin);

		playerScore.points = opponentScore.points = 0;
		playerScore.games = opponentScore.games = 0;
	}

	private void OnMatchOver(bool playerWin) {
		// Set before MatchOver is raised, so handlers see the completed state.
		matchCompleted = true;
		isPlayerFinalWinner = playerWin;
		
		MatchOver(playerWin);
	}
	
	public void SetForfeit() {
		matchCompleted = true;
		isForfeit = true;
		isPlayerFinalWinner = false;
	}

	public bool DidPlayerWin() {
		// A forfeit never counts as a player win.
		return matchCompleted && isPlayerFinalWinner && !isForfeit;
	}
}
