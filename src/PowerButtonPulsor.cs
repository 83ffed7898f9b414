using UnityEngine;

/// <summary>
/// Makes the power button pulse while a power shot can be used.
/// </summary>
public class PowerButtonPulsor : MonoBehaviour
{
	[SerializeField] private float pulseSpeed = 6f;
	[SerializeField] private float pulseSize = 0.1f;

	private bool pulsing;
	private Vector3 baseScale = Vector3.one;

	void Awake()
	{
		baseScale = transform.localScale;
	}

	public void SetButton(bool p_on)
	{
		pulsing = p_on;
		if (!pulsing)
			transform.localScale = baseScale;
	}

	void Update()
	{
		if (pulsing)
			transform.localScale = baseScale * (1f + pulseSize * Mathf.Abs(Mathf.Sin(Time.time * pulseSpeed)));
	}
}
