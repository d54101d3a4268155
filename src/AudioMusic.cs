/*
 * Music element, either a background track or a bridge, scaled by the master and music levels.
 * Awake adds an AudioSource when none exists, so fades always have a source to work on. A finished
 * fade-out is reported to AudioSystem, which decides whether to destroy the track or resume the
 * background one.
 */
using UnityEngine;

public sealed class AudioMusic : AudioElement
{
    public enum Type
    {
        BGM,
        BRIDGE,
    }

    public Type m_type = Type.BGM;

    protected override void Awake()
    {
        base.Awake();

        if (null == m_audioSource)
        {
            m_audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    protected override float CalculateVolume(float baseVolume)
    {
        return AudioSystem.Instance.MASTER_VOLUME * AudioSystem.Instance.MUSIC_VOLUME * baseVolume;
    }

    public override void Play(bool withFading)
    {
        base.Play(withFading);
    }

    public override void Stop(bool withFading)
    {
        base.Stop(withFading);
    }

    protected override void OnFadingCompleted(Fade type)
    {
        base.OnFadingCompleted(type);

        if (type == Fade.FADE_OUT)
        {
            AudioSystem.Instance.OnMusicStopped(this);
        }
    }

}
