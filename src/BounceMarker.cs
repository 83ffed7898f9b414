/*
 * Shows a flat bounce marker that shrinks by scaleSpeed per second from its start size, capped at
 * maxScale.
 */
using UnityEngine;

public class BounceMarker : MonoBehaviour {
	private Transform myTransform;
	private float scale;

	public float maxScale = 1.0f;

	[RangeAttribute(0, 10)]
	public float scaleSpeed = 1.0f;

	// Use this for initialization
	void Start() {
		myTransform = transform;
	}

	// Update is called once per frame
	void Update() {
		if (scale > 0) {
			scale -= Time.deltaTime * scaleSpeed;
			myTransform.localScale = Vector3.one * scale;
		}
	}

	public void Set(Vector3 pos) {
		Set(pos, maxScale);
	}

	public void Set(Vector3 pos, float scale) {
		// Height is fixed just above the ground.
		pos.y = 0.001f;
		myTransform.position = pos;
		this.scale = scale;
		if (this.scale > maxScale) {
			this.scale = maxScale;
		}
	}
}
