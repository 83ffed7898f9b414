// Stand-in for the particle emitter script on the ball's effect objects, which the ball only messages
// (SendMessage "SetEmitEnabled"): it keeps whether it emits and logs each switch ("Effect: NAME on/off").
using UnityEngine;

public class ParticleEmitterSwitch : MonoBehaviour
{
	public bool emitting;

	public void SetEmitEnabled(bool enabled)
	{
		if (emitting == enabled) return;
		emitting = enabled;
		Debug.Log("Effect: " + name + (enabled ? " on" : " off"));
	}
}
