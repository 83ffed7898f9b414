/*
 * Drives an on-screen joystick. OnPress(true) claims one of the first two touches and tells the
 * TennisHuman which touch slot (0 or 1) the joystick owns, with the other slot going to the other
 * finger. Update then follows that finger every frame. CalculateMovementNewPos keeps the knob
 * inside a fixed radius and turns its offset into moveX and moveY. Releasing restores the released
 * color and centers the knob.
 */
using UnityEngine;

public class JoystickControl : MonoBehaviour
{
	// Min & Max Range is between 0f - 1f
	private const float minRange = 0f;
	private const float maxRange = 0.34800002f;
	private const float minRangeSqr = 0f;
	/// <summary>
	/// Squares of the two ranges, so distances can be compared without a square root: 0.348 squared
	/// is about 0.1211.
	/// </summary>
	private const float maxRangeSqr = 0.12110402f;

	[SerializeField] private UISprite joystickBackground;
	[SerializeField] private Color joystickBackgroundPressColor;
	[SerializeField] private Color joystickBackgroundReleaseColor;
	
	[SerializeField] private Transform joystickMovement;
	[SerializeField] private Camera cam;
	[HideInInspector]
	public bool isPress = false;

	
	[HideInInspector]
	public int fingerIndex = 0;
	[HideInInspector]
	public TennisHuman human;
	
	private Touch fingerTouch;
	private Vector3 lastPos;
	
	[HideInInspector]
	public float moveX = 0;
	[HideInInspector]
	public float moveY = 0;
	
	private void Start()
	{
		
		Reset();
	}
	
	/// <summary>
	/// Prefers a touch among the first two that has just begun and whose ray hits this object's
	/// collider within 100 units. Otherwise it falls back to touchCount - 1, such as 2 with three
	/// touches, which OnPress then caps at 1.
	/// </summary>
	private void FindFingerIndex()
	{
		//try to find the right finger.
		if( Input.touchCount < 1 )
			return;

		Ray ray;
		RaycastHit rhit;
		
		if( Input.touches[0].phase == TouchPhase.Began )
		{
			ray = cam.ScreenPointToRay( new Vector3( Input.touches[0].position.x, Input.touches[0].position.y, 0 ) );
			if( Physics.Raycast( ray, out rhit, 100 ) && rhit.transform != null )
			{				
				if( rhit.transform.gameObject == this.gameObject )
				{
					fingerIndex = Input.touches[0].fingerId;					
					return;
				}
			}
		}
		
		if( Input.touchCount > 1 && Input.touches[1].phase == TouchPhase.Began )
		{
			ray = cam.ScreenPointToRay( new Vector3( Input.touches[1].position.x, Input.touches[1].position.y, 0 ) );
			if( Physics.Raycast( ray, out rhit, 100 ) && rhit.transform != null )
			{				
				if( rhit.transform.gameObject == this.gameObject )
				{					
					fingerIndex = Input.touches[1].fingerId;				
					return;
				}
			}
		}
		
		//if no finger used, get the index of the last finger in the finger list.
		fingerIndex = Input.touchCount - 1;
		if( fingerIndex < 0 )
			fingerIndex = 0;	
	}	
	
	public void OnPress( bool p_press )
	{		
		if( p_press == false )
		{
			OnRelease();
			return;	
		}
		
		if( !human.allowInputMove || isPress )
			return;
		
		isPress = true;
		//find finger index first
		FindFingerIndex();
		
		if( fingerIndex > 1 )
			fingerIndex = 1;
		
		human.joystickFingerIndex = fingerIndex;
		// The human's slot is the opposite one: a joystick on 0 gives 1, and a joystick on 1 gives
		// 0.
		human.fingerIndex = ( fingerIndex == 0 ) ? 1 : 0;
		
		joystickBackground.color = joystickBackgroundPressColor;
		joystickMovement.gameObject.SetActive( true );
				
		moveX = moveY = 0;
		
		// lastPos starts at the press point, so this first call sees zero movement and stops at
		// the sensor check. It only places the knob, leaving moveX and moveY at 0.
		lastPos = cam.ScreenToWorldPoint(Input.touches[fingerIndex].position);
		CalculateMovementNewPos( lastPos );
	}
	
	public void OnRelease()
	{
		if( isPress == false )
			return;
		
		fingerIndex = 0;
		human.joystickFingerIndex = 0;
		Reset();
	}
	
	private void Reset()
	{
		isPress = false;
		
		joystickBackground.color = joystickBackgroundReleaseColor;
		joystickMovement.localPosition = Vector3.zero;
	}
	
	private void CalculateMovementTouchPoint()
	{
		Vector3 newPos = cam.ScreenToWorldPoint( fingerTouch.position );
		CalculateMovementNewPos( newPos );
	}

	/// <summary>
	/// The knob follows the touch but is clamped to maxRange from the center. moveX and moveY are
	/// refreshed only once the touch has moved at least sensor (a tenth of maxRange) since the last
	/// accepted point. Example: an offset of (0.174, 0) gives moveX 0.5, while (0.6, 0) is clamped
	/// to (0.348, 0) and gives 1.
	/// </summary>
	private void CalculateMovementNewPos( Vector3 newPos )
	{
		Vector3 vec = newPos - transform.position;
		
		float mag = (newPos-transform.position).sqrMagnitude;
		
		const float sensor = 0.034800004f;
		
		if( mag < minRangeSqr )
		{			
			moveX = moveY = 0;
			mag = -1;
		}
		else if( mag > maxRangeSqr )
		{		
			vec = vec.normalized * maxRange;			
		}
		
		joystickMovement.position = transform.position + vec;
		
		Vector3 dis = newPos - lastPos;		
		if( dis.magnitude < sensor )
		{
			return;
		}
		
		lastPos = newPos;
		
		if( mag < 0 )
			return;
		
		moveX = vec.x / maxRange;
		moveY = vec.y / maxRange;		
	}
	
	private void Update()
	{
		
		if( Input.touchCount == 0 )
		{
			fingerIndex = 0;
			human.joystickFingerIndex = 0;
			human.fingerIndex = 0;
			return;
		}


		// While pressed, the tracked touch is whichever of the first two has a fingerId matching
		// fingerIndex. If neither matches, touch 0 is adopted and its fingerId becomes the new
		// fingerIndex.
		if( isPress )
		{
			if( Input.touchCount == 1 )
			{
				fingerTouch = Input.touches[0];
				human.fingerIndex = 1;
			}
			else
			{
				if( Input.touches[0].fingerId == fingerIndex )
				{
					fingerTouch = Input.touches[0];
					human.fingerIndex = 1;
				}
				else if( Input.touches[1].fingerId == fingerIndex )
				{
					fingerTouch = Input.touches[1];
					human.fingerIndex = 0;
				}
				else
				{
					fingerTouch = Input.touches[0];									
					fingerIndex = fingerTouch.fingerId;
					human.fingerIndex = 1;
				}
			}
			
			CalculateMovementTouchPoint();
		}
	}
}
