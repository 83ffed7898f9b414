/*
 * Turns a joystick's reported name into a layout type, writes that layout into a player's
 * controller settings, and offers helpers for stick deadzones and angles. FindMapType uppercases
 * the name and looks it up in a per-platform table that maps names to small group codes, then
 * switches on the code to pick a ControllerMapType. Each table is built on the first lookup for
 * its platform and kept in a static field. MapController reads mapType from the PlayerController,
 * so that field must hold the wanted layout, such as a FindMapType result, before the call. The
 * deadzone and angle methods are pure math on one stick reading and share no state.
 */
namespace com.braravan.gamecontroller
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Holds static helpers only, with no instance state; all callers share the three name tables.
    /// </summary>
    public class ControllerUtils
    {
        /// <summary>
        /// Degrees per radian, which is 180 divided by pi. CalculateJoystickAngle uses it to
        /// convert Mathf.Atan2 output from radians to degrees.
        /// </summary>
        public const float RAD_TO_DEG = 57.295776f;

        /// <summary>
        /// Per-platform name tables, keyed by the uppercased controller name, with a group code as
        /// the value. Each stays null until FindMapType first handles its platform, and is then
        /// reused for every later call.
        /// </summary>
        private static Dictionary<string, int> androidControllerMap;
        private static Dictionary<string, int> windowsControllerMap;
        private static Dictionary<string, int> macControllerMap;

        /// <summary>
        /// Returns the layout for a controller name on a platform, or ControllerMapType.Unknown
        /// when the platform has no table or the name is not a key. Matching is exact after
        /// uppercasing, so "Ouya Game Controller" and "OUYA GAME CONTROLLER" give the same result,
        /// but a name with an extra space does not match.
        /// </summary>
        public static ControllerMapType FindMapType(ControllerPlatform p_platform, string p_controllerName)
        {
            // Uppercasing here lets every table key be stored in capitals. Any key added later
            // must also be all uppercase, or it can never match.
            p_controllerName = p_controllerName.ToUpper();
            if (p_platform == ControllerPlatform.Android)
            {
                if (p_controllerName != null)
                {
                    int groupCode;
                    // The table is filled into a local and only then stored in the field, so if an
                    // Add threw partway the field would stay null rather than hold a partial
                    // table. Dictionary.Add throws on a repeated key, so each name may appear just
                    // once per table.
                    if (androidControllerMap == null)
                    {
                        // Several names share one group code; for example, the four numbered
                        // GameStick names and the Berway name all map to 6. This means the switch
                        // below needs one case per layout rather than one per name.
                        Dictionary<string, int> androidMap = new Dictionary<string, int>(22);
                        androidMap.Add("BT HID", 0);
                        androidMap.Add("AMAZON FIRE TV REMOTE", 1);
                        androidMap.Add("AMAZON FIRE GAME CONTROLLER", 2);
                        androidMap.Add("BROADCOM BLUETOOTH HID", 3);
                        androidMap.Add("MOGA PRO HID", 4);
                        androidMap.Add("OUYA GAME CONTROLLER", 5);
                        androidMap.Add("GAMESTICK CONTROLLER 1", 6);
                        androidMap.Add("GAMESTICK CONTROLLER 2", 6);
                        androidMap.Add("GAMESTICK CONTROLLER 3", 6);
                        androidMap.Add("GAMESTICK CONTROLLER 4", 6);
                        androidMap.Add("BERWAY TECH LTD GAMESTICK CONTROLLER", 6);
                        androidMap.Add("SONY PLAYSTATION(R)3 CONTROLLER", 7);
                        androidMap.Add("PLAYSTATION(R)3 CONTROLLER", 7);
                        androidMap.Add("XBOX 360 WIRELESS RECEIVER", 8);
                        androidMap.Add("CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)", 8);
                        androidMap.Add("MICROSOFT WIRELESS 360 CONTROLLER", 8);
                        androidMap.Add("CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)", 9);
                        androidMap.Add("CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)", 9);
                        androidMap.Add("MICROSOFT X-BOX 360 PAD", 9);
                        androidMap.Add("CONTROLLER (XBOX 360 FOR WINDOWS)", 9);
                        androidMap.Add("CONTROLLER (XBOX360 GAMEPAD)", 9);
                        androidMap.Add("XBOX 360 FOR WINDOWS (CONTROLLER)", 9);
                        androidControllerMap = androidMap;
                    }
                    // A name not in the table skips the switch and falls through to the Unknown
                    // return below.
                    if (androidControllerMap.TryGetValue(p_controllerName, out groupCode))
                    {
                        switch (groupCode)
                        {
                            // The BT HID name does not identify the pad, so the choice rests on
                            // ControllerInput.BT_HID_Device. MogaPro gives the Moga Pro layout,
                            // and Ouya or any other value gives the generic Android layout.
                            case 0:
                            {
                                AndroidBluetoothDevice bluetoothDevice = ControllerInput.BT_HID_Device;
                                if (bluetoothDevice == AndroidBluetoothDevice.MogaPro)
                                {
                                    return ControllerMapType.MogaPro_ANDROID;
                                }
                                if (bluetoothDevice == AndroidBluetoothDevice.Ouya)
                                {
                                    return ControllerMapType.Generic_ANDROID;
                                }
                                return ControllerMapType.Generic_ANDROID;
                            }
                            case 1:
                                return ControllerMapType.Amazon_REMOTE;

                            case 2:
                                return ControllerMapType.Amazon_CONSOLE;

                            case 3:
                                return ControllerMapType.Broadcom_ANDROID;

                            case 4:
                                return ControllerMapType.MogaPro_ANDROID;

                            case 5:
                                return ControllerMapType.Ouya_CONSOLE;

                            case 6:
                                return ControllerMapType.GameStick_CONSOLE;

                            case 7:
                                return ControllerMapType.PS3_ANDROID;

                            case 8:
                                return ControllerMapType.XBOX360_ANDROID_wireless;

                            case 9:
                                return ControllerMapType.XBOX360_ANDROID;
                        }
                    }
                }
                // Reached only for a name missing from the Android table. Every group code in that
                // table has a case, so a name that is found always returns from the switch.
                return ControllerMapType.Unknown;
            }
            // The Windows table covers fewer names and uses its own group numbers, so one name can
            // lead to a different layout per platform. For example, "PLAYSTATION(R)3 CONTROLLER"
            // is group 7 and PS3_ANDROID on Android, but group 2 and PS3_WIN here.
            if (p_platform == ControllerPlatform.Windows)
            {
                if (p_controllerName != null)
                {
                    int groupCode;
                    if (windowsControllerMap == null)
                    {
                        Dictionary<string, int> windowsMap = new Dictionary<string, int>(14);
                        windowsMap.Add("OUYA GAME CONTROLLER", 0);
                        windowsMap.Add("MOTIONINJOY VIRTUAL GAME CONTROLLER", 1);
                        windowsMap.Add("SONY PLAYSTATION(R)3 CONTROLLER", 2);
                        windowsMap.Add("PLAYSTATION(R)3 CONTROLLER", 2);
                        windowsMap.Add("MICROSOFT WIRELESS 360 CONTROLLER", 3);
                        windowsMap.Add("XBOX 360 WIRELESS RECEIVER", 3);
                        windowsMap.Add("CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)", 3);
                        windowsMap.Add("CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)", 3);
                        windowsMap.Add("CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)", 3);
                        windowsMap.Add("MICROSOFT X-BOX 360 PAD", 3);
                        windowsMap.Add("CONTROLLER (XBOX 360 FOR WINDOWS)", 3);
                        windowsMap.Add("CONTROLLER (XBOX360 GAMEPAD)", 3);
                        windowsMap.Add("XBOX 360 FOR WINDOWS (CONTROLLER)", 3);
                        windowsMap.Add("BERWAY TECH LTD GAMESTICK CONTROLLER", 4);
                        windowsControllerMap = windowsMap;
                    }
                    if (windowsControllerMap.TryGetValue(p_controllerName, out groupCode))
                    {
                        switch (groupCode)
                        {
                            case 0:
                                return ControllerMapType.Ouya_WIN;

                            case 1:
                                return ControllerMapType.MotionInJoy_WIN;

                            case 2:
                                return ControllerMapType.PS3_WIN;

                            // All nine Xbox 360 style names share group 3 and one Windows layout,
                            // while on Android the same names split between the wireless and wired
                            // layouts.
                            case 3:
                                return ControllerMapType.XBox360_WIN;

                            case 4:
                                return ControllerMapType.GameStick_WIN;
                        }
                    }
                }
                // The same fallback applies to Windows names that are not keys.
                return ControllerMapType.Unknown;
            }
            // MacOS takes the else branch. iOS returns Unknown at once, and any other platform
            // falls through to the Unknown return at the end.
            if (p_platform != ControllerPlatform.MacOS)
            {
                if (p_platform == ControllerPlatform.iOS)
                {
                    return ControllerMapType.Unknown;
                }
            }
            else
            {
                if (p_controllerName != null)
                {
                    int groupCode;
                    if (macControllerMap == null)
                    {
                        Dictionary<string, int> macMap = new Dictionary<string, int>(7);
                        // An empty name is also a key here, sharing group 0 with the two Xbox 360
                        // style names.
                        macMap.Add(string.Empty, 0);
                        macMap.Add("PERFORMANCE DESIGNED PRODUCTS AFTERGLOW GAMEPAD FOR XBOX 360", 0);
                        macMap.Add("MICROSOFT WIRELESS 360 CONTROLLER", 0);
                        macMap.Add("SONY PLAYSTATION(R)3 CONTROLLER", 1);
                        macMap.Add("PLAYSTATION(R)3 CONTROLLER", 1);
                        macMap.Add("AFTERGLOW WIRED USB XBOX360 CONTROLLER", 2);
                        macMap.Add("BERWAY TECH LTD GAMESTICK CONTROLLER", 2);
                        macControllerMap = macMap;
                    }
                    if (macControllerMap.TryGetValue(p_controllerName, out groupCode))
                    {
                        // Group 0 selects TattieBogle_OSX. Group 2 puts an Afterglow wired pad and
                        // the GameStick under the same GameStick_OSX layout.
                        switch (groupCode)
                        {
                            case 0:
                                return ControllerMapType.TattieBogle_OSX;

                            case 1:
                                return ControllerMapType.PS3_OSX;

                            case 2:
                                return ControllerMapType.GameStick_OSX;
                        }
                    }
                }
            }
            // Reached for MacOS names that are not keys, and for any platform other than Android,
            // Windows, MacOS or iOS.
            return ControllerMapType.Unknown;
        }

        /// <summary>
        /// Writes the axis names, inversion flags and button codes for the player's mapType into
        /// the PlayerController. ResetControllerCache runs before any field is set. Map types with
        /// no case here, such as the Windows and MacOS ones, get only that reset, and their axis
        /// and button fields are not assigned.
        /// </summary>
        public static void MapController(PlayerController p_playerController)
        {
            p_playerController.ResetControllerCache();
            // The player enum's numeric value becomes the joystick number in every axis name, so
            // for a player value of 2, LX on the Ouya layout becomes "Joy2 Axis 1". A null axis
            // name marks a stick, trigger or D-pad that the layout gives no axis.
            int joystickNumber = (int) p_playerController.player;
            switch (p_playerController.mapType)
            {
                // The remote has no second stick or trigger axes. Its left stick and D-pad both
                // read axes 5 and 6, with both Y axes inverted.
                case ControllerMapType.Amazon_REMOTE:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_LY = true;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = true;
                    p_playerController.map_RX = null;
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = null;
                    p_playerController.invert_RY = false;
                    p_playerController.map_LT = null;
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = null;
                    p_playerController.invert_RT = false;
                    // Every layout passes seventeen integers in one fixed order whose meaning is
                    // set by SetMapButtons. A new layout must keep that count and order.
                    p_playerController.SetMapButtons(0, -2, -2, -2, -2, -2, -2, -2, -2, -2, -1, -1, -1, -1, -2, -2, -2);
                    break;

                // The Amazon console pad reads LT from axis 13 and RT from axis 12, the only
                // layout here that uses axis numbers above 8.
                case ControllerMapType.Amazon_CONSOLE:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 13";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 12";
                    p_playerController.invert_RT = false;
                    p_playerController.SetMapButtons(0, 1, 2, 3, 4, 5, 8, 9, -1, -1, -1, -1, -1, -1, -2, -2, -2);
                    break;

                // The Ouya trigger axes depend on ControllerInput.isAmazonDevice. On such a device
                // both triggers get no axis; otherwise they read axes 7 and 8.
                case ControllerMapType.Ouya_CONSOLE:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = true;
                    if (ControllerInput.isAmazonDevice)
                    {
                        p_playerController.map_LT = null;
                        p_playerController.invert_LT = false;
                        p_playerController.map_RT = null;
                        p_playerController.invert_RT = false;
                    }
                    else
                    {
                        p_playerController.map_LT = $"Joy{joystickNumber} Axis 7";
                        p_playerController.invert_LT = false;
                        p_playerController.map_RT = $"Joy{joystickNumber} Axis 8";
                        p_playerController.invert_RT = false;
                    }
                    p_playerController.SetMapButtons(0, 1, 2, 3, 4, 5, 8, 9, 6, 7, -1, -1, -1, -1, -2, -2, -2);
                    break;

                // The Generic and Broadcom layouts are identical apart from the triggers. Generic
                // reads LT on axis 6 and RT on axis 3, and Broadcom the other way round. Neither
                // has D-pad axes.
                case ControllerMapType.Generic_ANDROID:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_RY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RT = false;
                    p_playerController.map_DX = null;
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = null;
                    p_playerController.invert_DY = false;
                    p_playerController.SetMapButtons(0, 1, 2, 3, 4, 5, 6, 7, -1, -1, 8, 9, 10, 11, -2, -2, -2);
                    break;

                case ControllerMapType.Broadcom_ANDROID:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_RY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_RT = false;
                    p_playerController.map_DX = null;
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = null;
                    p_playerController.invert_DY = false;
                    p_playerController.SetMapButtons(0, 1, 2, 3, 4, 5, 6, 7, -1, -1, 8, 9, 10, 11, -2, -2, -2);
                    break;

                // Unlike the other layouts, Moga Pro leaves RY and DY uninverted. It also reverses
                // the usual trigger order, with LT on axis 8 and RT on axis 7.
                case ControllerMapType.MogaPro_ANDROID:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = false;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 8";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 7";
                    p_playerController.invert_RT = false;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = false;
                    p_playerController.SetMapButtons(0, 3, 4, 1, 6, 7, 13, 14, -1, -1, -1, -1, -1, -1, -2, -2, -2);
                    break;

                // GameStick uses the same stick and D-pad axes as the Ouya layout but has no
                // trigger axes. Its button list matches Moga Pro in the first eight entries and
                // ends with 11 and the Unity KeyCode.Escape value.
                case ControllerMapType.GameStick_CONSOLE:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = true;
                    p_playerController.map_LT = null;
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = null;
                    p_playerController.invert_RT = false;
                    p_playerController.SetMapButtons(0, 3, 4, 1, 6, 7, 13, 14, -2, -2, -1, -1, -1, -1, 11, (int)KeyCode.Escape, -2);
                    break;

                // The PS3 layout reads its triggers from axes 5 and 6 and has no D-pad axes. It is
                // the only layout here that gives a non-negative code to every one of the first
                // fourteen button slots.
                case ControllerMapType.PS3_ANDROID:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_RT = false;
                    p_playerController.map_DX = null;
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = null;
                    p_playerController.invert_DY = false;
                    p_playerController.SetMapButtons(14, 15, 12, 13, 10, 11, 1, 2, 8, 9, 4, 6, 7, 5, 3, (int)KeyCode.Escape, -2);
                    break;

                // The wired Xbox 360 layout has D-pad axes 5 and 6 and triggers on 7 and 8. The
                // wireless one below moves the triggers to axes 5 and 6 and sets the D-pad axes to
                // null.
                case ControllerMapType.XBOX360_ANDROID:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 7";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 8";
                    p_playerController.invert_RT = false;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = true;
                    p_playerController.SetMapButtons(0, 3, 4, 1, 6, 7, 13, 14, -1, -1, -1, -1, -1, -1, 11, (int)KeyCode.Escape, -2);
                    break;

                case ControllerMapType.XBOX360_ANDROID_wireless:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_RT = false;
                    p_playerController.map_DX = null;
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = null;
                    p_playerController.invert_DY = false;
                    // The two button lists differ only in slots eleven to fourteen. These slots
                    // get 2, 3, 0 and 1 when ControllerInput.XBOX360W_ANDROID_DPAD is set, and -2
                    // otherwise.
                    if (ControllerInput.XBOX360W_ANDROID_DPAD)
                    {
                        p_playerController.SetMapButtons(0, 3, 4, 1, 6, 7, 13, 14, -1, -1, 2, 3, 0, 1, 11, (int)KeyCode.Escape, -2);
                    }
                    else
                    {
                        p_playerController.SetMapButtons(0, 3, 4, 1, 6, 7, 13, 14, -1, -1, -2, -2, -2, -2, 11, (int)KeyCode.Escape, -2);
                    }
                    break;

                // Unknown pads get a fallback that reads axes 1 to 8 in order, with Y axes
                // inverted, and uses the same button list as the Amazon console layout.
                case ControllerMapType.Unknown:
                    p_playerController.map_LX = $"Joy{joystickNumber} Axis 1";
                    p_playerController.invert_LX = false;
                    p_playerController.map_LY = $"Joy{joystickNumber} Axis 2";
                    p_playerController.invert_LY = true;
                    p_playerController.map_RX = $"Joy{joystickNumber} Axis 3";
                    p_playerController.invert_RX = false;
                    p_playerController.map_RY = $"Joy{joystickNumber} Axis 4";
                    p_playerController.invert_RY = true;
                    p_playerController.map_DX = $"Joy{joystickNumber} Axis 5";
                    p_playerController.invert_DX = false;
                    p_playerController.map_DY = $"Joy{joystickNumber} Axis 6";
                    p_playerController.invert_DY = true;
                    p_playerController.map_LT = $"Joy{joystickNumber} Axis 7";
                    p_playerController.invert_LT = false;
                    p_playerController.map_RT = $"Joy{joystickNumber} Axis 8";
                    p_playerController.invert_RT = false;
                    p_playerController.SetMapButtons(0, 1, 2, 3, 4, 5, 8, 9, -1, -1, -1, -1, -1, -1, -2, -2, -2);
                    break;
            }
        }

        /// <summary>
        /// Zeroes each axis on its own when it lies strictly between minus and plus the deadzone,
        /// and leaves the other axis as it is. With deadzone 0.2, (0.1, 0.8) becomes (0, 0.8), and
        /// a value of exactly 0.2 is kept. A deadzone of zero or below zeroes nothing, since no
        /// value can be both below it and above its negation.
        /// </summary>
        public static Vector2 CheckDeadzoneAxial(float p_xAxis, float p_yAxis, float p_deadzone)
        {
            if ((p_xAxis < p_deadzone) && (-p_xAxis < p_deadzone))
            {
                p_xAxis = 0f;
            }
            if ((p_yAxis < p_deadzone) && (-p_yAxis < p_deadzone))
            {
                p_yAxis = 0f;
            }
            return new Vector2(p_xAxis, p_yAxis);
        }

        /// <summary>
        /// Treats the deadzone as a circle: the reading is dropped only if its length is below the
        /// radius, compared as squares to avoid a square root. With deadzone 0.2, (0.1, 0.1) gives
        /// 0.02 &lt; 0.04 and returns zero. (0.15, 0.15) gives 0.045 and is returned unchanged, so
        /// the length jumps from 0 to about 0.21 at the edge.
        /// </summary>
        public static Vector2 CheckDeadzoneCircular(float p_xAxis, float p_yAxis, float p_deadzone)
        {
            if (((p_xAxis * p_xAxis) + (p_yAxis * p_yAxis)) < (p_deadzone * p_deadzone))
            {
                return Vector2.zero;
            }
            return new Vector2(p_xAxis, p_yAxis);
        }

        /// <summary>
        /// Works like the circular check but rescales what is left, so the length runs from 0 at
        /// the dead radius up to 1 at full tilt with no jump. The factor (m - r) / ((1 - r) * m)
        /// keeps the direction and sets the length to (m - r) / (1 - r). With r = 0.2 and input
        /// (0.6, 0), m is 0.6, the factor is 0.4 / 0.48 ≈ 0.833, and the result is (0.5, 0). The
        /// result is not clamped, and r must stay below 1 for the divisor to be nonzero.
        /// </summary>
        public static Vector2 CheckDeadzoneRescaled(float p_xAxis, float p_yAxis, float p_deadRadius)
        {
            Vector2 joystickInput = new Vector2(p_xAxis, p_yAxis);
            float magnitude = joystickInput.magnitude;
            if (magnitude < p_deadRadius)
            {
                return Vector2.zero;
            }
            return joystickInput * ((magnitude - p_deadRadius) / ((1f - p_deadRadius) * magnitude));
        }

        /// <summary>
        /// Returns the stick direction in degrees, counterclockwise from the positive x axis, in
        /// the range 0 to 360. When both components are zero it returns -1, a value outside that
        /// range.
        /// </summary>
        public static float CalculateJoystickAngle(Vector2 p_joystickInput)
        {
            // Mathf.Atan2 gives a negative angle for negative y, so adding 360 brings it into the
            // range 180 to 360; for example, (-1, -1) gives -135 + 360 = 225. Straight down is
            // returned as 270 without calling Atan2.
            if (p_joystickInput.y < 0f)
            {
                if (p_joystickInput.x == 0f)
                {
                    return 270f;
                }
                return ((Mathf.Atan2(p_joystickInput.y, p_joystickInput.x) * RAD_TO_DEG) + 360f);
            }
            // Reached when y is zero, or NaN, since every comparison with NaN is false. The result
            // is 0 for positive x, 180 for negative x, and -1 when x is also zero.
            if (!(p_joystickInput.y > 0f))
            {
                return ((p_joystickInput.x != 0f) ? ((p_joystickInput.x <= 0f) ? 180f : 0f) : -1f);
            }
            // For positive y, Atan2 already lies between 0 and 180, so it only needs converting to
            // degrees. Straight up is returned as 90 without the call.
            if (p_joystickInput.x == 0f)
            {
                return 90f;
            }
            return (Mathf.Atan2(p_joystickInput.y, p_joystickInput.x) * RAD_TO_DEG);
        }
    }
}
