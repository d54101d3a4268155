// Stand-in for the ex2D package: exSpriteAnimClip (a sprite animation clip asset: name, length in
// seconds) and exSpriteAnimation (plays one of its clips by name until the clip's length has passed
// in game time).
// Layouts set: exSpriteAnimation.animations (exSpriteAnimClip items with name and length).
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : ScriptableObject
{
	public float length;
}

public class exSpriteAnimation : MonoBehaviour
{
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	exSpriteAnimClip m_playing;
	float m_time;

	public void Play(string name)
	{
		m_playing = null;
		foreach(exSpriteAnimClip clip in animations)
			if(clip != null && clip.name == name) m_playing = clip;
		m_time = 0f;
		if(m_playing == null) Debug.LogWarning("exSpriteAnimation: no clip named " + name + " on " + gameObject.name);
	}

	void Update()
	{
		if(m_playing == null) return;
		m_time += Time.deltaTime;
		if(m_time >= m_playing.length) m_playing = null;
	}
}
