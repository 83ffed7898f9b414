/*
 * Holds two shared colour palettes for avatars, skin tones and eye colours, as Unity Color values
 * with each channel in the 0 to 1 range. Every entry has an alpha of 1, so every colour is fully
 * opaque.
 */
using UnityEngine;

/// <summary>
/// The arrays are public static fields, so a change to an entry through one reference is seen by
/// every reader for the rest of the session. An index beyond an array's end throws
/// IndexOutOfRangeException.
/// </summary>
public static class AvatarColours
{
    // Skin colours:
    // -------------
    public static Color[] skinColours = new Color[] {   new Color(0.868f, 0.768f, 0.6f, 1),
                                                        new Color(0.941f, 0.756f, 0.555f, 1),
                                                        new Color(0.812f, 0.561f, 0.373f, 1),
                                                        new Color(0.675f, 0.435f, 0.314f, 1),
                                                        new Color(0.675f, 0.435f, 0.314f, 1),
                                                        new Color(0.675f, 0.435f, 0.314f, 1)     };
  
    // Eye colours:
    // -------------
    public static Color[] eyeColours = new Color[]  {   new Color(0f, 0.459f, 0.819f, 1),
                                                        new Color(0.533f, 0.286f, 0.192f, 1),
                                                        new Color(0.352f, 0.2f, 0.141f, 1),
                                                        new Color(0f, 0.6f, 0.549f, 1),
                                                        new Color(0f, 0.6f, 0.282f, 1),
                                                        new Color(0.933f, 0.373f,0, 1),
                                                        new Color(0.6f, 0.137f, 1, 1),
                                                        new Color(0.239f, 0.773f, 1, 1),
                                                        new Color(1, 0.066f, 0.066f, 1),
                                                        new Color(1, 0.436f, 0.749f, 1),
                                                        new Color(0.776f, 0.867f, 0.909f, 1),
                                                        new Color(1, 1, 0, 1)  };
}
