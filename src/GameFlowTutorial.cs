/*
 * Extends the match flow manager to run a staged in-match tutorial against an AI opponent tuned to
 * return easy balls. Lessons run in a fixed order: move, serve, normal shot, top spin, back spin,
 * side spin (marked done at start), power shot, then net play. They are driven by ball contacts in
 * BallBounced, per-frame checks in UpdateScreen and the net-play toggles. Each lesson's progress
 * lives in paired isDoing/isFinish flags on TutorialControl. This class adds a gate,
 * isAllowNextTutorial, reopened by point or game resets, and a freeze, isStopTimeForTutorial,
 * which holds Time.timeScale at 0 until the player presses an input; the options, help and forfeit
 * overrides re-apply that freeze when they close.
 */
using System;
using UnityEngine;
using com.braravan.gamecontroller;

public class GameFlowTutorial : GameFlowManager
{
    //Custom Member Variables
    [SerializeField]
    private TutorialControl tutorialControl;

    /// <summary>
    /// Starts true, is recomputed in OnStart and is cleared once by FinishTutorialMode; most hooks
    /// below do nothing tutorial-related once it is false.
    /// </summary>
    private bool isTutorialMatch = true;

    /// <summary>
    /// Cached in OnStart with an as-cast of player, so it is null when the player is not a
    /// TennisHuman.
    /// </summary>
    private TennisHuman tennisHuman;

    /// <summary>
    /// Gate for starting the next lesson: opened by ResetGame on a point or game and by the
    /// finished serve lesson, closed by every ShowingTutorial method, so at most one lesson is
    /// started per point.
    /// </summary>
    private bool isAllowNextTutorial;

    /// <summary>
    /// True while a lesson prompt has frozen time; UpdateScreen clears it on the first listed
    /// input.
    /// </summary>
    private bool isStopTimeForTutorial;

    /// <summary>
    /// Set when the options or forfeit dialog opens during a freeze, so UpdateScreen ignores clicks
    /// meant for the dialog instead of unfreezing behind it.
    /// </summary>
    private bool isSettingDialogOpen;

    /// <summary>
    /// ShowPowerShotGlow indexes entries 0 to 2, so this array needs at least three objects.
    /// </summary>
    [SerializeField]
    private GameObject[ ] tutorialPowerShotGlow;

    #region Implement GameFlowManager

    //Overrided
    protected override void OnStart ( )
    {
        {
            // These overwrite the stored match info ahead of the base start for every match using
            // this flow, tutorial or not.
            UserData.matchInfo.stadiumType = StadiumType.Default;
            UserData.matchInfo.courtType = CourtType.Grass;
        }

        base.OnStart ( );

        // ScoreData reads these through setsPerMatch and gamesPerSet: with one set, match over
        // needs sets > 0.5, so the first set won ends the match, and a set is decided once the two
        // sides' games total 3.
        GameConfig.SETS_PER_MATCH = 1;
        GameConfig.GAMES_PER_SET = 3;

        ( opponent as TennisAI ).chanceToReturnBallCenterCourt = 1f;
        ( opponent as TennisAI ).chanceToReturnBallNearOpponent = 1f;
        ( opponent as TennisAI ).returnBallNearOpponentRadius = 0.3f;

        tennisHuman = player as TennisHuman;
        // Only a Tutorial match type runs lessons; other types keep the opponent tuning and short
        // format set above.
        isTutorialMatch = UserData.matchInfo.matchType == MatchType.Tutorial;

        if ( isTutorialMatch == true )
        {
            // All input starts off; DoneNewGameAnnoucement later enables movement only, for the
            // move lesson.
            InputEnabled = false;
            tennisHuman.allowInputShot = false;
            tennisHuman.allowInputMove = false;

            // Pre-finishing side spin makes BallBounced's lesson chain pass straight from back
            // spin to power shot.
            tutorialControl.isFinishTutorialSideSpin = true;

            // On a game controller every lesson except the move lesson is marked finished, so
            // OnFinishTutorialMoveJoystick then finds the serve done and calls FinishTutorialMode;
            // the glow is set here because HideTutorialPowerShot, which would otherwise set it,
            // never runs.
            if ( UserData.controls == ControlScheme.GameController )
            {
                if ( !ControllerWrapper.Instance.IsSupportButton ( ControllerButton.Y ) )
                {
                    tutorialControl.isFinishTutorialBackSpin = true;
                }

                tutorialControl.isFinishTutorialServe = true;
                tutorialControl.isFinishTutorialNormalShot = true;
                tutorialControl.isFinishTutorialSideSpin = true;
                tutorialControl.isFinishTutorialTopSpin = true;
                tutorialControl.isFinishTutorialBackSpin = true;
                tutorialControl.isFinishTutorialPowerShot = true;
                tutorialControl.isFinishTutorialNetPlay = true;

                ShowPowerShotGlow ( );
            }
        }
    }

    protected override void DoneNewGameAnnoucement ( )
    {
        base.DoneNewGameAnnoucement ( );

        // Runs after each new-game announcement but only starts the move lesson while it is
        // unfinished: the opponent is frozen and the player may move but not hit.
        if ( isTutorialMatch == true && tutorialControl.isFinishTutorialMoveJoystick == false )
        {
            isAllowNextTutorial = false;
            opponent.InputEnabled = false;

            InputEnabled = true;
            tennisHuman.allowInputShot = false;
            tennisHuman.allowInputMove = true;

            tutorialControl.gameObject.SetActive ( true );

            tutorialControl.isDoingTutorialMoveJoystick = true;
            // The flag picks the controller or touch version of the prompt.
            tutorialControl.ShowTutorialMoveJoystick ( UserData.controls == ControlScheme.GameController );
            tutorialControl.ShowTutorialAccuracyTarget ( );
        }
    }

    protected override void ResetGame ( ResetRules rule )
    {
        base.ResetGame ( rule );

        // closed comes from the base class; after it, or outside a tutorial, resets leave lesson
        // state alone.
        if ( closed == true || isTutorialMatch == false )
        {
            return;
        }

        // A finished point or game reopens the gate, and clearing the spin isDoing flags lets
        // BallBounced show an unfinished spin lesson again on the next rally.
        if ( rule == ResetRules.Point || rule == ResetRules.Game )
        {
            isAllowNextTutorial = true;

            tutorialControl.isDoingTutorialSideSpin = false;
            tutorialControl.isDoingTutorialTopSpin = false;
            tutorialControl.isDoingTutorialBackSpin = false;
        }
    }

    //Add new
    protected override void UpdateScreen ( )
    {
        base.UpdateScreen ( );

        if ( closed == true )
        {
            return;
        }

        if ( isTutorialMatch == true )
        {
            // Move lesson phase: any press of the on-screen joystick or a nonzero controller axis
            // completes it.
            if ( tutorialControl.isFinishTutorialMoveJoystick == false )
            {
                if ( tutorialControl.isDoingTutorialMoveJoystick == true )
                {
                    if ( joystickControl.isPress == true ||
                         ControllerWrapper.Instance.GetAxis_Horizontal ( ) != 0 ||
                         ControllerWrapper.Instance.GetAxis_Vertical ( ) != 0 )
                    {
                        // Flipping both flags now makes this branch fire once; the prompt is
                        // hidden 1.5 seconds later by OnFinishTutorialMoveJoystick.
                        tutorialControl.isDoingTutorialMoveJoystick = false;
                        tutorialControl.isFinishTutorialMoveJoystick = true;

                        Invoke ( "OnFinishTutorialMoveJoystick", 1.5f );
                    }
                }
            }
            else
            {
                // The power lesson completes as soon as either power-shot value is positive;
                // clearing firstTimePowerShot makes the glow shown by HideTutorialPowerShot switch
                // to entries 1 and 2.
                if ( tutorialControl.isDoingTutorialPowerShot == true )
                {
                    if ( tennisHuman.powerShotOffensive > 0f || tennisHuman.powerShotDefensive > 0f )
                    {
                        tutorialControl.isFinishTutorialPowerShot = true;
                        StorageControl.Instance.firstTimePowerShot = false;

                        HideTutorialPowerShot ( );
                    }
                }
                else if ( tutorialControl.isFinishTutorialPowerShot == false &&
                          tutorialControl.isDoingTutorialPowerShot == false &&
                          tennisHuman.powerMeter > 30 )
                {
                    // Before the power lesson the meter is clamped every frame, e.g. 45 becomes
                    // 30; ShowingTutorialPowerShot later fills it for the lesson.
                    tennisHuman.SetPowerMeter ( 30 );
                }
            }

            // While a lesson freeze is active and no dialog is open, either mouse button, the
            // active button, A, Y, RB, X or LB pressed this frame, or RT held, resumes time.
            if ( isSettingDialogOpen == false && isStopTimeForTutorial == true )
            {
                if ( Input.GetMouseButtonDown ( 0 ) ||
                     Input.GetMouseButtonDown ( 1 ) ||
                     ControllerWrapper.Instance.GetButtonDown_Active ( ) ||
                     ControllerWrapper.Instance.GetButtonDown ( ControllerButton.A ) ||
                     ControllerWrapper.Instance.GetButtonDown ( ControllerButton.Y ) ||
                     ControllerWrapper.Instance.GetButtonDown ( ControllerButton.RB ) ||
                     ControllerWrapper.Instance.GetButtonDown ( ControllerButton.X ) ||
                     ControllerWrapper.Instance.GetButton ( ControllerButton.RT ) ||
                     ControllerWrapper.Instance.GetButtonDown ( ControllerButton.LB ) )
                {
                    Time.timeScale = 1f;
                    isStopTimeForTutorial = false;
                }
            }
            else if ( isStopTimeForTutorial == false &&
                      tutorialControl.isDoingTutorialNormalShot == true &&
                      tennisHuman.canHitBall == true )
            {
                // The normal-shot lesson completes once time is running again and the player is
                // able to hit the ball.
                tutorialControl.isFinishTutorialNormalShot = true;

                HideTutorialNormalShot ( );
            }
        }
    }

    //Custom Action
    private void OnFinishTutorialMoveJoystick ( )
    {
        tutorialControl.isFinishTutorialMoveJoystick = true;
        tutorialControl.HideTutorialMoveJoystick (
            UserData.controls == ControlScheme.GameController );

        // Touch players continue to the serve lesson; with a controller the serve is pre-finished,
        // so the tutorial ends here.
        if ( tutorialControl.isFinishTutorialServe == false )
        {
            tutorialControl.ShowTutorialServe ( );
        }
        else
        {
            FinishTutorialMode ( );
        }

        // Shooting is enabled so the player can serve; movement was already enabled for the move
        // lesson.
        tennisHuman.allowInputShot = true;
    }

    //Override
    public override void BallBounced ( Vector3 position, int collidedWithLayer )
    {
        base.BallBounced ( position, collidedWithLayer );

        if ( isTutorialMatch == false )
        {
            return;
        }

        if ( gameFlow == null )
        {
            return;
        }

        // Contacts after the ball is out or the match has ended do not drive lessons.
        if ( gameFlow.gameState == GameFlowStates.BallOut ||
             gameFlow.gameState == GameFlowStates.End )
        {
            return;
        }

        // Only contacts reported on playerLayer advance the tutorial.
        if ( collidedWithLayer == playerLayer )
        {
            // A hit on positive z is the opponent's, sending the ball to the player's half; any
            // other hit is the player's.
            bool isPlayerSide = position.z > 0;

            // The serve's hit has just moved play from Service to PostService.
            if ( gameFlow.gameState == GameFlowStates.PostService )
            {
                // The player's serve completes the serve lesson and unlocks the rally lessons.
                if ( isPlayerSide == false && tutorialControl.isFinishTutorialServe == false )
                {
                    // The serve lesson completes and opens the gate for the first rally lesson.
                    tutorialControl.isFinishTutorialServe = true;
                    tutorialControl.HideTutorialServe ( );
                    tutorialControl.HideTutorialAccuracyTarget ( );
                    isAllowNextTutorial = true;
                }
            }
            else
            {
                // When the ball comes to the player and the gate is open, the first unfinished
                // lesson in the order normal, top spin, back spin, side spin, power is started;
                // isDoing is set before the 0.3-second Invoke so later contacts cannot queue a
                // second prompt, and the ShowingTutorial method then freezes time and closes the
                // gate.
                if ( isPlayerSide == true && isAllowNextTutorial == true )
                {
                    if ( tutorialControl.isFinishTutorialNormalShot == false )
                    {
                        if ( tutorialControl.isDoingTutorialNormalShot == false )
                        {
                            tutorialControl.isDoingTutorialNormalShot = true;
                            Invoke ( "ShowingTutorialNormalShot", 0.3f );
                        }
                    }
                    else if ( tutorialControl.isFinishTutorialTopSpin == false )
                    {
                        if ( tutorialControl.isDoingTutorialTopSpin == false )
                        {
                            tutorialControl.isDoingTutorialTopSpin = true;
                            Invoke ( "ShowingTutorialTopSpin", 0.3f );
                        }
                    }
                    else if ( tutorialControl.isFinishTutorialBackSpin == false )
                    {
                        if ( tutorialControl.isDoingTutorialBackSpin == false )
                        {
                            tutorialControl.isDoingTutorialBackSpin = true;
                            Invoke ( "ShowingTutorialBackSpin", 0.3f );
                        }
                    }
                    else if ( tutorialControl.isFinishTutorialSideSpin == false )
                    {
                        if ( tutorialControl.isDoingTutorialSideSpin == false )
                        {
                            tutorialControl.isDoingTutorialSideSpin = true;
                            Invoke ( "ShowingTutorialSideSpin", 0.3f );
                        }
                    }
                    else if ( tutorialControl.isFinishTutorialPowerShot == false &&
                              tutorialControl.isDoingTutorialPowerShot == false )
                    {
                        tutorialControl.isDoingTutorialPowerShot = true;
                        Invoke ( "ShowingTutorialPowerShot", 0.3f );
                    }
                }
                else if ( isPlayerSide == false )
                {
                    // The player's own shot: grade whichever spin lesson is in progress using the
                    // spin just applied.
                    if ( tutorialControl.isDoingTutorialNormalShot == true )
                    {
                        // Do this in something //
                    }
                    else if ( tutorialControl.isDoingTutorialTopSpin == true )
                    {
                        OnPlayerFinishSwipeShot ( tennisHuman.spin );
                    }
                    else if ( tutorialControl.isDoingTutorialBackSpin == true )
                    {
                        OnPlayerFinishSwipeShot ( tennisHuman.spin );
                    }
                    else if ( tutorialControl.isDoingTutorialSideSpin == true )
                    {
                        OnPlayerFinishSwipeShot ( tennisHuman.spin );
                    }
                    else if ( isAllowNextTutorial == true &&
                              tutorialControl.isFinishTutorialPowerShot == true &&
                              tutorialControl.isFinishTutorialNetPlay == false &&
                              tutorialControl.isDoingTutorialNetPlay == false )
                    {
                        // After the power lesson, the player's next shot starts net play, except
                        // on a controller without an LB button, where net play is marked done and
                        // the tutorial ends at once.
                        if ( UserData.controls == ControlScheme.GameController &&
                             ControllerWrapper.Instance.IsSupportButton ( ControllerButton.LB ) == false )
                        {
                            tutorialControl.isFinishTutorialNetPlay = true;

                            HideTutorialNetPlay ( );
                            FinishTutorialMode ( );
                        }
                        else
                        {
                            ShowingTutorialNetPlay ( );
                        }
                    }
                }
            }
        }
    }

    //Add new
    protected override void BallWentOut ( BallPlayerCollision winner )
    {
        base.BallWentOut ( winner );

        // An out ball hides the top-spin, side-spin or power lesson in progress, which also
        // resumes time; normal-shot and back-spin prompts stay as they are.
        if ( tutorialControl.isDoingTutorialTopSpin == true )
        {
            HideTutorialTopSpin ( );
        }
        else if ( tutorialControl.isDoingTutorialSideSpin == true )
        {
            HideTutorialSideSpin ( );
        }
        else if ( tutorialControl.isDoingTutorialPowerShot == true )
        {
            HideTutorialPowerShot ( );
        }
    }

    //Override
    public override void ToogleNetPlayActive ( UnityEngine.Object sender )
    {
        // During the tutorial, before the net-play lesson, both net-play buttons are hidden and
        // the base toggle is skipped.
        if ( ( isTutorialMatch == true ) && ( tutorialControl.isDoingTutorialNetPlay == false ) )
        {
            netPlayButtonActive.SetActive ( false );
            netPlayButtonInactive.SetActive ( false );

            return;
        }

        base.ToogleNetPlayActive ( sender );

        // A null sender is the internal call from ShowingTutorialNetPlay; only a real button press
        // finishes the lesson.
        if ( tutorialControl.isDoingTutorialNetPlay == true && sender != null )
        {
            tutorialControl.isFinishTutorialNetPlay = true;

            HideTutorialNetPlay ( );
            FinishTutorialMode ( );
        }
    }

    //Override
    public override void ToogleNetPlayInactive ( UnityEngine.Object sender )
    {
        // ShowingTutorialNetPlay sets isDoingTutorialNetPlay before calling this, so that call
        // passes this guard and reaches the base toggle.
        if ( ( isTutorialMatch == true ) && ( tutorialControl.isDoingTutorialNetPlay == false ) )
        {
            netPlayButtonActive.SetActive ( false );
            netPlayButtonInactive.SetActive ( false );

            return;
        }

        base.ToogleNetPlayInactive ( sender );

        if ( tutorialControl.isDoingTutorialNetPlay == true && sender != null )
        {
            tutorialControl.isFinishTutorialNetPlay = true;

            HideTutorialNetPlay ( );
            FinishTutorialMode ( );
        }
    }

    //Add new
    public override void ToogleNetPlay ( bool p_isPlayer1 )
    {
        base.ToogleNetPlay ( p_isPlayer1 );

        // Net play toggled through this overload also completes the lesson, but only while it is
        // in progress and unfinished.
        if ( tutorialControl.isFinishTutorialNetPlay == false &&
             tutorialControl.isDoingTutorialNetPlay == true )
        {
            tutorialControl.isFinishTutorialNetPlay = true;

            HideTutorialNetPlay ( );
            FinishTutorialMode ( );
        }
    }

    //Override
    public override void PlayerDoPowerShot ( UnityEngine.Object sender )
    {
        base.PlayerDoPowerShot ( sender );

        // Firing the power shot during its lesson unfreezes time even if UpdateScreen has not yet
        // seen an input.
        if ( tutorialControl.isDoingTutorialPowerShot == true &&
             tennisHuman.powerShotReady == true &&
             tennisHuman.canHitBall == true )
        {
            Time.timeScale = 1f;
        }
    }

    //Custom Action
    public virtual void OnPlayerFinishSwipeShot ( Vector2 p_spin )
    {
        // Each branch hides the prompt, which clears isDoing and resumes time, then either
        // finishes the lesson or sets isDoing back to retry: with top spin, a spin of (0, 0.8)
        // passes, while (0, 0.3) leaves isDoing true, so the next shot is graded again without a
        // prompt until ResetGame clears it; the gate stays closed either way until the point ends.
        if ( tutorialControl.isDoingTutorialTopSpin == true )
        {
            HideTutorialTopSpin ( );

            if ( p_spin.y > 0.5f )
            {
                tutorialControl.isFinishTutorialTopSpin = true;
            }
            else
            {
                tutorialControl.isDoingTutorialTopSpin = true;
            }
        }
        else if ( tutorialControl.isDoingTutorialBackSpin == true )
        {
            HideTutorialBackSpin ( );

            // Back spin needs a downward swipe stronger than 1.5, e.g. y of -2 passes and -1 does
            // not.
            if ( p_spin.y < -1.5f )
            {
                tutorialControl.isFinishTutorialBackSpin = true;
            }
            else
            {
                tutorialControl.isDoingTutorialBackSpin = true;
            }
        }
        else if ( tutorialControl.isDoingTutorialSideSpin == true )
        {
            HideTutorialSideSpin ( );

            // Side spin passes on more than 1.5 in either direction, e.g. x of 2 or -2.
            if ( p_spin.x > 1.5f || p_spin.x < -1.5f )
            {
                tutorialControl.isFinishTutorialSideSpin = true;
            }
            else
            {
                tutorialControl.isDoingTutorialSideSpin = true;
            }
        }
    }

    //Custom Action
    private void ShowingTutorialNormalShot ( )
    {
        // Each ShowingTutorial method follows this pattern: freeze time, mark the freeze, close
        // the gate, mark the lesson in progress, then show its prompt.
        Time.timeScale = 0f;
        isStopTimeForTutorial = true;
        isAllowNextTutorial = false;

        tutorialControl.isDoingTutorialNormalShot = true;

        tutorialControl.ShowTutorialNormalShot ( );
    }

    private void HideTutorialNormalShot ( )
    {
        // Each HideTutorial method resumes time and clears its lesson's isDoing flag, leaving the
        // isFinish flag to the caller.
        Time.timeScale = 1f;

        tutorialControl.isDoingTutorialNormalShot = false;

        tutorialControl.HideTutorialNormalShot ( );
    }

    private void ShowingTutorialSideSpin ( )
    {
        Time.timeScale = 0f;
        isStopTimeForTutorial = true;
        isAllowNextTutorial = false;

        tutorialControl.isDoingTutorialSideSpin = true;

        tutorialControl.ShowTutorialSideSpin ( );
        // The lesson gives the player a side-spin stat of 50 while it is shown.
        tennisHuman.Stats.assign.sideSpin = 50;
    }

    private void HideTutorialSideSpin ( )
    {
        Time.timeScale = 1f;

        tutorialControl.isDoingTutorialSideSpin = false;

        tutorialControl.HideTutorialSideSpin ( );
    }

    private void ShowingTutorialTopSpin ( )
    {
        Time.timeScale = 0f;
        isStopTimeForTutorial = true;
        isAllowNextTutorial = false;

        tutorialControl.isDoingTutorialTopSpin = true;

        tutorialControl.ShowTutorialTopSpin ( );
        // The lesson gives the player a top-spin stat of 50 while it is shown.
        tennisHuman.Stats.assign.topSpin = 50;
    }

    private void HideTutorialTopSpin ( )
    {
        Time.timeScale = 1f;

        tutorialControl.isDoingTutorialTopSpin = false;

        tutorialControl.HideTutorialTopSpin ( );
    }

    private void ShowingTutorialBackSpin ( )
    {
        Time.timeScale = 0f;
        isStopTimeForTutorial = true;
        isAllowNextTutorial = false;

        tutorialControl.isDoingTutorialBackSpin = true;

        tutorialControl.ShowTutorialBackSpin ( );
        // The lesson gives the player a back-spin stat of 50 while it is shown.
        tennisHuman.Stats.assign.backSpin = 50;
    }

    private void HideTutorialBackSpin ( )
    {
        Time.timeScale = 1f;

        tutorialControl.isDoingTutorialBackSpin = false;

        tutorialControl.HideTutorialBackSpin ( );
    }

    private void ShowingTutorialPowerShot ( )
    {
        Time.timeScale = 0f;
        isStopTimeForTutorial = true;
        isAllowNextTutorial = false;

        tutorialControl.isDoingTutorialPowerShot = true;

        // Filling the meter lets the power shot be used at once; the 30 clamp in UpdateScreen
        // stops applying while this lesson is in progress.
        player.MaxOutPowerMeter ( 1.0f );
        tutorialControl.ShowTutorialPowerShot ( );
    }

    private void HideTutorialPowerShot ( )
    {
        Time.timeScale = 1f;

        tutorialControl.isDoingTutorialPowerShot = false;

        tutorialControl.HideTutorialPowerShot ( );
        // If the lesson was hidden by an out ball rather than completed, firstTimePowerShot is
        // still true and the first glow stays shown.
        ShowPowerShotGlow ( );
    }

    private void ShowingTutorialNetPlay ( )
    {
        tutorialControl.isDoingTutorialNetPlay = true;

        tutorialControl.ShowTutorialNetPlay ( );
        // Unlike the other lessons this one does not freeze time; the null sender shows the
        // net-play buttons through the base toggle without finishing the lesson.
        ToogleNetPlayInactive ( null );
    }

    private void HideTutorialNetPlay ( )
    {
        tutorialControl.isDoingTutorialNetPlay = false;

        tutorialControl.HideTutorialNetPlay ( );
    }

    private void FinishTutorialMode ( )
    {
        // Guarded so the hand-back runs once: later callers return here.
        if ( isTutorialMatch == false )
        {
            return;
        }

        isTutorialMatch = false;

        ( opponent as TennisAI ).chanceToReturnBallCenterCourt = 0.5f;
        ( opponent as TennisAI ).chanceToReturnBallNearOpponent = 1f;
        ( opponent as TennisAI ).returnBallNearOpponentRadius = 0.3f;

        Time.timeScale = 1f;
        tennisHuman.allowInputShot = true;
        tennisHuman.allowInputMove = true;

        tutorialControl.gameObject.SetActive ( false );
    }

    //Override
    public override void OptionsOpened ( UnityEngine.Object sender )
    {
        base.OptionsOpened ( sender );

        // Opening options while frozen records the dialog so UpdateScreen's input check cannot
        // unfreeze behind it.
        if ( Time.timeScale == 0f )
        {
            isSettingDialogOpen = true;
        }
    }

    //Override
    public override void OptionsClosed ( UnityEngine.Object sender )
    {
        base.OptionsClosed ( sender );

        // A null sender, or the reverse tween while the forfeit panel sits beyond x = 500, counts
        // as the dialog having closed; the help or lesson freeze is then re-applied.
        if ( sender == null ||
             ( ( sender as TweenPosition ).direction == AnimationOrTween.Direction.Reverse &&
               forfeitPanel.transform.localPosition.x > 500f ) )
        {
            isSettingDialogOpen = false;

            if ( isHelpDialogShowing == true || isStopTimeForTutorial == true )
            {
                Time.timeScale = 0f;
            }
        }

        // Checked last, so a forfeit always leaves time running regardless of any freeze restored
        // above.
        if ( forfeit == true )
        {
            Time.timeScale = 1f;
        }
    }

    //Override
    public override void OnClickButtonHelp ( UnityEngine.Object sender )
    {
        base.OnClickButtonHelp ( sender );
    }

    //Override
    public override void CloseControllerHelpWindow ( UnityEngine.Object sender )
    {
        base.CloseControllerHelpWindow ( sender );

        // After the help window closes, an open dialog or lesson freeze puts time back at 0, and a
        // forfeit then overrides it to 1.
        if ( isSettingDialogOpen == true || isStopTimeForTutorial == true )
        {
            Time.timeScale = 0f;
        }

        if ( forfeit == true )
        {
            Time.timeScale = 1f;
        }
    }

    //Override
    public override void ForfeitButtonPressed ( UnityEngine.Object sender )
    {
        base.ForfeitButtonPressed ( sender );

        // Same bookkeeping as OptionsOpened, for the forfeit dialog.
        if ( Time.timeScale == 0f )
        {
            isSettingDialogOpen = true;
        }
    }

    //Override
    public override void ForfeitPanelFinished ( UnityEngine.Object sender )
    {
        base.ForfeitPanelFinished ( sender );

        // Reverse direction with time running means the forfeit panel has closed; the lesson
        // freeze is restored, and a forfeit again overrides it below.
        if ( forfeitPanel.direction == AnimationOrTween.Direction.Reverse && Time.timeScale > 0f )
        {
            isSettingDialogOpen = false;

            if ( isStopTimeForTutorial == true )
            {
                Time.timeScale = 0f;
            }
        }

        if ( forfeit == true )
        {
            Time.timeScale = 1f;
        }
    }

    //Custom Action
    public void ShowPowerShotGlow ( )
    {
        // Entry 0 is the glow before the first power shot; entries 1 and 2 replace it afterwards.
        if ( StorageControl.Instance.firstTimePowerShot == true )
        {
            tutorialPowerShotGlow [ 0 ].SetActive ( true );
            tutorialPowerShotGlow [ 1 ].SetActive ( false );
            tutorialPowerShotGlow [ 2 ].SetActive ( false );
        }
        else
        {
            tutorialPowerShotGlow [ 0 ].SetActive ( false );
            tutorialPowerShotGlow [ 1 ].SetActive ( true );
            tutorialPowerShotGlow [ 2 ].SetActive ( true );
        }
    }

    #endregion
}
