/*
 * Drives a three-reel slot machine built on SWP_SlotMachine. It fills the reels with seven named
 * items, fixes each spin's result in advance, starts the reels and reports the outcome through
 * OnSpinComplete once they stop. ChangeSpinServe or ChangeSpinPower must run before Spin so that
 * every reel holds each value Spin can pick. isServeSpin, set by those two methods, chooses
 * between a Player/Opponent draw and a prize draw. Update maps touches to the level, prize and
 * back buttons.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Serve slot machine
 */ 
public class ServeSlotMachine : MonoBehaviour 
{

	/// <summary>
	/// Raised with "level" when a touch lands on levelButton; while it is null, such touches are
	/// ignored.
	/// </summary>
	public System.Action<string> OnClickObject ;
	public SlotMachineHeader header ;

	[SerializeField]
	private MeshRenderer background;
	[SerializeField]
	private Texture backgroundSpin;
	[SerializeField]
	private Texture backgroundPrize;
	[SerializeField]
	private GameObject levelButton;
	[SerializeField]
	private GameObject prizeButton;
	[SerializeField]
	private GameObject backSpinButton;
	[SerializeField]
	private GameObject arrowLightAnim;
	[SerializeField]
	private Animator animatorControl;

	[SerializeField]
	private List<ReelHighlight> reelHighlights ;
	[SerializeField]
	private List<MeshRenderer> reelMeshs;

    #region OnSpinComplete Event
    /// <summary>
    /// Receives the middle item's name and value on a win, (null, -1) on a loss, or
    /// "Player"/"Opponent" with -1 from the serve notifier.
    /// </summary>
    public delegate void OnSpinCompleteEvent(string itemName, int itemValue);
    public event OnSpinCompleteEvent OnSpinComplete;
    #endregion

	[HideInInspector]
	[SerializeField]
	public bool isServeSpin = false;

	/// <summary>
	/// True while the prize screen is shown; the two screen switches compare it so the scroll sound
	/// plays only on an actual change of screen.
	/// </summary>
	private bool isShowPrize = false;

	protected SWP_SlotMachine machine;

	/// <summary>
	/// Enable or disable the level button collider
	/// </summary>
	public void ActiveLevelControl(bool p_active)
	{
		// Skipped when no level button is assigned; otherwise the button must carry a Collider.
		if (levelButton != null)
		{
			levelButton.GetComponent<Collider>().enabled = p_active ;
		}
	}

	public void PlayLevelControl()
	{
		animatorControl.SetBool("LevelActive", true);
		// Invoke finds the method by its name string, so renaming _PlayLevelControl2 stops the
		// flag from being cleared 0.1 s later and leaves LevelActive true.
		Invoke("_PlayLevelControl2", 0.1f) ;
	}

	private void _PlayLevelControl2()
	{
		animatorControl.SetBool("LevelActive", false);
	}

	/**
	 * Change spin item for press serve.
	 */ 
	public void ChangeSpinServe()
	{
		// Items get ReelValue 1 to 7, and each reel gets all seven once in its own order, so Spin
		// finds exactly one index per reel for any value. The same instances are shared by all
		// three reels.
		isServeSpin = true ;

		SWP_InternalSlotReelItem itemPlayer = new SWP_InternalSlotReelItem(1);
		itemPlayer.ReelItemName = "Player";

		SWP_InternalSlotReelItem itemOpponent = new SWP_InternalSlotReelItem(2);
		itemOpponent.ReelItemName = "Opponent";

		SWP_InternalSlotReelItem itemPower = new SWP_InternalSlotReelItem(3);
		itemPower.ReelItemName = "Power";

		SWP_InternalSlotReelItem itemCostume = new SWP_InternalSlotReelItem(4);
		itemCostume.ReelItemName = "Costume";

		SWP_InternalSlotReelItem itemFreeSpin = new SWP_InternalSlotReelItem(5);
		itemFreeSpin.ReelItemName = "FreeSpin";

		SWP_InternalSlotReelItem itemMoney = new SWP_InternalSlotReelItem(6);
		itemMoney.ReelItemName = "Coin";

		SWP_InternalSlotReelItem itemBomb = new SWP_InternalSlotReelItem(7);
		itemBomb.ReelItemName = "Bomb";

		if (machine == null)
		{
			machine = this.GetComponent<SWP_SlotMachine>();
		}

		SWP_InternalSlotReel reelFirst = machine.AllReels[0];
		List<SWP_InternalSlotReelItem> reelItemsFirst = new List<SWP_InternalSlotReelItem>();
		reelItemsFirst.Add(itemFreeSpin);
		reelItemsFirst.Add(itemCostume);
		reelItemsFirst.Add(itemPower);
		reelItemsFirst.Add(itemBomb);
		reelItemsFirst.Add(itemOpponent);
		reelItemsFirst.Add(itemPlayer);
		reelItemsFirst.Add(itemMoney);

		reelFirst.ReelItems = reelItemsFirst;

		SWP_InternalSlotReel reelSecond = machine.AllReels[1];
		List<SWP_InternalSlotReelItem> reelItemsSecond = new List<SWP_InternalSlotReelItem>();
		reelItemsSecond.Add(itemOpponent);
		reelItemsSecond.Add(itemPlayer);
		reelItemsSecond.Add(itemMoney);
		reelItemsSecond.Add(itemFreeSpin);
		reelItemsSecond.Add(itemCostume);
		reelItemsSecond.Add(itemPower);
		reelItemsSecond.Add(itemBomb);

		reelSecond.ReelItems = reelItemsSecond;

		SWP_InternalSlotReel reelThird = machine.AllReels[2];
		List<SWP_InternalSlotReelItem> reelItemsThird = new List<SWP_InternalSlotReelItem>();
		reelItemsThird.Add(itemPower);
		reelItemsThird.Add(itemBomb);
		reelItemsThird.Add(itemOpponent);
		reelItemsThird.Add(itemPlayer);
		reelItemsThird.Add(itemMoney);
		reelItemsThird.Add(itemFreeSpin);
		reelItemsThird.Add(itemCostume);

		reelThird.ReelItems = reelItemsThird;
	}

	/**
	 * Change spin item for press power.
	 */ 
	public void ChangeSpinPower()
	{
		// Reuses the serve layout and clears the flag only afterwards, so Spin takes the prize
		// branch.
		ChangeSpinServe();
		isServeSpin = false ;
	}

	/// <summary>
	/// Included this method so it can be called from mobile controls
	/// </summary>
	public void Spin()
	{
        // Set to true just before the check, so the fixed-result branch below always runs.
        machine.EnableFixSpin = true ;
        if (machine.EnableFixSpin)
		{
			int[] reels = new int[3];
			if (isServeSpin)
			{
				// Serve spin: all three reels land on value 1 (Player) or 2 (Opponent) with equal
				// chance.
				int serveSpin = Random.value < 0.5f? 1 : 2;
				reels[0] = serveSpin;
				reels[1] = serveSpin;
				reels[2] = serveSpin;
			}
			else
			{
                // A prize spin wins half the time. Random.Range with ints excludes the upper
                // bound, so values 3 to 6 (Power, Costume, FreeSpin, Coin) are drawn and 7 (Bomb)
                // never is.
                bool isWin = Random.value < 0.5f;
				if (isWin)
				{
					//WIN
					int random = UnityEngine.Random.Range(3, 7);

					reels[0] = random;
					reels[1] = random;
					reels[2] = random;
				}
				else
				{
					reels[0] = UnityEngine.Random.Range(3, 7);
					reels[1] = UnityEngine.Random.Range(3, 7);
					reels[2] = UnityEngine.Random.Range(3, 7);

					// The third reel is redrawn until it repeats neither earlier reel.
					while (reels[2] == reels[0] || reels[2] == reels[1])
					{
						reels[2] = UnityEngine.Random.Range(3, 7);
					}
				}
			}


			//Set reels
			for (int index = machine.AllReels.Count - 1 ; index >= 0 ; -- index)
			{
				// Collects every index in this reel's item list whose ReelValue equals the chosen
				// value. Example for value 1 (Player) after ChangeSpinServe: reel 0 yields index
				// 5, reel 1 index 1, reel 2 index 3.
				List<int> listSpin = new List<int>();
				for (int indexReel = machine.AllReels[index].ReelItems.Count - 1 ; indexReel >= 0 ; -- indexReel)
				{
					SWP_InternalSlotReelItem item = machine.AllReels[index].ReelItems[indexReel];
					if (item.ReelValue == reels[index])
					{
						listSpin.Add(indexReel);
					}
				}

				SWP_InternalSlotReel reel = machine.AllReels[index];
				// FixedReelValue takes an index into ReelItems, not an item value; with the layout
				// above, listSpin holds exactly one entry.
				reel.FixedReelValue = listSpin[UnityEngine.Random.Range(0, listSpin.Count)];
			}
		}
		machine.StartStopReels();
		AudioController.Play("slot_start_spin");
		AudioController.Play("slot_spin_lp", 1.0f, 0.3f, 0f);
	}


	private void Start()
	{
		machine = this.GetComponent<SWP_SlotMachine>(); 
		machine.OnReelsFinished += OnReelsFinished;
		machine.OnEachReelFinished += OnEachReelFinished;

		backSpinButton.SetActive(false);
	}

	private void Update()
	{
		// Only the first touch is read, and only in the frame its phase is Began; mouse clicks are
		// not handled.
		bool isTouchBegan = (Input.touchCount > 0 &&  Input.GetTouch(0).phase == TouchPhase.Began);

		Vector3 touchPosition = new Vector3();
		if (Input.touchCount > 0)
		{
			touchPosition = Input.GetTouch(0).position;
		}

		if (!isTouchBegan)
			return ;

		Ray ray = Camera.main.ScreenPointToRay(touchPosition);
		RaycastHit hit ;
		if (Physics.Raycast(ray, out hit))
		{
			GameObject gameObjectTouch = hit.transform.gameObject ;
			if (gameObjectTouch == levelButton)
			{
				if (OnClickObject != null)
				{
					OnClickObject("level");
				}
			}
			else if (gameObjectTouch == prizeButton)
			{
				ShowScreenPrize();
			}
			else if (gameObjectTouch == backSpinButton)
			{
				ShowScreenSpin();
			}
		}
	}

	private void ShowScreenPrize()
	{
		// Plays the scroll sound only when coming from the spin screen. It then hides the level
		// and prize buttons, the arrow light and the reel meshes, and shows the back button.
		if (!isShowPrize)
		{
			AudioController.Play("ui_customize_scroll");
		}

		isShowPrize = true;

		background.material.mainTexture = backgroundPrize ;
		levelButton.SetActive(false);
		prizeButton.SetActive(false);

		backSpinButton.SetActive(true);

		arrowLightAnim.SetActive(false);

		foreach (MeshRenderer m in reelMeshs)
		{
			m.enabled = false;
		}
	}

	private void ShowScreenSpin()
	{
		if (isShowPrize)
		{
			AudioController.Play("ui_customize_scroll");
		}

		isShowPrize = false;

		background.material.mainTexture = backgroundSpin ;
		levelButton.SetActive(true);
		prizeButton.SetActive(true);

		backSpinButton.SetActive(false);

		arrowLightAnim.SetActive(true);
		
		foreach (MeshRenderer m in reelMeshs)
		{
			m.enabled = true;
		}
	}
	
	#region OnSpinComplete Event
	/// <summary>
	/// Raises the spin complete event.
	/// </summary>
	/// <param name="win">If set to <c>true</c> win.</param>
	private void NotifySpinComplete(bool win = true)
	{
		// We can sure that middle row have 3 item -> win
		if (win)
		{
            // On a win all three middle values are equal, so reel 1's middle item names the prize.
            // The event is raised without a null check, so a subscriber must be attached or this
            // throws NullReferenceException.
            OnSpinComplete(machine.AllReels[1].GetMiddleReelItemName(), machine.AllReels[1].GetMiddleReelItemValue());
			if (reelHighlights != null && reelHighlights.Count > 0)
			{
				for (int index = reelHighlights.Count - 1 ; index >= 0 ; -- index)
				{
					reelHighlights[index].Play();
				}
			}
		}
		else
		{
            OnSpinComplete(null, -1);
		}
	}

    /// <summary>
    /// Raises the serve spin complete event.
    /// </summary>
    private void NotifyServeSpinComplete(bool p_playerTurn, bool[] p_reelsHighlight)
    {
        if (reelHighlights != null && reelHighlights.Count > 0)
        {
            for (int index = 0; index < reelHighlights.Count; ++index)
            {
                // p_reelsHighlight is indexed by highlight position and needs at least as many
                // entries as reelHighlights; only flagged highlights play.
                if (p_reelsHighlight[index])
                {
                    reelHighlights[index].Play();
                }
            }
        }

        OnSpinComplete(!p_playerTurn ? "Opponent" : "Player", -1);
    }
		#endregion OnSpinComplete Event

    private void OnEachReelFinished(GameObject e, int _ReelNumber)
    {
		// Every stopping reel plays the stop sound; the loop sound started in Spin fades out over
		// 0.25 s only when reel number 2 reports.
		if (_ReelNumber == 2)
		{
			AudioController.Stop("slot_spin_lp", 0.25f);
		}
        AudioController.Play("slot_stop_spin");
    }

	private void OnReelsFinished(GameObject go)
    {
		if (isShowPrize)
		{
			ShowScreenSpin();
		}
		
		// A win means all three middle values are equal. A serve spin always lands here as a win,
		// reporting Player (1) or Opponent (2) as name and value.
		if (machine.AllReels[0].GetMiddleReelItemValue() == machine.AllReels[1].GetMiddleReelItemValue() &&
		    machine.AllReels[1].GetMiddleReelItemValue() == machine.AllReels[2].GetMiddleReelItemValue())
		{
			// WIN
			NotifySpinComplete(true);
		}
		else
		{
			// LOSE
			NotifySpinComplete(false);
		}
    }
			
}
