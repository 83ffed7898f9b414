// Stand-in for ClockStone Audio Toolkit's AudioObject: one playing sound, without sound; fades are logged. It plays until
// stopped; a fade-out with stopAfterFadeOut (or a Stop with fade time) ends it once the fade time has passed.
using UnityEngine;

public class AudioObject
{
	public string audioID { get; private set; }
	public float volume;
	public bool stopAfterFadeOut = true;

	private bool stopped;
	private float fadeOutEnd = -1f;

	public AudioObject(string id, float vol)
	{
		audioID = id;
		volume = vol;
	}

	public bool IsPlaying()
	{
		if (!stopped && fadeOutEnd >= 0f && stopAfterFadeOut && Time.time >= fadeOutEnd) stopped = true;
		return !stopped;
	}

	public void FadeIn(float fadeInTime)
	{
		Debug.Log("Audio: fade in " + audioID);
		fadeOutEnd = -1f;
	}

	public void FadeOut(float fadeOutTime)
	{
		if (stopped) return;
		Debug.Log("Audio: fade out " + audioID);
		fadeOutEnd = Time.time + fadeOutTime;
	}

	public void Stop()
	{
		stopped = true;
	}

	public void Stop(float fadeOutTime)
	{
		if (fadeOutTime <= 0f) { stopped = true; return; }
		FadeOut(fadeOutTime);
		stopAfterFadeOut = true;
	}
}
