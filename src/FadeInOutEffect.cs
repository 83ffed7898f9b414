/*
 * Applies a full-screen fade as a camera image effect: every frame is blitted through the base
 * class's material, and StartFade writes a signed fade speed and the current time into that
 * material.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Fade In-Out")]
public class FadeInOutEffect : ImageEffectBase
{
	public Color fadeColour;
	public float fadeDuration = 1f;
	public FadeType fadeType = FadeType.FadeIn;
	private FadeState fadeState;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination, material);
	}
	
	public void StartFade(FadeType type = FadeType.None, float duration = -1f)
	{
		if (type != FadeType.None)
			fadeType = type;
		if (duration > 0)
			fadeDuration = duration;

		// The speed is ±1/fadeDuration. Fading in over 2 seconds gives -0.5, and any other type
		// gives +0.5.
		material.SetFloat("Fade Speed", (fadeType==FadeType.FadeIn?-1:1)/fadeDuration);
		material.SetFloat("Start Time", Time.time);
	}
	
	public void ChangeColour(Color c)
	{
		fadeColour = c;
		fadeColour.a = 1f;
		material.SetColor("Fade Colour", fadeColour);
	}
}
