/*
 * Sound-effect element whose volume is master level times effect level times the base volume.
 */
using UnityEngine;

public sealed class AudioEffect : AudioElement
{
	protected override float CalculateVolume(float baseVolume)
	{
		return AudioSystem.Instance.MASTER_VOLUME * AudioSystem.Instance.EFFECT_VOLUME * baseVolume;
	}
}
