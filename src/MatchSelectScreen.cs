/*
 * Runs the match selection screen: button clicks store a mode string and route to another screen
 * based on that mode, purchase state or connection state. On start it shrinks the three mode
 * panels, places two side by side, hides the two-player panel, sets keyboard focus and may reopen
 * the world map's tournament choice. Every screen change from here also hides the connect dialog.
 */
using UnityEngine;

public class MatchSelectScreen : ScreenBase
{
		[SerializeField] MatchModeDialog matchModeDialog;
	
		[SerializeField] TweenPosition tournamentTween;
		[SerializeField] Transform tournamentContent;
	
		[SerializeField] TweenPosition facebookVSTween;
		[SerializeField] Transform facebookVSContent;
	
		[SerializeField] TweenPosition twoPlayersTween;
		[SerializeField] Transform twoPlayersContent;
		
		[SerializeField] NavigationMenu navigationMenu;
		
		[SerializeField] WorldMapScreen worldMapScreen;
	
		[SerializeField] GameObject btnIOSRestore;
		
		[SerializeField] BaseUIKeyController defaultButton;
		
		private string selectedMatchScreen;
		
		[SerializeField] float twoPanelsScale = .55f;
		[SerializeField] float twoPanelsX1 = -300;
		[SerializeField] float twoPanelsX2 = 300;
	

		#region IEventController implementation

		public void MatchStart (Object sender)
		{
			Debug.Log ("matchselect");
			// The sender must be a UIButtonMessage; its passedValue, such as "2Players" or
			// "Friend", picks the branch in GoToPlayScreen.
			selectedMatchScreen = ((UIButtonMessage)sender).passedValue ;
			// Both branches call GoToPlayScreen, so the remembered-mode flag does not change the
			// outcome.
			if (UserData.isRememberMatchMode) 
			{
				GoToPlayScreen();
			} else 
			{
				GoToPlayScreen();
			}
		}
	
		protected void GoToPlayScreen()
		{
			// Any other value, including null, falls through to the tournament branch.
			if( selectedMatchScreen == "2Players" )
			{
				if( !UserData.isProFeaturePurchased )
				{
					navigationMenu.ShowProFeatureDialog();
				}
				else
				{
					ChangeScreen ("ExhibitionScreen");
				}
			}
			else if( selectedMatchScreen == "Friend" )
			{
				if(!SocialController.Instance.isConnected)
				{
					navigationMenu.ShowFacebookConnectDialog();
				}
				else
				{
					ChangeScreen ("LeaderboardScreen");
				}
				 
			}
			else 
			{
				
				// With no current tournament or a state of -1, the static choosing flag is set
				// before the world map opens; OnStart checks that flag.
				if( UserData.tournamentProgression.currentTournament == Tournaments.None || UserData.tournamentProgression.currentTournamentState == -1)
				{
					WorldMapScreen.isChoosingTournament = true;
					ChangeScreen ("WorldMap");
				}
				else{
					ChangeScreen ("TournamentScreen");
				}
			}
		}
	
		public void Leaderboard (Object sender)
		{
			ChangeScreen("LeaderboardScreen");
		}

		#endregion
		
		protected   override void OnStart ()
		{
			// With the defaults, the tournament and Facebook panels sit at 0.55 scale, at X -300
			// and 300, raised 20 units.
			tournamentTween.transform.localScale = Vector3.one * twoPanelsScale;
			facebookVSTween.transform.localScale = Vector3.one * twoPanelsScale;
			twoPlayersTween.transform.localScale = Vector3.one * twoPanelsScale;
			tournamentContent.localPosition = new Vector3( twoPanelsX1, 20, 0 );
			facebookVSContent.localPosition = new Vector3( twoPanelsX2, 20, 0 );
			
			ButtonKeyController openMatchButton = twoPlayersTween.gameObject.GetComponentInChildren<ButtonKeyController>();
			if( openMatchButton != null )
			{
				openMatchButton.gameObject.SetActive( false );
				openMatchButton.isDisabled = true;
			}
			twoPlayersTween.gameObject.SetActive( false );
			
			base.OnStart ();
			
			PanelsKeyController.ActivePanel( "MatchScreen", defaultButton, null );
			
			// Loaded by the tournament button, the scene opens the world map's tournament choice.
			if( WorldMapScreen.isChoosingTournament )
			{
				worldMapScreen.Show();
			}
			
			// Seeds the session record with the profile's current experience, level and highest
			// tournament rank.
			GameSessionDataRecord.Init( UserData.playerProfile.exp, UserData.playerProfile.level, UserData.tournamentProgression.highestRank );
			
			NavigationMenu.current.ShowRateDialog();
			
			// The restore button shows only when the internet is reachable and iOS transactions
			// are not yet restored.
			bool active = BillingController.Instance.isInternetReachable && !BillingController.Instance.IsRestoredIOSTransactions();
			
			if ( btnIOSRestore != null ) btnIOSRestore.SetActive( active );	

		}
	
		protected   override void UpdateScreen ()
		{
			base.UpdateScreen ();
			PanelsKeyController.UpdateUIAction();
		}
	
		public void OnClickRestoreIOSPurchase ( Object sender )
		{
			// The button is hidden only when the restore returns true; otherwise it stays for
			// another try.
			bool restoreDone = NavigationMenu.current.RestoreIOSPurchases();
			if( restoreDone )
			{
				if ( btnIOSRestore != null ) btnIOSRestore.SetActive( false );	
			}
		}
		
		public override void ChangeScreen (  string screenName )
		{
			// Every screen change from this screen, including those in GoToPlayScreen, also hides
			// the Facebook connect dialog.
			base.ChangeScreen ( screenName );
			navigationMenu.HideFacebookConnectDialog();
		}

		public void OnClickButtonMatchMode (UnityEngine.Object p_sender)
		{
			navigationMenu.CloseOptionsWindow( null );
			// Clears the static opponent flag before the controls screen opens.
			ControlsScreen.selectedOpponent = false;
			ChangeScreen("ControlsScreen");
		}
}
