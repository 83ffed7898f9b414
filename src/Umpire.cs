/*
 * Alternates an umpire between idle clips and no clip through an Animator integer parameter on a
 * random countdown, optionally with sounds, and scales the drink by an animator float.
 * CommandUmpire forces a clip that Update clears about 0.2 seconds later;
 * StopAndLockAnimationSound fades the current sound and blocks new ones.
 */
using UnityEngine;

public class Umpire : MonoBehaviour
{
    [SerializeField]
    private Transform drink;
    
    private Animator animator;
    private AnimatorStateInfo state;
    private int animHash;
    private int drinkNameHash = Animator.StringToHash("Sip Drink");

    public bool doingSomething;

    public float doSomethingTimer = 10f;

    public int maxValue = 3;

    private AudioObject animationSound;
	/// <summary>
	/// Realtime moment until which Update plays no idle sounds; set by StopAndLockAnimationSound.
	/// </summary>
	private float animationSoundLockTimer;
	private bool allowAnimationSound {
		get {
			return Time.realtimeSinceStartup > animationSoundLockTimer;
		}
	}
    
    public UmpireType currentUmpire;

	void Start()
    {
        Announcer.currentUmpire = currentUmpire;
    }

	void Update()
    {
        // The lookup repeats each frame until an Animator exists, so nothing below runs without
        // one.
        if (animator == null)
		{
            animator = GetComponent<Animator>();
			animHash = Animator.StringToHash("Animation");
			if (animator == null)
				return;
		}

        doSomethingTimer -= Time.deltaTime;

        if (doSomethingTimer < 0f)
        {
            if (doingSomething)
            {
                doingSomething = false;
                doSomethingTimer = Random.Range(10f, 30f);
				animator.SetInteger(animHash, (int)UmpireAnimations.Nothing);
				return;
           	}
			else
			{
                doingSomething = true;

                // The integer overload excludes the upper bound: with maxValue 3 this picks 1 or
                // 2.
                int idleAnimation = Random.Range(1, maxValue);
				animator.SetInteger(animHash, idleAnimation);

				if (allowAnimationSound) {
					if (Random.value < 0.8f)
					{
						if (currentUmpire == UmpireType.Default){
							if (idleAnimation == (int)UmpireAnimations.SipDrink)
							{
                                animationSound = AudioController.Play(SoundConfig.GetSoundByUmpire(SoundConfig.UMPIRE_DRINK_SODA, currentUmpire));
							}
							else if (idleAnimation == (int)UmpireAnimations.EatPopcorn)
							{
                                animationSound = AudioController.Play(SoundConfig.GetSoundByUmpire(SoundConfig.UMPIRE_EAT_POPCORN, currentUmpire));
							}
						}

						// Independent of the drink or popcorn sound, so both can start, and
						// animationSound then refers only to this idle sound.
						if(Random.value < 0.5f) {
							animationSound = AudioController.Play(SoundConfig.GetSoundByUmpire(SoundConfig.UMPIRE_IDLE, currentUmpire));
						}

					}
				}
			}
        }

        drink.localScale = Vector3.one * animator.GetFloat(drinkNameHash);
	}

	public void CommandUmpire(UmpireAnimations ua)
    {
        if (animator == null)
            return;
        
        animator.SetInteger(animHash, (int)ua); ;
        // doingSomething is true, so once 0.2 seconds pass Update resets the animation to Nothing
        // and waits 10–30 seconds.
        doSomethingTimer = 0.2f;
        doingSomething = true;
    }

	public void StopAndLockAnimationSound(float p_lockTime = 3){
		animationSoundLockTimer = Time.realtimeSinceStartup + p_lockTime;
		if (animationSound != null && animationSound.IsPlaying()) {
			animationSound.FadeOut(0.1f);
			animationSound.stopAfterFadeOut = true;
			animationSound = null;
		}
	}
}
