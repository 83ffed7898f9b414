using UnityEngine;

/// <summary>
/// The PlayTennis screen: sets up the court and both players, holds the state of play and answers
/// the match buttons. A point runs Service → PostService (serve in the air) → Rally → BallOut; the
/// bounces decide who won it, ScoreData counts it, and the next serve (or the results) follows.
/// The player is on the south half, the opponent on the north one.
/// </summary>
public class GameFlowManager : ScreenBase
{
	/// <summary>
	/// Who serves the current point.
	/// </summary>
	public class ServeInfo
	{
		public bool serviceNorth;
		public bool secondServe;
	}

	/// <summary>
	/// Seconds the new-game announcement lasts before play starts.
	/// </summary>
	private const float newGameAnnouncementTime = 2f;
	/// <summary>
	/// Seconds between the end of a point and the next serve.
	/// </summary>
	private const float pointEndTime = 1.5f;
	/// <summary>
	/// A ball neither hit nor bounced for this long, or fallen under the ground, is settled as out.
	/// </summary>
	private const float maxPointTime = 8f;
	private const float serviceLineZ = 6.4f;

	/// <summary>
	/// The match being played; null outside PlayTennis.
	/// </summary>
	public static GameFlowManager gameFlow;

	public GameFlowStates gameState = GameFlowStates.Begin;
	public ServeInfo serve = new ServeInfo();

	[HideInInspector] public TennisPlayer player;
	[HideInInspector] public TennisPlayer opponent;

	[SerializeField] protected JoystickControl joystickControl;
	[SerializeField] protected GameObject netPlayButtonActive;
	[SerializeField] protected GameObject netPlayButtonInactive;
	[SerializeField] protected TweenPosition forfeitPanel;
	[SerializeField] protected Ball ball;

	#region HUD
	[SerializeField] private UILabel playerPointsLabel;
	[SerializeField] private UILabel opponentPointsLabel;
	[SerializeField] private UILabel playerGamesLabel;
	[SerializeField] private UILabel opponentGamesLabel;
	[SerializeField] private UILabel messageLabel;
	#endregion

	/// <summary>
	/// The stadium's umpire, and the scene's serve slot machine that picks the first server.
	/// </summary>
	private Umpire umpire;
	private ServeSlotMachine serveSlotMachine;

	protected int playerLayer;
	private int courtLayer;
	private int netLayer;
	/// <summary>
	/// Set once the screen is left.
	/// </summary>
	protected bool closed;
	protected bool isHelpDialogShowing;
	protected bool forfeit;
	protected bool isOptionsOpen;
	protected bool playerNetPlay;
	protected bool opponentNetPlay;

	protected ScoreData score;
	/// <summary>
	/// The ball carries a power shot's effect.
	/// </summary>
	[HideInInspector] public bool ballPowered;

	#region Point state
	/// <summary>
	/// Bounces since the last hit.
	/// </summary>
	private int bounces;
	private bool lastHitNorth;
	private bool netTouched;
	private float pointTimer;
	private int rallyHits;
	private ResetRules nextReset = ResetRules.None;
	private bool newGame;
	private bool newSet;
	#endregion

	/// <summary>
	/// Input of the player, and of the opponent when it is a second human; an AI is left as it is.
	/// </summary>
	public bool InputEnabled
	{
		get { return player != null && player.InputEnabled; }
		set
		{
			if (player != null)
				player.InputEnabled = value;
			if (opponent is TennisHuman)
				opponent.InputEnabled = value;
		}
	}

	/// <summary>
	/// Bounces of the ball since it was last hit.
	/// </summary>
	public int ballBounces
	{
		get { return bounces; }
	}

	public ScoreData Score
	{
		get { return score; }
	}

	public bool IsNetPlay(TennisPlayer p_player)
	{
		return p_player == player ? playerNetPlay : opponentNetPlay;
	}

	protected override void Awake()
	{
		base.Awake();
		gameFlow = this;
		playerLayer = LayerMask.NameToLayer("Player");
		courtLayer = LayerMask.NameToLayer("Court");
		netLayer = LayerMask.NameToLayer("Net");
		// The ball passes through the players' reach boxes; a hit is the player's own doing.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), playerLayer);
	}

	protected override void OnDestroy()
	{
		if (gameFlow == this)
			gameFlow = null;
	}

	/// <summary>
	/// Loads the stadium and both players (the player on the south baseline, the opponent on the
	/// north one), then waits for the new-game announcement.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		GameGlobal.training = false;
		Time.timeScale = 1f;

		// Sets of GameConfig.GAMES_PER_SET games: three for a three-set match, otherwise one.
		GameConfig.SETS_PER_MATCH = UserData.matchMode == MatchMode.ThreeSetMatch ? 3 : 1;

		if (ball == null)
			ball = (Ball)FindObjectOfType(typeof(Ball));
		ball.OnBombShotExplode += BombExploded;
		ball.OnSlimeBombExplode += BombExploded;
		ball.OnThunderShotExplode += ThunderExploded;
		ball.OnWhirlWindBallMoving += WhirlwindMoving;

		score = new ScoreData();
		score.NewGame += OnNewGame;
		score.NewSet += OnNewSet;
		score.MatchOver += OnMatchOver;

		AvatarLoader l_loader = GetComponent<AvatarLoader>();
		ChangeCourtColour l_court = AssetManager.LoadStadiumPrefab(UserData.matchInfo.stadiumType);
		if (l_court != null)
		{
			l_court.SetCourtMesh(UserData.matchInfo.courtType);
			l_loader.court = l_court.transform;
			umpire = l_court.GetComponentInChildren<Umpire>();
		}
		UserData.matchInfo.UpdateCourtType();

		player = l_loader.LoadPlayer(true);
		opponent = l_loader.LoadPlayer(false);
		l_loader.HideTwoPlayersModeObjects();

		// Each side is taken from where the player stands when it starts.
		player.transform.position = new Vector3(0f, 0f, -CourtBoundsData.CourtInSingles.yMax);
		opponent.transform.position = new Vector3(0f, 0f, CourtBoundsData.CourtInSingles.yMax);
		SetUpPlayer(player, opponent, true);
		SetUpPlayer(opponent, player, false);

		serve.serviceNorth = !score.isPlayerServeTurn;
		InputEnabled = false;
		UpdateScoreLabels();
		ShowMessage("NEW GAME");
		SpinForServe();
	}

	/// <summary>
	/// The serve slot machine, when the scene holds one, decides who serves first; the
	/// announcement follows its spin.
	/// </summary>
	private void SpinForServe()
	{
		serveSlotMachine = (ServeSlotMachine)FindObjectOfType(typeof(ServeSlotMachine));
		if (serveSlotMachine == null)
		{
			Invoke("DoneNewGameAnnoucement", newGameAnnouncementTime);
			return;
		}
		serveSlotMachine.OnSpinComplete += OnServeSpinComplete;
		serveSlotMachine.ChangeSpinServe();
		serveSlotMachine.Spin();
	}

	private void OnServeSpinComplete(string p_itemName, int p_itemValue)
	{
		serveSlotMachine.OnSpinComplete -= OnServeSpinComplete;
		score.isPlayerServeTurn = p_itemName == "Player";
		serve.serviceNorth = !score.isPlayerServeTurn;
		if (serveSlotMachine.header != null)
			serveSlotMachine.header.ShowHeader(score.isPlayerServeTurn ? SlotMachineHeader.YOU_SERVE : SlotMachineHeader.YOU_RECEIVE);
		ShowMessage(score.isPlayerServeTurn ? "YOU SERVE" : "YOU RECEIVE");
		Invoke("DoneNewGameAnnoucement", newGameAnnouncementTime);
	}

	private void SetUpPlayer(TennisPlayer p_player, TennisPlayer p_opponent, bool p_isPlayer1)
	{
		p_player.gameFlow = this;
		p_player.ball = ball;
		p_player.gameObject.layer = playerLayer;
		p_player.opponent = p_opponent;

		TennisHuman l_human = p_player as TennisHuman;
		if (l_human != null)
		{
			l_human.manager = this;
			l_human.isPlayer1 = p_isPlayer1;
			l_human.isSinglePlayer = UserData.matchInfo.matchType != MatchType.TwoPlayers;
			l_human.controlType = p_isPlayer1 ? UserData.controls : UserData.controls2;
			l_human.gameControllerIndex = p_isPlayer1 ? UserData.controls1Index : UserData.controls2Index;
			if (p_isPlayer1 && joystickControl != null)
			{
				l_human.joystickControl = joystickControl;
				joystickControl.human = l_human;
			}
		}

		p_player.BeginMatch();
	}

	/// <summary>
	/// The announcement is over: the server gets the ball and both sides may play.
	/// </summary>
	protected virtual void DoneNewGameAnnoucement()
	{
		ResetGame(ResetRules.FullReset);
		InputEnabled = true;
		opponent.InputEnabled = true;
	}

	/// <summary>
	/// Readies the next serve: after a fault the second serve from the same side, otherwise the
	/// first serve of the point, from the side its score gives. After the match, play ends.
	/// </summary>
	protected virtual void ResetGame(ResetRules rule)
	{
		if (rule == ResetRules.Match)
		{
			gameState = GameFlowStates.End;
			return;
		}

		// A let replays the serve it stopped, first or second.
		serve.secondServe = rule == ResetRules.Fault || (rule == ResetRules.Let && serve.secondServe);
		bounces = 0;
		rallyHits = 0;
		netTouched = false;
		pointTimer = 0f;

		gameState = GameFlowStates.Service;
		player.ResetValues();
		opponent.ResetValues();

		TennisPlayer l_server = serve.serviceNorth ? opponent : player;
		TennisPlayer l_receiver = serve.serviceNorth ? player : opponent;
		Rect l_box = ServiceBox();
		float l_side = -Mathf.Sign(l_box.center.x);
		float l_baseline = CourtBoundsData.CourtInSingles.yMax;
		l_server.PlaceForPoint(new Vector3(l_side, 0f, (serve.serviceNorth ? 1f : -1f) * (l_baseline + 0.3f)));
		l_receiver.PlaceForPoint(new Vector3(l_box.center.x, 0f, (serve.serviceNorth ? -1f : 1f) * (l_baseline + 1f)));
		l_server.targetDesiredPosition = l_server.targetActualPosition = new Vector3(l_box.center.x, 0f, l_box.center.y);
		l_receiver.ResetTargetCursor();

		ball.Reset(l_server.transform.position + Vector3.up);
		if (ballPowered)
			ball.TogglePowerUpEffect(false, PowerEffect.None);
		ballPowered = false;
		UpdateScoreLabels();
	}

	/// <summary>
	/// The service box the serve must land in: diagonal from the server, the deuce court when
	/// the points played in the game are even. Its y is world z.
	/// </summary>
	public Rect ServiceBox()
	{
		int l_points = score.playerScore.points + score.opponentScore.points + (score.playerScore.advantage || score.opponentScore.advantage ? 1 : 0);
		bool l_deuceCourt = l_points % 2 == 0;
		// The deuce court is on the receiver's right: west (x < 0) for the north receiver.
		bool l_west = l_deuceCourt != serve.serviceNorth;
		float l_halfWidth = CourtBoundsData.CourtInSingles.width * 0.5f;
		float l_zMin = serve.serviceNorth ? -serviceLineZ : 0f;
		return new Rect(l_west ? -l_halfWidth : 0f, l_zMin, l_halfWidth, serviceLineZ);
	}

	public override void OnScreenExit()
	{
		closed = true;
		base.OnScreenExit();
	}

	protected override void UpdateScreen()
	{
		base.UpdateScreen();
		if (closed || ball == null)
			return;

		if (gameState == GameFlowStates.PostService || gameState == GameFlowStates.Rally)
		{
			pointTimer += Time.deltaTime;
			if (pointTimer > maxPointTime || ball.transform.position.y < -2f)
				BallBounced(ball.transform.position, LayerMask.NameToLayer("OutOfBounds"));
		}
	}

	/// <summary>
	/// Told of every hit (on the player layer) and bounce. A hit puts the ball in play; the first
	/// bounce must be in, on the far half (and, for a serve, in the service box); a second bounce,
	/// or going out after a good bounce, wins the point for the hitter.
	/// </summary>
	public virtual void BallBounced(Vector3 position, int collidedWithLayer)
	{
		if (gameState != GameFlowStates.Service && gameState != GameFlowStates.PostService && gameState != GameFlowStates.Rally)
			return;

		pointTimer = 0f;
		if (collidedWithLayer == playerLayer)
		{
			lastHitNorth = position.z > 0;
			bounces = 0;
			netTouched = false;
			rallyHits++;
			if (gameState == GameFlowStates.Service)
				gameState = GameFlowStates.PostService;
			else if (gameState == GameFlowStates.PostService)
				gameState = GameFlowStates.Rally;
			return;
		}

		if (collidedWithLayer == netLayer)
		{
			netTouched = true;
			return;
		}

		// Still in the server's hand (a toss that fell): nothing to judge.
		if (gameState == GameFlowStates.Service)
			return;

		bool l_north = position.z > 0;
		Vector2 l_spot = new Vector2(position.x, position.z);
		bool l_in = collidedWithLayer == courtLayer && CourtBoundsData.CourtInSingles.Contains(l_spot);
		BallPlayerCollision l_hitter = lastHitNorth ? BallPlayerCollision.NorthPlayer : BallPlayerCollision.SouthPlayer;
		BallPlayerCollision l_other = lastHitNorth ? BallPlayerCollision.SouthPlayer : BallPlayerCollision.NorthPlayer;

		if (bounces > 0)
		{
			BallWentOut(l_hitter);
			return;
		}

		if (gameState == GameFlowStates.PostService && rallyHits == 1)
		{
			if (l_in && l_north != lastHitNorth && ServiceBox().Contains(l_spot))
			{
				if (netTouched)
				{
					Announce(Announcements.Let);
					PointOver(ResetRules.Let, "LET");
				}
				else
					bounces = 1;
			}
			else
			{
				Fault();
			}
			return;
		}

		if (l_in && l_north != lastHitNorth)
			bounces = 1;
		else
		{
			if (!l_in)
				Announce(Announcements.Out);
			BallWentOut(l_other);
		}
	}

	/// <summary>
	/// The point is over: winner gets it once the pause is over.
	/// </summary>
	protected virtual void BallWentOut(BallPlayerCollision winner)
	{
		bool l_playerWins = winner == BallPlayerCollision.SouthPlayer;
		if (player.playStyleRecord != null)
			player.playStyleRecord.AddWinShot(l_playerWins, playerNetPlay, rallyHits);
		if (l_playerWins && rallyHits > 1)
			UserData.matchInfo.winningShots++;

		score.AddScore(l_playerWins);
		ResetRules l_rule = score.matchCompleted ? ResetRules.Match : newSet ? ResetRules.Set : newGame ? ResetRules.Game : ResetRules.Point;
		newGame = newSet = false;
		bool l_deuce = score.playerScore.points == 3 && score.opponentScore.points == 3 && !score.playerScore.advantage && !score.opponentScore.advantage;
		Announce(l_rule == ResetRules.Match ? (l_playerWins ? Announcements.PlayerWin : Announcements.OpponentWin) : l_rule == ResetRules.Set ? Announcements.Set
			: l_rule == ResetRules.Game ? Announcements.Game : l_deuce ? Announcements.Deuce : l_playerWins ? Announcements.PlayerPoint : Announcements.OpponentPoint);
		if (l_playerWins && umpire != null)
			umpire.CommandUmpire(UmpireAnimations.ClapHands);
		PointOver(l_rule, l_playerWins ? "POINT " + UserData.playerProfile.name : "POINT " + UserData.opponentName);
	}

	/// <summary>
	/// A serve out of its box: the second serve follows, or after a double fault the point goes
	/// to the receiver.
	/// </summary>
	private void Fault()
	{
		bool l_playerServed = !serve.serviceNorth;
		if (!serve.secondServe)
		{
			if (l_playerServed)
				UserData.matchInfo.faults++;
			Announce(Announcements.Fault);
			PointOver(ResetRules.Fault, "FAULT");
			return;
		}

		if (l_playerServed)
			UserData.matchInfo.doubleFaults++;
		ShowMessage("DOUBLE FAULT");
		Announce(Announcements.DoubleFault);
		BallWentOut(serve.serviceNorth ? BallPlayerCollision.SouthPlayer : BallPlayerCollision.NorthPlayer);
	}

	private void PointOver(ResetRules p_rule, string p_message)
	{
		gameState = GameFlowStates.BallOut;
		nextReset = p_rule;
		ShowMessage(p_message);
		UpdateScoreLabels();
		Invoke("NextPoint", pointEndTime);
	}

	private void NextPoint()
	{
		if (closed)
			return;

		if (nextReset == ResetRules.Match)
		{
			gameState = GameFlowStates.Ending;
			EndMatch();
			return;
		}

		ShowMessage(string.Empty);
		ResetGame(nextReset);
	}

	#region Score
	/// <summary>
	/// Serves change ends with every game.
	/// </summary>
	private void OnNewGame(bool p_playerWins)
	{
		newGame = true;
		score.isPlayerServeTurn = !score.isPlayerServeTurn;
		serve.serviceNorth = !score.isPlayerServeTurn;
		if (player.playStyleRecord != null)
			player.playStyleRecord.AddGameEnd(p_playerWins, false);
	}

	private void OnNewSet(bool p_playerWins)
	{
		newSet = true;
	}

	/// <summary>
	/// The results follow after the last point's pause (NextPoint).
	/// </summary>
	private void OnMatchOver(bool p_playerWins)
	{
	}

	/// <summary>
	/// Games in a one-set match, otherwise sets.
	/// </summary>
	private int MatchScore(Score p_score)
	{
		return GameConfig.SETS_PER_MATCH > 1 ? p_score.sets : p_score.games;
	}

	/// <summary>
	/// Hands the result to the results screen, keeps the player's shot placements and new play
	/// style in the profile's play data, and its play style record, and leaves for ResultsScreen.
	/// </summary>
	protected virtual void EndMatch()
	{
		if (forfeit)
			score.SetForfeit();

		UserData.matchInfo.forfeit = forfeit;
		UserData.matchInfo.playerScore = MatchScore(score.playerScore);
		UserData.matchInfo.opponentScore = MatchScore(score.opponentScore);
		UserData.lastMatchResults = forfeit ? MatchResults.Forfeit : score.DidPlayerWin() ? MatchResults.Win : MatchResults.Loss;
		if (UserData.matchInfo.matchType == MatchType.Tutorial)
		{
			UserData.isFinishedTutorial = UserData.isJustFinishedTutorial = true;
			DataManager.SaveTutorial();
		}
		Debug.Log("Match result: " + UserData.lastMatchResults + " " + UserData.matchInfo.playerScore + "-" + UserData.matchInfo.opponentScore);

		// The match's play style record gives the profile its new play style, kept with the record.
		if (player.playStyleRecord != null)
		{
			player.playStyleRecord.CalculateAllNewParams(UserData.playerProfile.playStyle);
			UserData.playerProfile.WritePlayStyleRecord(player.playStyleRecord.Save());
			UserData.playerProfile.playDataChanged = true;
		}

		TennisHuman l_human = player as TennisHuman;
		if (l_human != null && l_human.placementInfo != null && l_human.placementInfo.dataChanged)
		{
			UserData.playerProfile.playDataChanged = true;
			UserData.playerProfile.WritePlayData(l_human.placementInfo.SavePlacementInfo());
		}
		UserData.playerProfile.WriteAllPlayStyle(UserData.playerProfile.playStyle.Save());

		InputEnabled = false;
		gameState = GameFlowStates.End;
		ChangeScreen("ResultsScreen");
	}

	private void UpdateScoreLabels()
	{
		if (score == null)
			return;
		SetLabel(playerPointsLabel, PointsText(score.playerScore));
		SetLabel(opponentPointsLabel, PointsText(score.opponentScore));
		SetLabel(playerGamesLabel, score.playerScore.games.ToString());
		SetLabel(opponentGamesLabel, score.opponentScore.games.ToString());
	}

	private static string PointsText(Score p_score)
	{
		return p_score.advantage ? "AD" : p_score.GetPoints.ToString();
	}

	/// <summary>
	/// The umpire's call: its idle sounds stop for a while so the call is heard.
	/// </summary>
	private void Announce(Announcements p_call)
	{
		if (umpire != null)
			umpire.StopAndLockAnimationSound();
		Announcer.Announce(p_call);
	}

	private void ShowMessage(string p_text)
	{
		SetLabel(messageLabel, p_text);
	}

	private static void SetLabel(UILabel p_label, string p_text)
	{
		if (p_label != null)
			p_label.text = p_text;
	}
	#endregion

	#region Power effects
	/// <summary>
	/// A bomb going off near a player knocks the ball out of their reach.
	/// </summary>
	private void BombExploded(Vector3 p_position)
	{
		KnockNear(p_position, ball.bombExplosionRange);
	}

	private void ThunderExploded(Vector3 p_position)
	{
		if (Random.value < ball.thunderExplosionOdds)
			KnockNear(p_position, ball.bombExplosionRange);
	}

	private void WhirlwindMoving(Vector3 p_position)
	{
		KnockNear(p_position, ball.whirlwindExplosionRange * 0.5f);
	}

	private void KnockNear(Vector3 p_position, float p_range)
	{
		foreach (TennisPlayer l_player in new TennisPlayer[] {player, opponent})
		{
			if (l_player != null && l_player.shouldHitBall && Vector3.Distance(l_player.transform.position, p_position) < p_range)
				l_player.canHitBall = false;
		}
	}
	#endregion

	#region Net play
	private void ShowNetPlay(bool p_active)
	{
		playerNetPlay = p_active;
		if (netPlayButtonActive != null)
			netPlayButtonActive.SetActive(p_active);
		if (netPlayButtonInactive != null)
			netPlayButtonInactive.SetActive(!p_active);
	}

	public virtual void ToogleNetPlayActive(Object sender)
	{
		ShowNetPlay(true);
	}

	public virtual void ToogleNetPlayInactive(Object sender)
	{
		ShowNetPlay(false);
	}

	public virtual void ToogleNetPlay(bool p_isPlayer1)
	{
		if (p_isPlayer1)
			ShowNetPlay(!playerNetPlay);
		else
			opponentNetPlay = !opponentNetPlay;
	}
	#endregion

	#region Buttons
	public virtual void PlayerDoPowerShot(Object sender)
	{
		if (player != null)
			player.DoPowerShot();
	}

	public virtual void OptionsOpened(Object sender)
	{
		isOptionsOpen = true;
	}

	public virtual void OptionsClosed(Object sender)
	{
		isOptionsOpen = false;
	}

	/// <summary>
	/// The controller help stops time until it is closed.
	/// </summary>
	public virtual void OnClickButtonHelp(Object sender)
	{
		isHelpDialogShowing = true;
		Time.timeScale = 0f;
	}

	public virtual void CloseControllerHelpWindow(Object sender)
	{
		isHelpDialogShowing = false;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Opens the forfeit panel.
	/// </summary>
	public virtual void ForfeitButtonPressed(Object sender)
	{
		forfeitPanel.Play(true);
	}

	/// <summary>
	/// The panel's yes button: the match is given up once the panel has closed.
	/// </summary>
	public void ForfeitConfirmed(Object sender)
	{
		forfeit = true;
		forfeitPanel.Play(false);
	}

	public void ForfeitCancelled(Object sender)
	{
		forfeitPanel.Play(false);
	}

	/// <summary>
	/// When the forfeit panel has finished its tween: after a forfeit, the match ends as lost.
	/// </summary>
	public virtual void ForfeitPanelFinished(Object sender)
	{
		if (forfeit && gameState != GameFlowStates.End)
		{
			CancelInvoke("NextPoint");
			EndMatch();
		}
	}
	#endregion
}
