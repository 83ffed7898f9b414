/*
 * Two enums, a fade kind and a fade progress state, both defaulting to None at 0.
 */
using UnityEngine;

public enum FadeType{ None, FadeIn, FadeOut };

public enum FadeState { None, FadingIn, FadingOut };
