/*
 * Plays the blow-out Spine animation once, on track 0, when the day ends.
 */
using UnityEngine;
using Spine.Unity;

public class Candle : MonoBehaviour {
	[SpineAnimation]
	public string blowOutAnim;

	public SkeletonGraphic candle;

	public void OnEndOfDay() {
		candle.AnimationState.SetAnimation(0, blowOutAnim, false);
	}
}
