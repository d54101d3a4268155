/*
 * Plays its clip through the pooled sound effects each time the object is enabled.
 */
using UnityEngine;

public class AudioShooter : MonoBehaviour
{
	public AudioClip m_audioClip = null;

	void OnEnable()
	{
		AudioSystem.Instance.PlayEffect(m_audioClip);
	}
}
