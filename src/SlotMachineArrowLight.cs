using UnityEngine;

/**
 * Slot machine light (blue bar)
 */ 
public class SlotMachineArrowLight : MonoBehaviour {

	[SerializeField]
	private Vector3[] positions;
	
	private int currentPosition;
	
	private float deltaTime = 0f;
	
	[SerializeField]
	private float timeAnim = 0.08f;

	// Use this for initialization
	void Start () 
	{
		currentPosition = 0;
		deltaTime = 0f;
		// positions must have at least one entry.
		this.transform.localPosition = positions[currentPosition];
	}

	// Update is called once per frame
	void Update () 
	{
		deltaTime += Time.deltaTime;

		// Steps every timeAnim seconds (0.08 s, 12.5 steps per second) and wraps to the first
		// position. Leftover time is dropped, so long frames slow the cycle rather than skip
		// positions.
		if (deltaTime >= timeAnim)
		{
			deltaTime = 0f;
			currentPosition ++;

			if (currentPosition >= positions.Length)
			{
				currentPosition = 0;
			}

			this.transform.localPosition = positions[currentPosition];
		}
	}
}
