/*
 * Spins this object around a fixed axis after a horizontal drag, then lets the spin slow down by
 * itself.
 */
using UnityEngine;

public class RotateAvatar : MonoBehaviour
{
	private Transform pivot;
	private float acceleration;

	[SerializeField] private Vector3 rotationAngle = Vector3.up;
	[Range(0f, 10f)]
	[SerializeField] private float speed = 2.5f;
	[Range(0f, 100f)]
	[SerializeField] private float maxSpeed = 10f;
	[SerializeField]
	[Range(0.001f, 1f)]
	private float drag = 0.05f;

	void Start()
	{
		acceleration = 0f;
		pivot = transform;
	}

	void Update() 
	{
		if(acceleration!=0)
		{
			pivot.Rotate( rotationAngle, acceleration );
			// Each frame keeps 1 - drag of the speed. For example, 10 becomes 9.5 at drag 0.05.
			// Below 0.05 it snaps to zero.
			acceleration*=1f - drag;
			if(acceleration < 0.05f && acceleration > -0.05f)
			{
				acceleration = 0f;
			}
		}
	}
	
	void OnDrag (Vector2 delta) 
	{
		acceleration = Mathf.Clamp(delta.x*speed,-maxSpeed,maxSpeed);
	}
}
