// Stand-in for ClockStone Audio Toolkit's AudioController: no sound. It records what plays (the latest
// audio object of each id, one music at a time, the category volumes) and logs "Audio: play <id>" style lines.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	private static readonly Dictionary<string, AudioObject> latest = new Dictionary<string, AudioObject>();
	private static AudioObject music;
	/// <summary>The volume of each category, as last set.</summary>
	public static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

	/// <summary>Ids of the sounds playing now.</summary>
	public static List<string> PlayingIds
	{
		get
		{
			List<string> ids = new List<string>();
			foreach (KeyValuePair<string, AudioObject> e in latest)
				if (e.Value.IsPlaying()) ids.Add(e.Key);
			return ids;
		}
	}

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, 1f, 0f, 0f);
	}

	public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
	{
		Debug.Log("Audio: play " + audioID);
		return latest[audioID ?? string.Empty] = new AudioObject(audioID, volume);
	}

	public static AudioObject PlayMusic(string audioID)
	{
		StopMusic(0f);
		Debug.Log("Audio: music " + audioID);
		return music = latest[audioID ?? string.Empty] = new AudioObject(audioID, 1f);
	}

	public static void StopMusic(float fadeOut)
	{
		if (music == null) return;
		if (music.IsPlaying()) Debug.Log("Audio: stop music " + music.audioID);
		music.Stop(fadeOut);
		music = null;
	}

	public static bool Stop(string audioID, float fadeOut)
	{
		AudioObject a;
		if (audioID == null || !latest.TryGetValue(audioID, out a) || !a.IsPlaying()) return false;
		Debug.Log("Audio: stop " + audioID);
		a.Stop(fadeOut);
		return true;
	}

	public static bool Stop(string audioID)
	{
		return Stop(audioID, 0f);
	}

	public static bool IsPlaying(string audioID)
	{
		AudioObject a;
		return audioID != null && latest.TryGetValue(audioID, out a) && a.IsPlaying();
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		categoryVolumes[name] = volume;
		Debug.Log("Audio: volume " + name + " " + volume);
	}
}
