/*
 * Fades an Animator's look-at IK in and out: each IK pass moves a weight toward 0.75 while a
 * target is set and toward 0 while it is not, then applies the target position and that weight.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HeadTracking : MonoBehaviour {

	Animator animator;
	public Transform lookAtTarget; // 注視點。

	/// <summary>
	/// Starts at 0 and rises at 0.025 per second, so full weight (0.75) takes 30 seconds; it falls
	/// twice as fast once the target is cleared.
	/// </summary>
	float lookWeight;              // 注視を行う比率。


	/// <summary>
	/// 開始時。
	/// </summary>
	void Start () {
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// IK処理。注視の指定はこの中でのみ有効。
	/// </summary>
	void OnAnimatorIK (int layerIndex) {
		// 注視点がセットされていなかった場合。
		if (lookAtTarget == null) {
			// MoveTowardsを使用してゆっくり無効にする。
			lookWeight = Mathf.MoveTowards (lookWeight, 0.0f, Time.deltaTime * 0.05f);

			// それ以外の場合(目的の場所が指定されている場合）
		} else {
			// MoveTowardsを使用してゆっくり有効にする。
			lookWeight = Mathf.MoveTowards (lookWeight, 0.75f, Time.deltaTime * 0.025f);
		}

		// 目的の場所。
		if (lookAtTarget != null)
			animator.SetLookAtPosition (lookAtTarget.position);

		// 目的の場所を注視する比率をセット。
		animator.SetLookAtWeight (lookWeight);
	}
}
