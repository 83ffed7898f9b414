using UnityEngine;

/// <summary>
/// Sways the match camera gently around where it was placed.
/// </summary>
public class FloatingCamera : MonoBehaviour
{
	[SerializeField] private float floatDistance = 0.05f;
	[SerializeField] private float floatSpeed = 0.5f;

	private Vector3 startPosition;

	void Start()
	{
		startPosition = transform.localPosition;
	}

	void LateUpdate()
	{
		float l_time = Time.time * floatSpeed;
		transform.localPosition = startPosition + new Vector3(Mathf.Sin(l_time), Mathf.Sin(l_time * 1.3f), 0f) * floatDistance;
	}
}
