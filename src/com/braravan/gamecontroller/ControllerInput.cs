/*
 * Keeps a table of up to PLAYERS_MAX game controllers and answers per-player axis, button, stick
 * and trigger queries from it, using each slot's PlayerController map to turn them into Unity axis
 * names or KeyCodes. UpdateControllers rebuilds the table from Input.GetJoystickNames at most once
 * every plugCheckInterval seconds, creating or remapping PlayerController objects through
 * ControllerUtils. It can also scan each slot and, in single-player mode, try every detected map
 * on slot 0 until one responds. The query methods only read the shared static fields
 * controllerNames, controllerCount, mapTypes and playerControllers, so they return 0, false or
 * Vector2.zero until UpdateControllers has run at least once. Player enums are 1-based and slots
 * are 0-based, and GetJoystick and GetTrigger apply the deadzone and trigger settings on top of
 * raw axes.
 */
using UnityEngine;

namespace com.braravan.gamecontroller {

    /// <summary>
    /// Input API for retrieving game controller input.
    /// </summary>
    public class ControllerInput {

        /// <summary>Maximum number of supported players.</summary>
        public const int PLAYERS_MAX = 8;

        // Improve performance by checking for controllers only every X seconds
        public static float plugCheckInterval = 3f;
        /// <summary>
        /// A negative value marks that no check has happened yet, so the first UpdateControllers
        /// call scans immediately, whatever plugCheckInterval says.
        /// </summary>
        private static float lastPlugCheckTime = -1;


        /// <summary>Scan for new buttons continuously?</summary>
        public static bool scanContinuously;

        /// <summary>Deadzone radius</summary>
        public static float deadzoneRadius = 0.25f;

        /// <summary>Trigger activation threshold</summary>
        public static float triggerThreshold = 0.1f;

        /// <summary>The platform</summary>
        public static ControllerPlatform platform;

        /// <summary>The deadzone type.</summary>
        public static DeadzoneType deadzoneType = DeadzoneType.CircularClip;

        /// <summary>Xbox360 Wireless on android specific option: Treat the DPad as the L joystick? This is necessary for easy navigation of menus</summary>
        public static bool XBOX360W_ANDROID_DPAD;

        /// <summary>Is this a device that is specifically made by Amazon?</summary>
        public static bool isAmazonDevice = true;

        /// <summary>Game has only 1 player who may be able to work both the L joystick and the D pad?</summary>
        public static bool secureSinglePlayerMap;

        /// <summary>The Android bluetooth HID device in use.</summary>
        public static AndroidBluetoothDevice BT_HID_Device = AndroidBluetoothDevice.MogaPro;


        /// <summary>List of detected controller names</summary>
        public static string[] controllerNames;

        /// <summary>List of controller map types</summary>
        public static ControllerMapType[] mapTypes;

        /// <summary>List of player controllers</summary>
        public static PlayerController[] playerControllers;

        /// <summary>Total number of detected controllers</summary>
        public static int controllerCount;

        /// <summary>
        /// Picks the ControllerPlatform from the Unity runtime; runtimes not listed, such as Linux,
        /// leave platform at the enum's default value. Sizes both slot arrays to PLAYERS_MAX and
        /// sets every map type to None. controllerNames stays null and every playerControllers
        /// entry stays null until UpdateControllers fills them.
        /// </summary>
        static ControllerInput() {

            switch( Application.platform ) {

                case RuntimePlatform.OSXPlayer:
                    platform = ControllerPlatform.MacOS;
                    break;

                case RuntimePlatform.OSXEditor:
                    platform = ControllerPlatform.MacOS;
                    break;

                case RuntimePlatform.WindowsPlayer:
                    platform = ControllerPlatform.Windows;
                    break;

                case RuntimePlatform.WindowsEditor:
                    platform = ControllerPlatform.Windows;
                    break;

                case RuntimePlatform.Android:
                    platform = ControllerPlatform.Android;
                    break;

                case RuntimePlatform.IPhonePlayer:
                    platform = ControllerPlatform.iOS;
                    break;

            }

            // Every loop and bounds check below relies on both arrays having exactly PLAYERS_MAX
            // entries.
            playerControllers = new PlayerController[ PLAYERS_MAX ];
            mapTypes          = new ControllerMapType[ PLAYERS_MAX ];

            for( int i = 0; i < PLAYERS_MAX; i++ ) {
                mapTypes[ i ] = ControllerMapType.None;
            }

        }

        /// <summary>
        /// Refreshes the slot table on the plug-check timer, then runs per-slot scanning and
        /// single-player map confirmation on every call. The query methods only see changes to the
        /// table after this method has run.
        /// </summary>
        public static void UpdateControllers() {

            // Check to see if any new controllers have been plugged in or unplugged
            if( Time.realtimeSinceStartup - lastPlugCheckTime > plugCheckInterval || lastPlugCheckTime < 0 ) {

                // The timestamp is taken before any work, so the next check is due
                // plugCheckInterval seconds from now. realtimeSinceStartup is not scaled by
                // Time.timeScale, so plug detection keeps running while the game is paused.
                lastPlugCheckTime = Time.realtimeSinceStartup;

                // Get any connected controllers
                controllerNames = Input.GetJoystickNames();

                // If Unity returns null, the else branch clears the whole table; an empty array
                // instead gives controllerCount 0 and resets every map type in the loop further
                // down.
                if( controllerNames != null ) {

                    // Slots 0 to controllerCount - 1 follow the order of the names Unity reports;
                    // names past PLAYERS_MAX get no slot.
                    // A pad's slot, and therefore its player, can shift when another pad is
                    // plugged in or removed.
                    controllerCount = Mathf.Min( controllerNames.Length, PLAYERS_MAX );

                    // Each pass derives slot i from name i. For example, with three names and
                    // PLAYERS_MAX 8, slots 0 to 2 are filled or updated and slots 3 to 7 fall to
                    // the reset loop.
                    for( int i = 0; i < controllerCount; i++ ) {

                        // The map type is recomputed from the name on every plug check, so a
                        // different pad appearing in the same slot is detected by a map-type
                        // change.
                        mapTypes[ i ] = ControllerUtils.FindMapType( platform, controllerNames[ i ] );
                        // Slot i is reported as player enum value i + 1. GetAxis and GetButton
                        // subtract 1 to get back to the slot.
                        ControllerPlayerIndex pIndex = (ControllerPlayerIndex)( i + 1 );

                        // Controller already exists and may need to be remapped
                        if( playerControllers[ i ] != null ) {

                            // Map type has changed in this controller name
                            if( playerControllers[ i ].mapType != mapTypes[ i ] || playerControllers[ i ].player != pIndex ) {

                                // But we have a suspicious case for single player games
                                if( secureSinglePlayerMap && i == 0 && mapTypes[ i ] == ControllerMapType.Unknown && playerControllers[ i ].mapConfirmed ) {
                                    // Keeps slot 0's confirmed mapping when its name now resolves
                                    // to Unknown in single-player mode. The continue skips only
                                    // this slot's remap and axis reset; later slots are still
                                    // processed.
                                    continue;
                                }

                                // An existing object is reused and rebound, then remapped, so
                                // nothing holding a reference to it is left pointing at a stale
                                // object.
                                playerControllers[ i ].SetController( pIndex, mapTypes[ i ], controllerNames[ i ] );
                                ControllerUtils.MapController( playerControllers[ i ] );

                                // Full refresh of joystick input on map type change
                                Input.ResetInputAxes();

                            }

                        }
                        else {
                            // A slot seen for the first time gets a new PlayerController, mapped
                            // immediately so queries in the same frame can use it.
                            playerControllers[ i ] = new PlayerController( pIndex, mapTypes[ i ], controllerNames[ i ] );
                            ControllerUtils.MapController( playerControllers[ i ] );

                            // Full refresh of joystick input on map type change
                            Input.ResetInputAxes();

                        }

                    }

                    // Reset anything outside the current controller count
                    for( int i = controllerCount; i < PLAYERS_MAX; i++ ) {
                        // Only the map type is cleared here; the PlayerController objects in these
                        // slots stay non-null. Queries cannot reach them because of the
                        // controllerCount bound, and if a pad returns to such a slot, the remap
                        // branch above reuses the object.
                        mapTypes[ i ] = ControllerMapType.None;
                    }

                }
                else {

                    // No controllers are plugged in
                    controllerCount = 0;
                    // With no name list, every slot object is dropped, including a confirmed
                    // single-player map, so the next detected pad is built fresh.
                    for( int i = 0; i < PLAYERS_MAX; i++ ) {
                        mapTypes[ i ]          = ControllerMapType.None;
                        playerControllers[ i ] = null;
                    }

                }

            }

            // Do scanning for new player input buttons
            if( scanContinuously && controllerCount > 0 ) {

                // Every slot below controllerCount is non-null after a non-null plug check,
                // because each one was either created or kept above. This uses the count from the
                // last check, not a fresh one.
                for( int i = 0; i < controllerCount; i++ ) {
                    playerControllers[ i ].ScanController();
                }

            }

            // Support for single player games
            if( secureSinglePlayerMap && playerControllers[ 0 ] != null && !playerControllers[ 0 ].mapConfirmed ) {
                // Repeated on every call until a try succeeds; each unconfirmed call remaps slot 0
                // once for every detected controller.
                playerControllers[ 0 ].mapConfirmed = SwitchSinglePlayerMap();
            }

        }

        /// <summary>
        /// Reset all cached input queries.
        /// </summary>
        public static void ResetInput() {

            // All axes should be reset
            Input.ResetInputAxes();

            // And any cached controller input
            for( int i = 0; i < playerControllers.Length; i++ ) {

                // Walks the whole array, not just controllerCount, so slots past the count that
                // still hold objects also have their caches reset; slots never filled are null and
                // skipped.
                if( playerControllers[ i ] != null ) {
                    playerControllers[ i ].ResetControllerCache();
                }

            }

        }

        /// <summary>
        /// Tries the name and map type of each detected slot in turn on slot 0's PlayerController,
        /// and tests after each mapping whether any axis or held button reads non-idle through
        /// player one. It returns true at the first map that responds and leaves slot 0 with that
        /// map. If none respond, slot 0 keeps the last map tried and false is returned. Because
        /// SetController also sets the player to i, a later plug check can find slot 0's player
        /// differing from its expected index and remap it, unless the single-player skip condition
        /// holds.
        /// </summary>
        private static bool SwitchSinglePlayerMap() {

            if( playerControllers[ 0 ] == null ) {
                return false;
            }

            // The loop runs from 1 to controllerCount inclusive and uses i - 1 as the slot. With
            // controllerCount 0 it does not run at all, and the method returns false.
            for( int i = 1; i <= controllerCount; i++ ) {

                ControllerPlayerIndex pIndex = (ControllerPlayerIndex)i;
                playerControllers[ 0 ].SetController( pIndex, mapTypes[ i - 1 ], controllerNames[ i - 1 ] );
                ControllerUtils.MapController( playerControllers[ 0 ] );

                // Queries go through player one because that reads playerControllers[0], which now
                // carries the candidate map. Any exact non-zero value counts, so even small stick
                // drift confirms a map.
                if( GetAxis( ControllerAxis.LX, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.LY, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.RX, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.RY, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.DX, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.DY, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.LT, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                if( GetAxis( ControllerAxis.RT, ControllerPlayerIndex.P01 ) != 0.0F ) {
                    return true;
                }

                // Press reads the held state, so a button held since before this call still
                // confirms the map.
                if( GetButton( ControllerButton.A, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.B, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.X, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.Y, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.LB, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.RB, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.L3, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.R3, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.START, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.SELECT, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

                if( GetButton( ControllerButton.SYSTEM, ControllerButtonState.Press, ControllerPlayerIndex.P01 ) ) {
                    return true;
                }

            }

            // Reached when slot 0 is non-null but no candidate map produced input, or when there
            // are no detected controllers.
            return false;
        }

        /// <summary>
        /// Get the value of a player's axis input. Some controllers must build axes from button layouts, which will always return 0 for axes not set in the controller map.
        /// </summary>
        /// <param name='p_axis'>
        /// Axis.
        /// </param>
        /// <param name='p_player'>
        /// Player.
        /// </param>
        public static float GetAxis( ControllerAxis p_axis, ControllerPlayerIndex p_player ) {

            // No controllers are plugged in
            if( controllerCount == 0 ) {
                // Checked before indexing, so queries made before the first UpdateControllers, or
                // with nothing plugged in, return 0.
                return 0;
            }

            // For example, a player enum value of 3 reads slot 2. Values of 0 or below give a
            // negative index and return 0 instead of throwing.
            int playerIndex = (int)p_player - 1;
            // This player does not have a controller plugged in
            if( playerIndex >= controllerCount || playerIndex < 0 ) {
                return 0;
            }

            PlayerController player = playerControllers[ playerIndex ];
            // Guards the case where a slot below controllerCount holds no object.
            if( player == null ) {
                return 0;
            }

            // Returns the raw mapped value; deadzones are not applied here, only in GetJoystick
            // and GetTrigger.
            return GetAxis_PlayerChecked( p_axis, player );
        }

        /// <summary>
        /// Expects a non-null player. It picks the Unity axis name and invert flag for the
        /// requested axis; for triggers and D-pad axes with no axis name, it builds the value from
        /// the mapped buttons instead.
        /// </summary>
        protected static float GetAxis_PlayerChecked( ControllerAxis p_axis, PlayerController p_player ) {

            string mapAxis = null;
            bool invert    = false;
            switch( p_axis ) {

                    #region LEFT ANALOG STICK
                case ControllerAxis.LX:
                    mapAxis = p_player.map_LX;
                    invert  = p_player.invert_LX;
                    break;

                case ControllerAxis.LY:
                    mapAxis = p_player.map_LY;
                    invert  = p_player.invert_LY;
                    break;
                    #endregion

                    #region RIGHT ANALOG STICK
                case ControllerAxis.RX:
                    mapAxis = p_player.map_RX;
                    invert  = p_player.invert_RX;
                    break;

                case ControllerAxis.RY:
                    mapAxis = p_player.map_RY;
                    invert  = p_player.invert_RY;
                    break;
                    #endregion

                    #region ANALOG TRIGGERS
                case ControllerAxis.LT:
                    mapAxis = p_player.map_LT;
                    invert  = p_player.invert_LT;

                    // Support for digital-analog buttons
                    if(mapAxis == null) {

                        // Uses the int-number GetButton overload, so an unmapped trigger button (a
                        // negative number) gives false and the value 0.
                        if( GetButton( p_player.mapB_LT, ControllerButtonState.Press ) ) {
                            return 1.0F;
                        }
                        // A digital trigger reads only 0 or 1, with nothing in between.
                        return 0;
                    }
                    break;

                case ControllerAxis.RT:
                    mapAxis = p_player.map_RT;
                    invert  = p_player.invert_RT;

                    // Support for digital-analog buttons
                    if(mapAxis == null) {

                        if( GetButton( p_player.mapB_RT, ControllerButtonState.Press ) ) {
                            return 1.0F;
                        }
                        return 0;
                    }
                    break;
                #endregion

                case ControllerAxis.DX:
                    mapAxis = p_player.map_DX;
                    invert  = p_player.invert_DX;

                    // Support for digital-analog buttons
                    if(mapAxis == null) {

                        // Left is tested before right, so pressing both gives -1. In the DY case
                        // below, up is tested first, so pressing up and down together gives 1.
                        if( GetButton( p_player.mapB_DL, ControllerButtonState.Press ) ) {
                            return -1.0F;
                        }

                        if( GetButton( p_player.mapB_DR, ControllerButtonState.Press ) ) {
                            return 1.0F;
                        }

                        return 0;
                    }
                    break;

                case ControllerAxis.DY:
                    mapAxis = p_player.map_DY;
                    invert  = p_player.invert_DY;

                    // Support for digital-analog buttons
                    if(mapAxis == null) {

                        if( GetButton( p_player.mapB_DU, ControllerButtonState.Press ) ) {
                            return 1.0F;
                        }

                        if( GetButton( p_player.mapB_DD, ControllerButtonState.Press ) ) {
                            return -1.0F;
                        }

                        return 0;
                    }
                    break;

                default:
                    // Unrecognised axes return 0 without reading any Unity axis.
                    return 0;

            }

            // No mapping for this axis
            if( mapAxis == null ) {
                // Only the sticks can arrive here with no name, because the trigger and D-pad
                // cases already returned when their name was null.
                return 0;
            }

            // Get the input axis value
            if( p_axis == ControllerAxis.LT || p_axis == ControllerAxis.RT ) {

                // The sign is flipped before range mapping, so RangeMapTriggerAxis always receives
                // the value in the trigger's expected direction.
                if( invert ) {
                    // Map trigger to its range
                    return p_player.RangeMapTriggerAxis( -Input.GetAxisRaw( mapAxis ), p_axis );
                }
                // Map trigger to its range
                return p_player.RangeMapTriggerAxis( Input.GetAxisRaw( mapAxis ), p_axis );

            }

            // GetAxisRaw returns the value without Unity's smoothing, and the invert flag just
            // negates it.
            if( invert ) {
                return -Input.GetAxisRaw( mapAxis );
            }
            else {
                return Input.GetAxisRaw( mapAxis );
            }

        }

        /// <summary>
        /// Combines both the left joystick and dpad into one input, which is often necessary for menu and navigation support.
        /// </summary>
        /// <returns>
        /// The axis.
        /// </returns>
        /// <param name='p_player'>
        /// P_player.
        /// </param>
        public static float GetAxis_LX_DX( ControllerPlayerIndex p_player ) {

            // No controllers are plugged in
            if( controllerCount == 0 ) {
                // Same guards and slot conversion as GetAxis.
                return 0;
            }

            int playerIndex = (int)p_player - 1;
            // This player does not have a controller plugged in
            if( playerIndex >= controllerCount || playerIndex < 0 ) {
                return 0;
            }

            PlayerController player = playerControllers[ playerIndex ];
            if( player == null ) {
                return 0;
            }

            float axis = 0;
            // An unmapped stick leaves axis at 0, so the D-pad is used.
            if( player.map_LX != null ) {
                axis = GetAxis_PlayerChecked( ControllerAxis.LX, player );
            }

            // The stick wins whenever it reads anything but exactly 0. For example, stick drift of
            // 0.02 is returned even while the D-pad is held right.
            if( axis == 0 ) {
                return GetAxis_PlayerChecked( ControllerAxis.DX, player );
            }

            return axis;
        }

        /// <summary>
        /// Combines both the left joystick and dpad into one input, which is often necessary for menu and navigation support.
        /// </summary>
        /// <returns>
        /// The axis.
        /// </returns>
        /// <param name='p_player'>
        /// P_player.
        /// </param>
        public static float GetAxis_LY_DY( ControllerPlayerIndex p_player ) {

            // No controllers are plugged in
            if( controllerCount == 0 ) {
                // Same guards and slot conversion as GetAxis.
                return 0;
            }

            int playerIndex = (int)p_player - 1;
            // This player does not have a controller plugged in
            if( playerIndex >= controllerCount || playerIndex < 0 ) {
                return 0;
            }

            PlayerController player = playerControllers[ playerIndex ];
            if( player == null ) {
                return 0;
            }

            float axis = 0;
            if( player.map_LY != null ) {
                axis = GetAxis_PlayerChecked( ControllerAxis.LY, player );
            }

            // Same priority as GetAxis_LX_DX, applied to the vertical axes: the D-pad counts only
            // when the left stick reads exactly 0.
            if( axis == 0 ) {
                return GetAxis_PlayerChecked( ControllerAxis.DY, player );
            }

            return axis;
        }

        /// <summary>
        /// Resolves a logical button to the player's mapped button number, or, for D-pad directions
        /// and triggers with no button (-1), to axis-derived state from GetCachedButtonEvent. The
        /// first guard tests controllerNames rather than controllerCount; an empty name list then
        /// fails the slot bound, because controllerCount is 0.
        /// </summary>
        public static bool GetButton( ControllerButton p_button, ControllerButtonState p_buttonState, ControllerPlayerIndex p_player ) {

            // No controllers are detected
            if( controllerNames == null ) {
                return false;
            }

            int controllerIndex = (int)p_player - 1;

            // This player does not have a controller plugged in
            if( controllerIndex >= controllerCount || controllerIndex < 0 ) {
                // Player enum value n reads slot n - 1, as in GetAxis.
                return false;
            }

            PlayerController player = playerControllers[ controllerIndex ];
            if( player != null ) {

                // Find the input button for the player controller
                switch( p_button ) {

                    case ControllerButton.A:
                        return GetButton( player.mapB_A, p_buttonState );

                    case ControllerButton.B:
                        return GetButton( player.mapB_B, p_buttonState );

                    case ControllerButton.X:
                        return GetButton( player.mapB_X, p_buttonState );

                    case ControllerButton.Y:
                        return GetButton( player.mapB_Y, p_buttonState );

                    case ControllerButton.LB:
                        return GetButton( player.mapB_LB, p_buttonState );

                    case ControllerButton.RB:
                        return GetButton( player.mapB_RB, p_buttonState );

                    case ControllerButton.L3:
                        return GetButton( player.mapB_L3, p_buttonState );

                    case ControllerButton.R3:
                        return GetButton( player.mapB_R3, p_buttonState );

                    case ControllerButton.DU:
                        // -1 means this direction has no key of its own, so it is derived from the
                        // D-pad axis instead.
                        if( player.mapB_DU == -1 ) {
                            return GetCachedButtonEvent( p_button, p_buttonState, controllerIndex ); // Support for D-Pad axis
                        }
                        return GetButton( player.mapB_DU, p_buttonState );

                    case ControllerButton.DD:
                        if( player.mapB_DD == -1 ) {
                            return GetCachedButtonEvent( p_button, p_buttonState, controllerIndex ); // Support for D-Pad axis
                        }
                        return GetButton( player.mapB_DD, p_buttonState );

                    case ControllerButton.DL:
                        if( player.mapB_DL == -1 ) {
                            return GetCachedButtonEvent( p_button, p_buttonState, controllerIndex ); // Support for D-Pad axis
                        }
                        return GetButton( player.mapB_DL, p_buttonState );

                    case ControllerButton.DR:
                        if( player.mapB_DR == -1 ) {
                            return GetCachedButtonEvent( p_button, p_buttonState, controllerIndex ); // Support for D-Pad axis
                        }
                        return GetButton( player.mapB_DR, p_buttonState );

                    case ControllerButton.LT:
                        if( player.mapB_LT == -1 ) {
                            return GetCachedButtonEvent( p_button, p_buttonState, controllerIndex ); // Support for digital-analog buttons
                        }
                        return GetButton( player.mapB_LT, p_buttonState );

                    case ControllerButton.RT:
                        if( player.mapB_RT == -1 ) {
                            return GetCachedButtonEvent( p_button, p_buttonState, controllerIndex ); // Support for digital-analog buttons
                        }
                        return GetButton( player.mapB_RT, p_buttonState );

                    case ControllerButton.START:
                        return GetButton( player.mapB_Start, p_buttonState );

                    case ControllerButton.SELECT:
                        return GetButton( player.mapB_Select, p_buttonState );

                    case ControllerButton.SYSTEM:
                        return GetButton( player.mapB_System, p_buttonState );

                }

            }
            // Reached for a null slot object or a button value with no case above.
            return false;
        }

        /// <summary>
        /// Internal called button query to the Input class.
        /// </summary>
        /// <returns>
        /// The button.
        /// </returns>
        /// <param name='p_buttonNum'>
        /// P_button number.
        /// </param>
        /// <param name='p_state'>
        /// P_state.
        /// </param>
        private static bool GetButton( int p_buttonNum, ControllerButtonState p_state ) {

            // No Button
            if( p_buttonNum < 0 ) {
                // Negative numbers mean unmapped; this is what makes -1 map entries safe to pass
                // straight through.
                return false;
            }

            switch( p_state ) {

                case ControllerButtonState.Press:
                    // The stored button number is cast directly to a Unity KeyCode, so the map
                    // must hold KeyCode integer values.
                    return Input.GetKey( (KeyCode)p_buttonNum );

                case ControllerButtonState.Down:
                    return Input.GetKeyDown( (KeyCode)p_buttonNum );

                case ControllerButtonState.Up:
                    return Input.GetKeyUp( (KeyCode)p_buttonNum );
            }

            // A state value not handled above is treated as held.
            return Input.GetKey( (KeyCode)p_buttonNum );
        }

        /// <summary>
        /// Get a cached event for a DPad button query
        /// </summary>
        /// <returns>
        /// The cached button event.
        /// </returns>
        /// <param name='p_button'>
        /// P_button.
        /// </param>
        /// <param name='p_buttonState'>
        /// P_button state.
        /// </param>
        private static bool GetCachedButtonEvent( ControllerButton p_button, ControllerButtonState p_buttonState, int p_playerIndex ) {

            // Turns the slot back into a player enum, because GetAxis takes one and converts it
            // back to the same slot.
            ControllerPlayerIndex pIndex = (ControllerPlayerIndex)( p_playerIndex + 1 );
            switch( p_button ) {

                case ControllerButton.DU:

                    switch( p_buttonState ) {

                        case ControllerButtonState.Down:
                            // Down and Up come from flags stored on the PlayerController; this
                            // method only reads them and does not compute edges itself.
                            return playerControllers[ p_playerIndex ].downEventDU;

                        case ControllerButtonState.Up:
                            return playerControllers[ p_playerIndex ].upEventDU;

                        default:
                            // Held is computed live from the axis against deadzoneRadius. With the
                            // default 0.25, a DY of 0.3 counts as held up and 0.2 does not.
                            return GetAxis( ControllerAxis.DY, pIndex ) > deadzoneRadius;

                    }

                case ControllerButton.DD:

                    switch( p_buttonState ) {

                        case ControllerButtonState.Down:
                            return playerControllers[ p_playerIndex ].downEventDD;

                        case ControllerButtonState.Up:
                            return playerControllers[ p_playerIndex ].upEventDD;

                        default:
                            // Down uses the mirrored test, so with the default radius a DY of -0.3
                            // is held and -0.2 is not.
                            return GetAxis( ControllerAxis.DY, pIndex ) < -deadzoneRadius;

                    }

                case ControllerButton.DL:

                    switch( p_buttonState ) {

                        case ControllerButtonState.Down:
                            return playerControllers[ p_playerIndex ].downEventDL;

                        case ControllerButtonState.Up:
                            return playerControllers[ p_playerIndex ].upEventDL;

                        default:
                            return GetAxis( ControllerAxis.DX, pIndex ) < -deadzoneRadius;

                    }

                case ControllerButton.DR:

                    switch( p_buttonState ) {

                        case ControllerButtonState.Down:
                            return playerControllers[ p_playerIndex ].downEventDR;

                        case ControllerButtonState.Up:
                            return playerControllers[ p_playerIndex ].upEventDR;

                        default:
                            return GetAxis( ControllerAxis.DX, pIndex ) > deadzoneRadius;

                    }

                case ControllerButton.LT:

                    switch( p_buttonState ) {

                        case ControllerButtonState.Down:
                            return playerControllers[ p_playerIndex ].downEventLT;

                        case ControllerButtonState.Up:
                            return playerControllers[ p_playerIndex ].upEventLT;

                        default:
                            // Held is computed live from the trigger axis against
                            // triggerThreshold. With the default 0.1, a value of 0.15 is held. If
                            // the trigger has neither an axis name nor a button, GetAxis gives 0,
                            // so it never reads as held.
                            return GetAxis( ControllerAxis.LT, pIndex ) > triggerThreshold;

                    }

                case ControllerButton.RT:

                    switch( p_buttonState ) {

                        case ControllerButtonState.Down:
                            return playerControllers[ p_playerIndex ].downEventRT;

                        case ControllerButtonState.Up:
                            return playerControllers[ p_playerIndex ].upEventRT;

                        default:
                            return GetAxis( ControllerAxis.RT, pIndex ) > triggerThreshold;

                    }
            }
            // Reached for buttons other than the four D-pad directions and the two triggers, which
            // GetButton never routes here.
            return false;
        }

        /// <summary>
        /// Get the joystick vector input for a player.
        /// </summary>
        /// <returns>
        /// The joystick.
        /// </returns>
        /// <param name='p_joystick'>
        /// P_joystick.
        /// </param>
        /// <param name='p_player'>
        /// P_player.
        /// </param>
        public static Vector2 GetJoystick( ControllerJoystick p_joystick, ControllerPlayerIndex p_player ) {

            // Reads both axes of the chosen stick through GetAxis, so an absent player gives
            // (0,0), and then applies the deadzone rule selected by deadzoneType through
            // ControllerUtils. An unknown stick or deadzone type falls through to Vector2.zero.
            switch( p_joystick ) {

                case ControllerJoystick.LStick:

                    switch( deadzoneType ) {

                        case DeadzoneType.None:
                            return new Vector2( GetAxis( ControllerAxis.LX, p_player ), GetAxis( ControllerAxis.LY, p_player ) );

                        case DeadzoneType.AxialClip:
                            return ControllerUtils.CheckDeadzoneAxial( GetAxis( ControllerAxis.LX, p_player ), GetAxis( ControllerAxis.LY, p_player ), deadzoneRadius );

                        case DeadzoneType.CircularClip:
                            return ControllerUtils.CheckDeadzoneCircular( GetAxis( ControllerAxis.LX, p_player ), GetAxis( ControllerAxis.LY, p_player ), deadzoneRadius );

                        case DeadzoneType.CircularMap:
                            return ControllerUtils.CheckDeadzoneRescaled( GetAxis( ControllerAxis.LX, p_player ), GetAxis( ControllerAxis.LY, p_player ), deadzoneRadius );

                    }
                    break;

                case ControllerJoystick.RStick:

                    switch( deadzoneType ) {

                        case DeadzoneType.None:
                            return new Vector2( GetAxis( ControllerAxis.RX, p_player ), GetAxis( ControllerAxis.RY, p_player ) );

                        case DeadzoneType.AxialClip:
                            return ControllerUtils.CheckDeadzoneAxial( GetAxis( ControllerAxis.RX, p_player ), GetAxis( ControllerAxis.RY, p_player ), deadzoneRadius );

                        case DeadzoneType.CircularClip:
                            return ControllerUtils.CheckDeadzoneCircular( GetAxis( ControllerAxis.RX, p_player ), GetAxis( ControllerAxis.RY, p_player ), deadzoneRadius );

                        case DeadzoneType.CircularMap:
                            return ControllerUtils.CheckDeadzoneRescaled( GetAxis( ControllerAxis.RX, p_player ), GetAxis( ControllerAxis.RY, p_player ), deadzoneRadius );

                    }
                    break;

                case ControllerJoystick.DPad:

                    switch( deadzoneType ) {

                        case DeadzoneType.None:
                            return new Vector2( GetAxis( ControllerAxis.DX, p_player ), GetAxis( ControllerAxis.DY, p_player ) );

                        case DeadzoneType.AxialClip:
                            return ControllerUtils.CheckDeadzoneAxial( GetAxis( ControllerAxis.DX, p_player ), GetAxis( ControllerAxis.DY, p_player ), deadzoneRadius );

                        case DeadzoneType.CircularClip:
                            return ControllerUtils.CheckDeadzoneCircular( GetAxis( ControllerAxis.DX, p_player ), GetAxis( ControllerAxis.DY, p_player ), deadzoneRadius );

                        case DeadzoneType.CircularMap:

                            // Breaks negative clipping on edges
                            Vector2 rescaled = ControllerUtils.CheckDeadzoneRescaled( GetAxis( ControllerAxis.DX, p_player ), GetAxis( ControllerAxis.DY, p_player ), deadzoneRadius );
                            // For the D-pad only, each component of the rescaled vector is clamped
                            // back into the range -1 to 1. For example, a rescaled x of 1.2
                            // becomes 1 and -1.3 becomes -1.
                            if( rescaled.x > 1 ) {
                                rescaled.x = 1;
                            }
                            else if( rescaled.x < -1 ) {
                                rescaled.x = -1;
                            }

                            if( rescaled.y > 1 ) {
                                rescaled.y = 1;
                            }
                            else if( rescaled.y < -1 ) {
                                rescaled.y = -1;
                            }

                            return rescaled;
                    }
                    break;
            }

            // Reached by the break paths when the stick or deadzone type matches no case.
            return Vector2.zero;
        }

        /// <summary>
        /// Get the input for one of a player's vector triggers.
        /// </summary>
        /// <returns>
        /// The trigger.
        /// </returns>
        /// <param name='p_trigger'>
        /// P_trigger.
        /// </param>
        /// <param name='p_player'>
        /// P_player.
        /// </param>
        public static float GetTrigger( ControllerTrigger p_trigger, ControllerPlayerIndex p_player ) {

            // Reads the raw trigger value through GetAxis, so an unknown trigger or an absent
            // player gives 0.
            float axis;
            switch( p_trigger ) {

                case ControllerTrigger.Left:
                    axis = GetAxis( ControllerAxis.LT, p_player );
                    break;

                case ControllerTrigger.Right:
                    axis = GetAxis( ControllerAxis.RT, p_player );
                    break;

                default:
                    axis = 0;
                    break;
            }

            // Values below the threshold read as 0. For example, with the default 0.1, a reading
            // of 0.05 returns 0, and any negative reading returns 0 as well.
            if( axis < triggerThreshold ) {
                return 0;
            }

            // Don't use a fancy scale if you don't have to
            switch( deadzoneType ) {

                case DeadzoneType.None:
                case DeadzoneType.AxialClip:
                case DeadzoneType.CircularClip:
                    return axis;

                case DeadzoneType.CircularMap:
                    // Rescales the range from the threshold to 1 onto 0 to 1. With threshold 0.1,
                    // a reading of 0.55 gives 0.45 / 0.9 = 0.5, exactly 0.1 gives 0, and 1 gives
                    // 1.
                    return ( axis - triggerThreshold ) / ( 1 - triggerThreshold );

            }

            // Reached only for a deadzone type with no case above.
            return 0;
        }

        protected static void Log( string p_data ) {
        }
    }
}
