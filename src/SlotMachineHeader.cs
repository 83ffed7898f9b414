/*
 * Shows a title sprite for the slot machine. ShowHeader maps one of the int constants to its
 * serialized sprite, puts it on the cached SpriteRenderer and restarts the TweenScale from the
 * beginning. Start must have run first, because it caches both components.
 */
using UnityEngine;

/**
 * Manage title of reel
 */ 
public class SlotMachineHeader : MonoBehaviour 
{
	public const int NONE = 0;
	public const int SPIN_SERVER = 1;
	public const int SPIN_PRIZE = 2;
	public const int YOU_SERVE = 3;
	public const int YOU_RECEIVE = 4;
	public const int WIN_PRIZE = 5;
	public const int LOSE_PRIZE = 6;
	public const int FREE_SPIN = 7;

	[SerializeField]
	private Sprite headerSpinServer;
	[SerializeField]
	private Sprite headerSpinPrize;
	[SerializeField]
	private Sprite headerYouServe;
	[SerializeField]
	private Sprite headerYouReceive;
	[SerializeField]
	private Sprite headerWinPrize;
	[SerializeField]
	private Sprite headerLosePrize;
	[SerializeField]
	private Sprite headerFreeSpin;

	private SpriteRenderer render;
	private TweenScale tween;

	[HideInInspector]
	public int currentHeader = -1;

	// Use this for initialization
	void Start () 
	{
		render = this.GetComponent<SpriteRenderer>();
		tween = this.GetComponent<TweenScale>();
	}

	/**
	 * Set header and show
	 */ 
	public void ShowHeader(int p_header)
	{
		// Stored before mapping, so currentHeader records even NONE or an unknown value. Those
		// match no branch and leave the renderer with a null sprite while the tween still plays.
		currentHeader = p_header;

		Sprite header = null;

		if (p_header == SPIN_SERVER)
		{
			header = headerSpinServer;
		}
		else if (p_header == SPIN_PRIZE)
		{
			header = headerSpinPrize;
		}
		else if (p_header == YOU_SERVE)
		{
			header = headerYouServe;
		}
		else if (p_header == YOU_RECEIVE)
		{
			header = headerYouReceive;
		}
		else if (p_header == WIN_PRIZE)
		{
			header = headerWinPrize;
		}
		else if (p_header == LOSE_PRIZE)
		{
			header = headerLosePrize;
		}
		else if (p_header == FREE_SPIN)
		{
			header = headerFreeSpin;
		}

		render.sprite = header;
		tween.ResetToBeginning();
		tween.Play(true);
	}
}
