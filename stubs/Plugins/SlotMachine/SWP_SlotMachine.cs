// Stand-in for the SWP slot machine: StartStopReels spins the reels; the first stops after SpinTime and
// each next one ReelStopInterval later (all at once if StartStopReels is called again while spinning).
// Each stop raises OnEachReelFinished(gameObject, reel index), the last one also OnReelsFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SWP_SlotMachine : MonoBehaviour
{
	public int NumberOfReels = 3;
	public bool EnableFixSpin;
	public float SpinTime = 1.5f;
	public float ReelStopInterval = 0.5f;

	public event Action<GameObject> OnReelsFinished;
	public event Action<GameObject, int> OnEachReelFinished;

	[SerializeField] private List<SWP_InternalSlotReel> reels = new List<SWP_InternalSlotReel>();
	private float spinTimer;
	private int stoppedReels;

	public bool IsSpinning { get; private set; }

	public List<SWP_InternalSlotReel> AllReels
	{
		get
		{
			while (reels.Count < NumberOfReels) reels.Add(new SWP_InternalSlotReel());
			return reels;
		}
	}

	public void StartStopReels()
	{
		if (IsSpinning)
		{
			spinTimer = float.MaxValue;
			return;
		}
		IsSpinning = true;
		spinTimer = 0f;
		stoppedReels = 0;
	}

	private void Update()
	{
		if (!IsSpinning) return;
		if (spinTimer < float.MaxValue) spinTimer += Time.deltaTime;
		List<SWP_InternalSlotReel> all = AllReels;
		while (stoppedReels < all.Count && spinTimer >= SpinTime + stoppedReels * ReelStopInterval)
		{
			all[stoppedReels].Stop(EnableFixSpin);
			if (OnEachReelFinished != null) OnEachReelFinished(gameObject, stoppedReels);
			stoppedReels++;
		}
		if (stoppedReels < all.Count) return;
		IsSpinning = false;
		if (OnReelsFinished != null) OnReelsFinished(gameObject);
	}
}
