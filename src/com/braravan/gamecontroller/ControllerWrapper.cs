using UnityEngine;

namespace com.braravan.gamecontroller {

    /// <summary>
    /// The game's access to controller input. Lives on its own kept GameObject; once Initialise
    /// has run it updates ControllerInput every frame. Menu keys combine the keyboard and player
    /// one's controller: arrows or D-pad/left stick move, Return or A activates, B or Back (SELECT)
    /// goes back (Escape is the screen's own back key), LB and RB change tab. A held direction
    /// steps once, then repeats after keyRepeatDelay every keyRepeatInterval seconds (real time).
    /// </summary>
    public class ControllerWrapper : MonoBehaviour {

        private const int KEY_LEFT  = 0;
        private const int KEY_RIGHT = 1;
        private const int KEY_UP    = 2;
        private const int KEY_DOWN  = 3;

        private static ControllerWrapper instance;

        public static ControllerWrapper Instance {
            get {
                if( instance == null ) {
                    instance = new GameObject( "ControllerWrapper" ).AddComponent<ControllerWrapper>();
                    DontDestroyOnLoad( instance.gameObject );
                }
                return instance;
            }
        }

        public float keyRepeatDelay    = 0.4f;
        public float keyRepeatInterval = 0.15f;

        public bool isAmazonDevice {
            get { return ControllerInput.isAmazonDevice; }
            set { ControllerInput.isAmazonDevice = value; }
        }

        private bool isRunning;
        private bool[] keySteps       = new bool[ 4 ];
        private float[] keyNextRepeat = new float[ 4 ];
        private bool[] keyHeld        = new bool[ 4 ];

        /// <summary>Starts updating the controllers every frame.</summary>
        public void Initialise() {
            isRunning = true;
        }

        /// <summary>Stops the controller updates and clears the menu keys.</summary>
        public void Stop() {
            isRunning = false;
            ResetInput();
        }

        /// <summary>
        /// Clears all input for this frame. A direction still held steps again only after the
        /// repeat delay.
        /// </summary>
        public void ResetInput() {
            ControllerInput.ResetInput();
            float now = Time.realtimeSinceStartup;
            for( int i = 0; i < keySteps.Length; i++ ) {
                keySteps[ i ] = false;
                keyNextRepeat[ i ] = now + keyRepeatDelay;
            }
        }

        private void Update() {
            if( isRunning ) {
                ControllerInput.UpdateControllers();
            }

            float x = GetAxis_Horizontal();
            float y = GetAxis_Vertical();
            float r = ControllerInput.deadzoneRadius;
            UpdateKey( KEY_LEFT,  Input.GetKey( KeyCode.LeftArrow )  || x < -r, Input.GetKeyDown( KeyCode.LeftArrow ) );
            UpdateKey( KEY_RIGHT, Input.GetKey( KeyCode.RightArrow ) || x > r,  Input.GetKeyDown( KeyCode.RightArrow ) );
            UpdateKey( KEY_UP,    Input.GetKey( KeyCode.UpArrow )    || y > r,  Input.GetKeyDown( KeyCode.UpArrow ) );
            UpdateKey( KEY_DOWN,  Input.GetKey( KeyCode.DownArrow )  || y < -r, Input.GetKeyDown( KeyCode.DownArrow ) );
        }

        /// <summary>A key pressed again (key down) steps at once even if it read as held.</summary>
        private void UpdateKey( int p_key, bool p_pressed, bool p_down ) {
            float now = Time.realtimeSinceStartup;
            keySteps[ p_key ] = false;
            if( !p_pressed ) {
                keyHeld[ p_key ] = false;
            }
            else if( !keyHeld[ p_key ] || p_down ) {
                keyHeld[ p_key ] = true;
                keySteps[ p_key ] = true;
                keyNextRepeat[ p_key ] = now + keyRepeatDelay;
            }
            else if( now >= keyNextRepeat[ p_key ] ) {
                keySteps[ p_key ] = true;
                keyNextRepeat[ p_key ] = now + keyRepeatInterval;
            }
        }

        #region Axes and buttons

        public float GetAxis_Horizontal( ControllerPlayerIndex p_player = ControllerPlayerIndex.P01 ) {
            return ControllerInput.GetAxis_LX_DX( p_player );
        }

        public float GetAxis_Vertical( ControllerPlayerIndex p_player = ControllerPlayerIndex.P01 ) {
            return ControllerInput.GetAxis_LY_DY( p_player );
        }

        public bool GetButton( ControllerButton p_button, ControllerPlayerIndex p_player = ControllerPlayerIndex.P01 ) {
            return ControllerInput.GetButton( p_button, ControllerButtonState.Press, p_player );
        }

        public bool GetButtonDown( ControllerButton p_button, ControllerPlayerIndex p_player = ControllerPlayerIndex.P01 ) {
            return ControllerInput.GetButton( p_button, ControllerButtonState.Down, p_player );
        }

        /// <summary>True when the player's controller has the button (as a key or an axis).</summary>
        public bool IsSupportButton( ControllerButton p_button, ControllerPlayerIndex p_player = ControllerPlayerIndex.P01 ) {
            int slot = (int)p_player - 1;
            if( slot < 0 || slot >= ControllerInput.controllerCount ) {
                return false;
            }
            PlayerController controller = GetPlayerController( p_player );
            return controller != null && controller.GetMapButton( p_button ) != -2;
        }

        /// <summary>The controller in the player's slot, or null when there is none.</summary>
        public PlayerController GetPlayerController( ControllerPlayerIndex p_player ) {
            int slot = (int)p_player - 1;
            if( slot < 0 || slot >= ControllerInput.PLAYERS_MAX ) {
                return null;
            }
            return ControllerInput.playerControllers[ slot ];
        }

        #endregion

        #region Menu keys

        public bool GetButtonDown_Active() {
            return Input.GetKeyDown( KeyCode.Return ) || GetButtonDown( ControllerButton.A );
        }

        public bool GetButtonDown_Back() {
            return GetButtonDown( ControllerButton.B ) || GetButtonDown( ControllerButton.SELECT );
        }

        public bool GetButtonDown_TabLeft() {
            return GetButtonDown( ControllerButton.LB );
        }

        public bool GetButtonDown_TabRight() {
            return GetButtonDown( ControllerButton.RB );
        }

        public bool GetButton_KeyLeft() {
            return keySteps[ KEY_LEFT ];
        }

        public bool GetButton_KeyRight() {
            return keySteps[ KEY_RIGHT ];
        }

        public bool GetButton_KeyUp() {
            return keySteps[ KEY_UP ];
        }

        public bool GetButton_KeyDown() {
            return keySteps[ KEY_DOWN ];
        }

        #endregion
    }
}
