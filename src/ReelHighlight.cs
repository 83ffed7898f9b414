using UnityEngine;

public class ReelHighlight : MonoBehaviour {

	private float startPulseTime;
	
	private Vector3 originalScale;
	
	[SerializeField] private float pulseSpeed = 0.25f;
	
	[SerializeField] private int pulseCount = 6;

	// Use this for initialization
	void Start () 
	{
		// Scale is cached before Reset deactivates the object, so the blink can restore it.
		originalScale = this.transform.localScale;
		Reset();
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Visibility flips every pulseSpeed seconds, and odd steps hide the object by zero scale.
		// With 0.25 s and a count of 6, it blinks off three times and deactivates after about 1.6
		// s.
		float timeSinceStarted = Time.time - startPulseTime;
		int scaleCheck = Mathf.RoundToInt(timeSinceStarted / pulseSpeed);
		
		if(scaleCheck % 2 == 1)
		{
			this.transform.localScale = Vector3.zero;;
		}
		else
		{
			this.transform.localScale = originalScale;
		}
		
		if(scaleCheck > pulseCount)
		{
			Reset();
		}
	}
	
	/**
	 * Reset the gameObject for Play
	 */ 
	public void Reset()
	{
		this.transform.gameObject.SetActive(false);
	}
	
	/**
	 * Play special effect
	 */ 
	public void Play()
	{
		startPulseTime = Time.time;
		this.transform.gameObject.SetActive(true);
	}
}
