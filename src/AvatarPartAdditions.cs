using UnityEngine;

/// <summary>
/// Extra behaviour of a part mesh that uses a replacement texture. With blink set, the texture is
/// a strip of _uvTieX by _uvTieY frames played at _fps every few seconds.
/// </summary>
public class AvatarPartAdditions : MonoBehaviour
{
	public Texture _myTexture;
	public bool blink;
	public SkinnedMeshRenderer _myRenderer;
	public int _uvTieX = 1;
	public int _uvTieY = 1;
	public int _fps = 10;

	private float nextBlink = 2f;
	private float blinkStart = -1f;

	void Update()
	{
		if (!blink || _myRenderer == null)
			return;

		if (blinkStart < 0f)
		{
			if (Time.time < nextBlink)
				return;
			blinkStart = Time.time;
		}

		int l_tieX = Mathf.Max(1, _uvTieX);
		int l_tieY = Mathf.Max(1, _uvTieY);
		int l_frame = (int)((Time.time - blinkStart) * _fps);
		if (l_frame >= l_tieX * l_tieY)
		{
			// Back to the open-eye frame until the next blink.
			l_frame = 0;
			blinkStart = -1f;
			nextBlink = Time.time + Random.Range(2f, 5f);
		}

		Vector2 l_size = new Vector2(1f / l_tieX, 1f / l_tieY);
		_myRenderer.material.mainTextureScale = l_size;
		_myRenderer.material.mainTextureOffset = new Vector2((l_frame % l_tieX) * l_size.x, 1f - l_size.y * (1 + l_frame / l_tieX));
	}
}
