/*
 * Base for a playable sound that holds clips, an AudioSource and a base volume. Every volume
 * passes through the subclass's CalculateVolume. Play(bool) picks a random clip from m_audioClips,
 * while the clip overloads play a given clip either looped or as a one-shot. Fades run in Update.
 * Play and Stop with fading set the fade type, record the start time and enable the component.
 * After one second Update disables it, stops a faded-out source and calls OnFadingCompleted.
 */
using UnityEngine;

public abstract class AudioElement : MonoBehaviour
{

    public enum Fade { NONE, FADE_IN, FADE_OUT }

    public bool m_loop;
    public bool m_playOnAwake;
    public AudioClip[] m_audioClips;
    public AudioSource m_audioSource;

    private Fade m_fadeType = Fade.NONE;
    private float m_fadeStartTime;

    public float m_baseVolume = 1.0f;
    private float m_curVolume = 1.0f;

    protected abstract float CalculateVolume(float baseVolume);

    protected virtual void Awake()
    {
        if (null == m_audioSource)
        {
            // Falls back to an AudioSource on the same object. This can still be null, in which
            // case Play(bool) uses PlayClipAtPoint.
            m_audioSource = audio;
        }

        enabled = m_playOnAwake;
    }

    protected virtual void Start()
    {
        if (m_playOnAwake)
        {
            Play();
        }
    }

    public bool IsPlaying()
    {
        return m_audioSource.isPlaying;
    }

    public bool IsPlaying(AudioClip audioClip)
    {
        // Compares only the assigned clip, not whether the source is actually playing; false if
        // no clip has been assigned yet.
        return null != m_audioSource.clip && m_audioSource.clip.Equals(audioClip);
    }

    public virtual void Play(bool withFading)
    {
        // An empty clip array plays nothing, but it still sets up the fade below.
        if (0 < m_audioClips.Length)
        {
            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Length - 1 can be picked.
            AudioClip audioClip = m_audioClips[Random.Range(0, m_audioClips.Length)];

            if (null == m_audioSource)
            {
                // Without a source, the clip plays once at the world origin, so this element
                // cannot loop, fade or stop it.
                AudioSource.PlayClipAtPoint(audioClip, Vector3.zero, CalculateVolume(m_baseVolume));
            }
            else
            {
                m_audioSource.loop = m_loop;
                m_audioSource.clip = audioClip;
                m_audioSource.volume = CalculateVolume(m_baseVolume);
                m_audioSource.Play();
            }
        }

        // Without fading the component is disabled. With fading the volume ramps from 0 to base
        // over one second.
        enabled = withFading;
        if (withFading)
        {
            m_curVolume = 0.0f;
            m_fadeType = Fade.FADE_IN;
            m_fadeStartTime = Time.time;
        }
    }

	public void Play(AudioClip audioClip, bool loop, float volume)
	{
		if (null == audioClip)
		{
			return;
		}

		m_loop = loop;
		m_audioSource.loop = loop;
		m_audioSource.volume = CalculateVolume(volume);
		// Looping replaces the source's clip, while one-shots leave it alone, so IsPlaying(clip)
		// can only match looped clips.
		if ( loop )
		{
			m_audioSource.clip = audioClip;
			// A disabled AudioSource still gets loop and volume set, but nothing is played.
			if (m_audioSource.enabled)
			{
				m_audioSource.Play();
			}
		}
		else if (m_audioSource.enabled)
		{
			m_audioSource.PlayOneShot(audioClip);
		}
	}

	public void Play(AudioClip audioClip, bool loop)
	{
		Play(audioClip, loop, m_baseVolume);
	}

    public void Play(AudioClip audioClip)
    {
        Play(audioClip, false, m_baseVolume);
    }

    public virtual void Stop(bool withFading)
    {
        if (null != m_audioSource && !withFading)
        {
            // Without fading the source stops at once; a fade-out stops it when the fade completes.
            m_audioSource.Stop();
        }

        if (!withFading)
        {
            return;
        }

        enabled = true;
        // Fade-out always starts from the base volume, not the current level; e.g. base 0.8 falls
        // from 0.8 to 0 over one second.
        m_curVolume = m_baseVolume;
        m_fadeType = Fade.FADE_OUT;
        m_fadeStartTime = Time.time;
    }

    public void Play()
    {
        Play(false);
    }

    public void Stop()
    {
        Stop(false);
    }

	/// <summary>
	/// Mute audio diviced in audiosource
	/// </summary>
	/// <param name="mute">true : mute. false : unmute</param>
	public void Mute(bool mute)
	{
		if( null != m_audioSource )
		{
			m_audioSource.mute = mute;			
		}
	}

    public void UpdateVolume()
    {
        if (null != m_audioSource)
        {
            // Only a playing source is refreshed. Each Play recalculates the volume anyway.
            if (m_audioSource.isPlaying)
            {
                m_audioSource.volume = CalculateVolume(m_baseVolume);
            }
        }
    }

    protected virtual void OnFadingCompleted(Fade type)
    {
        if (m_fadeType == Fade.FADE_IN)
        {
            m_curVolume = m_baseVolume;
        }
        else
        {
            m_curVolume = 0.0f;
        }

        m_fadeType = Fade.NONE;

        if (null != m_audioSource)
        {
            m_audioSource.volume = CalculateVolume(m_curVolume);
        }
    }

    protected virtual void Update()
    {
        if (Fade.NONE == m_fadeType)
        {
            return;
        }

        // Elapsed seconds serve directly as the fade fraction, so every fade takes one second;
        // e.g. 0.25 s into a fade-in at base 0.8 gives 0.2.
        float progressRate = Time.time - m_fadeStartTime;
        if (1.0f < progressRate)
        {
            enabled = false;
            // The source is stopped here because Stop(true) only started the fade.
            if (Fade.FADE_OUT == m_fadeType && null != m_audioSource)
            {
                m_audioSource.Stop();
            }
            OnFadingCompleted(m_fadeType);
            return;
        }

        if (m_fadeType == Fade.FADE_IN)
        {
            m_curVolume = m_baseVolume * progressRate;
        }
        else
        {
            m_curVolume = m_baseVolume * (1.0f - progressRate);
        }

        if (null != m_audioSource)
        {
            m_audioSource.volume = CalculateVolume(m_curVolume);
        }
    }

}
