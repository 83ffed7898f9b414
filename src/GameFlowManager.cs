using UnityEngine;

/// <summary>
/// The PlayTennis screen: sets up the court and both players, holds the state of play and answers
/// the match buttons. The scoring flow between points is left to the states below.
/// </summary>
public class GameFlowManager : ScreenBase
{
	/// <summary>
	/// Who serves the current point.
	/// </summary>
	public class ServeInfo
	{
		public bool serviceNorth;
	}

	/// <summary>
	/// Seconds the new-game announcement lasts before play starts.
	/// </summary>
	private const float newGameAnnouncementTime = 2f;
	/// <summary>
	/// Players stand on the baselines of a singles court.
	/// </summary>
	private const float baselineZ = 11.885f;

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

	protected int playerLayer;
	/// <summary>
	/// Set once the screen is left.
	/// </summary>
	protected bool closed;
	protected bool isHelpDialogShowing;
	protected bool forfeit;
	protected bool isOptionsOpen;
	protected bool playerNetPlay;
	protected bool opponentNetPlay;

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

	protected override void Awake()
	{
		base.Awake();
		gameFlow = this;
		playerLayer = LayerMask.NameToLayer("Player");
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

		AvatarLoader l_loader = GetComponent<AvatarLoader>();
		ChangeCourtColour l_court = AssetManager.LoadStadiumPrefab(UserData.matchInfo.stadiumType);
		if (l_court != null)
		{
			l_court.SetCourtMesh(UserData.matchInfo.courtType);
			l_loader.court = l_court.transform;
		}

		player = l_loader.LoadPlayer(true);
		opponent = l_loader.LoadPlayer(false);
		l_loader.HideTwoPlayersModeObjects();

		player.transform.position = new Vector3(0f, 0f, -baselineZ);
		opponent.transform.position = new Vector3(0f, 0f, baselineZ);
		SetUpPlayer(player, opponent, true);
		SetUpPlayer(opponent, player, false);

		serve.serviceNorth = false;
		InputEnabled = false;
		Invoke("DoneNewGameAnnoucement", newGameAnnouncementTime);
	}

	private void SetUpPlayer(TennisPlayer p_player, TennisPlayer p_opponent, bool p_isPlayer1)
	{
		p_player.gameFlow = this;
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
	/// Clears the players' shots for the next serve, or ends play after the match.
	/// </summary>
	protected virtual void ResetGame(ResetRules rule)
	{
		if (rule == ResetRules.Match)
		{
			gameState = GameFlowStates.End;
			return;
		}

		gameState = GameFlowStates.Service;
		if (player != null)
			player.ResetValues();
		if (opponent != null)
			opponent.ResetValues();
	}

	public override void OnScreenExit()
	{
		closed = true;
		base.OnScreenExit();
	}

	/// <summary>
	/// Told of every hit (on the player layer) and bounce. A hit puts the ball in play.
	/// </summary>
	public virtual void BallBounced(Vector3 position, int collidedWithLayer)
	{
		if (collidedWithLayer != playerLayer)
			return;

		if (gameState == GameFlowStates.Service)
			gameState = GameFlowStates.PostService;
		else if (gameState == GameFlowStates.PostService)
			gameState = GameFlowStates.Rally;
	}

	protected virtual void BallWentOut(BallPlayerCollision winner)
	{
		gameState = GameFlowStates.BallOut;
	}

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

	public virtual void ForfeitButtonPressed(Object sender)
	{
		forfeitPanel.Play(true);
	}

	/// <summary>
	/// When the forfeit panel has finished its tween: after a forfeit, play ends.
	/// </summary>
	public virtual void ForfeitPanelFinished(Object sender)
	{
		if (forfeit)
			gameState = GameFlowStates.End;
	}
	#endregion
}
