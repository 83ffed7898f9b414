/*
 * Finds every AudioController in the scene on Awake and destroys all but the first one returned,
 * together with its GameObject.
 */
using UnityEngine;

public class TooManyAudioControllers : MonoBehaviour 
{
	private static TooManyAudioControllers instance;
	public static TooManyAudioControllers Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		// The instance from the last Awake to run replaces any earlier one.
		instance = this;
		Object[] audioController = Object.FindObjectsOfType(typeof(AudioController));
		Debug.Log("=====found audio controller: " + audioController.Length);
		if(audioController.Length > 1)
		{
			// Counts down from Length - 1 to 1, leaving index 0 alone. With three controllers,
			// indices 2 and 1 are destroyed.
			for(int count = audioController.Length; --count >= 1;)
			{
				UnityEngine.Object.DestroyImmediate((audioController[count] as AudioController).gameObject);
			}
		}
	}
}
