/*
 * Shows one frame at a time from a sprite array on a renderer, wrapping at the end; Init disables
 * the component and starts on a random frame.
 */
using UnityEngine;

[System.Serializable]
public class CrowdCharacterAnimation : MonoBehaviour {
	[SerializeField] private SpriteRenderer sprite;
	[SerializeField] private Sprite[] anims;
	private int currentIndex;
	private int maxFrame = 1;

	public void Init()
	{
		enabled = false;
		maxFrame = anims.Length;
		currentIndex = Random.Range (0, maxFrame);
		sprite.sprite = anims [currentIndex];
	}
	public void SetInitFrame() {
		currentIndex = 0;
		sprite.sprite = anims [currentIndex];
	}
	public void SetFrame(int p_frame)
	{
		// Modulo wraps larger frame numbers; with 5 frames, SetFrame(7) shows frame 2.
		currentIndex = p_frame % maxFrame;
		sprite.sprite = anims [currentIndex];	
	}
	public void NextFrame()
	{
		currentIndex++;
		if (currentIndex >= maxFrame) {
			currentIndex = 0;
		}
		sprite.sprite = anims [currentIndex];
	}
}
