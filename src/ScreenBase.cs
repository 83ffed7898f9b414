/*
 * Base for scene screens that drive enter and exit tween sequences and scene changes. Start snaps
 * the tweens to their start, then LateUpdate plays them forward one by one (Initial) and settles
 * in Waiting. ChangeScreen, accepted only in Initial or Waiting, plays them back one by one
 * (WaitingToStart), waits, and loads the next scene (WaitingToTransition, then Finished). The
 * static lastScreen remembers the previous scene for the back key and the music choice, and
 * subclasses hook in through OnStart, UpdateScreen, LateUpdateScreen and OnScreenExit.
 */
using UnityEngine;

public class ScreenBase : MonoBehaviour {
	public static ScreenBase current;
	
	[SerializeField]
	public string backButtonScreen;
	
	[SerializeField]
	protected string screenMusic = "HomeScreenMusic";
	
	[SerializeField]
	private UITweener[] screenTransitionTweens;
	
	protected TransitionState transitionState;
	
	private float delayBeforeTransition = 0.125f;
	private float screenSwitchTimer;
	private float tweenDuration = 0.25f;
	private float delayBetweenItems = 0.1f;
	private float screenTransitionDelay = 0.125f;

	protected string nextScreenName;
	private int itemNumber;
	private bool ignoreFirstFrame;
	
	/// <summary>
	/// Static, so it survives scene loads. ControlsScreen and ResultsScreen are never stored in it.
	/// </summary>
	protected static string lastScreen = string.Empty;
	
	protected virtual void Awake() {
		current = this;
	}
	
	protected virtual void Start() {
		if (NavigationMenu.current != null) {
			NavigationMenu.current.ShowTransitionScreenLoading(false);
		}
		
		// Skips starting the music when coming from HomeScreen or when this track is already
		// playing.
		if (screenMusic != null && screenMusic != string.Empty && (lastScreen != "HomeScreen" && !AudioController.IsPlaying(screenMusic))) {
			AudioController.PlayMusic(screenMusic);
		}
		
		if (screenTransitionTweens.Length > 0) {
			for (int i = 0; i < screenTransitionTweens.Length; i++) {
				screenTransitionTweens[i].enabled = true;
				screenTransitionTweens[i].ResetToBeginning();
				// A near-zero duration makes the reverse play reach its end almost at once,
				// leaving each tween at its from state. The real duration is restored for later
				// plays.
				screenTransitionTweens[i].duration = 0.001f;
				screenTransitionTweens[i].Play(false);
				screenTransitionTweens[i].duration = tweenDuration;
			}
		}
		
		transitionState = TransitionState.Initial;
		itemNumber = 0;
		screenSwitchTimer = tweenDuration;
		
		PanelsKeyController.RemoveAllPanels();
		
		OnStart();
	}
	
	protected virtual void OnStart() {
		
	}
	
	protected virtual void Destroy() {
		OnDestroy();
	}
	
	protected virtual void OnDestroy() {
		
	}
	
	/// <summary>
	/// Example with three tweens: the first plays forward 0.25 s after Start, the next two follow
	/// at 0.1 s intervals, and after one more 0.1 s the state becomes Waiting, where the timer
	/// stops. With no tweens, nothing below runs, not even LateUpdateScreen.
	/// </summary>
	protected virtual void LateUpdate() {
		if (screenTransitionTweens.Length == 0) {
			return;
		}
		
		if (transitionState != TransitionState.Waiting) {
			// Counts down by the frame's time.
			screenSwitchTimer -= Time.deltaTime;
		}
		
		if (transitionState == TransitionState.Initial && screenSwitchTimer < 0) {
			if (itemNumber < screenTransitionTweens.Length) {
				screenTransitionTweens[itemNumber].Play(true);
				
				itemNumber++;
				
				screenSwitchTimer = delayBetweenItems;
			} else {
				itemNumber = 0;
				transitionState = TransitionState.Waiting;
			}
		}
		
		if (transitionState == TransitionState.WaitingToStart && screenSwitchTimer < 0) {
			if (itemNumber < screenTransitionTweens.Length) {
				screenTransitionTweens[itemNumber].Play(false);
				
				itemNumber++;
				
				screenSwitchTimer = delayBetweenItems;
			} else {
				itemNumber = 0;
				transitionState = TransitionState.WaitingToTransition;
				
				// After the last reverse tween starts, it waits 0.125 + 0.25 = 0.375 s, enough for
				// that tween to finish.
				screenSwitchTimer = screenTransitionDelay + tweenDuration;
			}
		}
		
		if (transitionState == TransitionState.WaitingToTransition && screenSwitchTimer < 0) {
			transitionState = TransitionState.Finished;
			
			string l_currentScreen = Application.loadedLevelName;
			if (l_currentScreen != "ControlsScreen" && l_currentScreen != "ResultsScreen") {
				lastScreen = l_currentScreen;
			}
			
			OnScreenExit();
			
			Resources.UnloadUnusedAssets();
			Application.LoadLevel(nextScreenName);
		}
		
		LateUpdateScreen();
	}
	
	protected virtual void LateUpdateScreen() {
	}
	
	protected virtual void Update () {
		UpdateScreen();
	}
	
	protected virtual void UpdateScreen() {
		CheckGoBackKey();
	}
	
	protected virtual void CheckGoBackKey() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape goes to backButtonScreen when it is set or when the last screen is one of the
			// four listed. Otherwise it goes to lastScreen.
			if ((backButtonScreen != null && backButtonScreen != string.Empty) || (lastScreen == "HomeScreen" || lastScreen == "PlayTennis" || lastScreen == "ResultsScreen" || lastScreen == "PlayTutorial")) {
				ChangeScreen(backButtonScreen);
			} else {
				ChangeScreen(lastScreen);
			}
			AudioController.Play("ui_negative");
		} else if (Input.GetKeyDown(KeyCode.F8) && NavigationMenu.current != null) {
			NavigationMenu.current.ShowOptionsWindow();
		}
	}
	
	public virtual void ChangeScreen(string screenName)
	{
		// Ignored for an empty name or once a transition is under way, so repeated presses do not
		// restart it.
		if (screenName == null || screenName == string.Empty) {
			return;
		}
		
		if (transitionState == TransitionState.Waiting || transitionState == TransitionState.Initial) {
			nextScreenName = screenName;
			
			screenSwitchTimer = delayBeforeTransition;
			transitionState = TransitionState.WaitingToStart;
			itemNumber = 0;
			
			PanelsKeyController.RemoveAllPanels();
			
			if (NavigationMenu.current != null) {
				NavigationMenu.current.ShowTransitionScreenLoading(true);
			}
		}
	}
	
	public virtual void OnScreenExit() {
		
	}
	
	public virtual void CallQuitGame() {
		ChangeScreen("QuitScreen");
	}
}
