using UnityEngine;

namespace com.braravan.gamecontroller {

    /// <summary>
    /// One player's controller: its player number, map type, the Unity axis names and button key
    /// codes of its map (filled by ControllerUtils.MapController), and the cached down and up
    /// events of the D-pad and triggers when those are read from axes.
    /// </summary>
    public class PlayerController {

        /// <summary>Unity's KeyCode.Joystick1Button0; each joystick has 20 button codes.</summary>
        private const int JOYSTICK1_BUTTON0 = (int)KeyCode.Joystick1Button0;
        private const int BUTTONS_PER_JOYSTICK = 20;
        /// <summary>KeyCode.Escape, which some maps use for a button (the Android back key).</summary>
        private const int KEY_ESCAPE = (int)KeyCode.Escape;

        public ControllerPlayerIndex player;
        public ControllerMapType mapType;
        public string controllerName;
        /// <summary>Set once a single-player map has produced input.</summary>
        public bool mapConfirmed;

        /// <summary>Unity input axis names, e.g. "Joy1 Axis 2"; null when the map has no such axis.</summary>
        public string map_LX, map_LY, map_RX, map_RY, map_LT, map_RT, map_DX, map_DY;
        public bool invert_LX, invert_LY, invert_RX, invert_RY, invert_LT, invert_RT, invert_DX, invert_DY;

        /// <summary>
        /// Key codes of the buttons. -1 means the button is read from an axis (D-pad, analog
        /// trigger), -2 means the controller has no such button.
        /// </summary>
        public int mapB_A, mapB_B, mapB_X, mapB_Y, mapB_LB, mapB_RB, mapB_L3, mapB_R3, mapB_LT, mapB_RT,
                   mapB_DU, mapB_DD, mapB_DL, mapB_DR, mapB_Start, mapB_Select, mapB_System;

        /// <summary>True only on the scan where the axis button went down (or up).</summary>
        public bool downEventDU, downEventDD, downEventDL, downEventDR, downEventLT, downEventRT;
        public bool upEventDU, upEventDD, upEventDL, upEventDR, upEventLT, upEventRT;

        private bool heldDU, heldDD, heldDL, heldDR, heldLT, heldRT;

        public float minKeyTime = 0.2f;
        private float nextKeyTime = -1;

        public PlayerController( ControllerPlayerIndex p_player, ControllerMapType p_mapType, string p_name ) {
            SetController( p_player, p_mapType, p_name );
        }

        public void SetController( ControllerPlayerIndex p_player, ControllerMapType p_mapType, string p_name ) {
            player         = p_player;
            mapType        = p_mapType;
            controllerName = p_name;
        }

        /// <summary>
        /// Button numbers in ControllerButton order (A, B, X, Y, LB, RB, L3, R3, LT, RT, DU, DD, DL,
        /// DR, START, SELECT, SYSTEM). Number n becomes KeyCode.Joystick&lt;player&gt;Button&lt;n&gt;, e.g. 3
        /// for player 2 gives Joystick2Button3. The markers -1 and -2 and 27 (Escape) are kept as
        /// they are.
        /// </summary>
        public void SetMapButtons( int p_a, int p_b, int p_x, int p_y, int p_lb, int p_rb, int p_l3, int p_r3, int p_lt, int p_rt,
                                   int p_du, int p_dd, int p_dl, int p_dr, int p_start, int p_select, int p_system ) {
            mapB_A      = ToKeyCode( p_a );
            mapB_B      = ToKeyCode( p_b );
            mapB_X      = ToKeyCode( p_x );
            mapB_Y      = ToKeyCode( p_y );
            mapB_LB     = ToKeyCode( p_lb );
            mapB_RB     = ToKeyCode( p_rb );
            mapB_L3     = ToKeyCode( p_l3 );
            mapB_R3     = ToKeyCode( p_r3 );
            mapB_LT     = ToKeyCode( p_lt );
            mapB_RT     = ToKeyCode( p_rt );
            mapB_DU     = ToKeyCode( p_du );
            mapB_DD     = ToKeyCode( p_dd );
            mapB_DL     = ToKeyCode( p_dl );
            mapB_DR     = ToKeyCode( p_dr );
            mapB_Start  = ToKeyCode( p_start );
            mapB_Select = ToKeyCode( p_select );
            mapB_System = ToKeyCode( p_system );
        }

        /// <summary>The mapped key code of a button, or -1 / -2 as in SetMapButtons.</summary>
        public int GetMapButton( ControllerButton p_button ) {
            switch( p_button ) {
                case ControllerButton.A:      return mapB_A;
                case ControllerButton.B:      return mapB_B;
                case ControllerButton.X:      return mapB_X;
                case ControllerButton.Y:      return mapB_Y;
                case ControllerButton.LB:     return mapB_LB;
                case ControllerButton.RB:     return mapB_RB;
                case ControllerButton.L3:     return mapB_L3;
                case ControllerButton.R3:     return mapB_R3;
                case ControllerButton.LT:     return mapB_LT;
                case ControllerButton.RT:     return mapB_RT;
                case ControllerButton.DU:     return mapB_DU;
                case ControllerButton.DD:     return mapB_DD;
                case ControllerButton.DL:     return mapB_DL;
                case ControllerButton.DR:     return mapB_DR;
                case ControllerButton.START:  return mapB_Start;
                case ControllerButton.SELECT: return mapB_Select;
                case ControllerButton.SYSTEM: return mapB_System;
            }
            return -2;
        }

        /// <summary>
        /// Updates the down and up events of the D-pad directions and triggers that are read from
        /// axes (button -1), with the same thresholds ControllerInput uses for their held state.
        /// </summary>
        public void ScanController() {
            float dx = ControllerInput.GetAxis( ControllerAxis.DX, player );
            float dy = ControllerInput.GetAxis( ControllerAxis.DY, player );
            float r  = ControllerInput.deadzoneRadius;
            float t  = ControllerInput.triggerThreshold;

            Scan( mapB_DU == -1 && dy > r, ref heldDU, out downEventDU, out upEventDU );
            Scan( mapB_DD == -1 && dy < -r, ref heldDD, out downEventDD, out upEventDD );
            Scan( mapB_DL == -1 && dx < -r, ref heldDL, out downEventDL, out upEventDL );
            Scan( mapB_DR == -1 && dx > r, ref heldDR, out downEventDR, out upEventDR );
            Scan( mapB_LT == -1 && ControllerInput.GetAxis( ControllerAxis.LT, player ) > t, ref heldLT, out downEventLT, out upEventLT );
            Scan( mapB_RT == -1 && ControllerInput.GetAxis( ControllerAxis.RT, player ) > t, ref heldRT, out downEventRT, out upEventRT );
        }

        /// <summary>Forgets the cached held states and events.</summary>
        public void ResetControllerCache() {
            heldDU = heldDD = heldDL = heldDR = heldLT = heldRT = false;
            downEventDU = downEventDD = downEventDL = downEventDR = downEventLT = downEventRT = false;
            upEventDU = upEventDD = upEventDL = upEventDR = upEventLT = upEventRT = false;
        }

        /// <summary>
        /// Trigger axes read 0 (released) to 1 (fully pressed); values outside are clamped.
        /// </summary>
        public float RangeMapTriggerAxis( float p_value, ControllerAxis p_axis ) {
            return Mathf.Clamp01( p_value );
        }

        /// <summary>
        /// This player's own key delay, as PanelsKeyController's: true once minKeyTime of real time
        /// has passed since the last SetKeyAction.
        /// </summary>
        public bool IsAllowNextKey() {
            return Time.realtimeSinceStartup > nextKeyTime;
        }

        public void SetKeyAction() {
            nextKeyTime = Time.realtimeSinceStartup + minKeyTime;
        }

        private int ToKeyCode( int p_button ) {
            if( p_button < 0 || p_button == KEY_ESCAPE ) {
                return p_button;
            }
            return JOYSTICK1_BUTTON0 + ( (int)player - 1 ) * BUTTONS_PER_JOYSTICK + p_button;
        }

        private static void Scan( bool p_pressed, ref bool p_held, out bool p_down, out bool p_up ) {
            p_down = p_pressed && !p_held;
            p_up   = !p_pressed && p_held;
            p_held = p_pressed;
        }
    }
}
