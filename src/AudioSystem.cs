/*
 * Global audio manager, created by Instance on a new object that persists across scenes. Awake
 * builds a listener child, restores saved levels and creates a pool of pooled effect players.
 * Setting a level pushes it to every loaded effect or music element and saves it. PlayMusic
 * instantiates a music prefab and fades out what is playing. A bridge fades out the background
 * track but keeps it, so it can fade back in when OnMusicStopped sees the current bridge finish.
 * LateUpdate keeps the listener on a source transform, or at the origin when none is set.
 */
using UnityEngine;

public class AudioSystem : MonoBehaviour
{
    [System.Serializable]
    public enum SoundType
    {
        SFX = 0,
        BGM = 1
    }

    private const string MASTER_VOLUME_TAG = "MASTER_VOLUME";
    private const string EFFECT_VOLUME_TAG = "EFFECT_VOLUME";
    private const string MUSIC_VOLUME_TAG = "MUSIC_VOLUME";

    private const string FIRST_TIME_STRING = "FIRST_TIME";

    /// <summary>
    /// Size of the effect pool. No more than this many pooled effects sound at once, and further
    /// requests are dropped.
    /// </summary>
    private const int MAX_AUDIO_EFFECT_BUFFER = 10;

    private static AudioSystem s_instance;
    public static AudioSystem Instance
    {
        get
        {
            if (null == s_instance)
            {
                // Created on first access. AddComponent runs Awake at once, so the returned
                // instance already has its listener and pool.
                GameObject go = new GameObject("- AUDIO SYSTEM -");
                if (null != go)
                {
                    s_instance = go.AddComponent<AudioSystem>();
                }
            }

            return s_instance;
        }
    }

    private AudioListener m_audioListener;
    private Transform m_audioListenerTransform;
    /// <summary>
    /// Transform the listener copies in LateUpdate; null leaves the listener at the origin.
    /// </summary>
    private Transform m_audioListenerSrcTransform;
    private AudioSource m_audioSource;

    /// <summary>
    /// Background track that is current, kept while a bridge plays so it can be resumed.
    /// </summary>
    private AudioMusic m_curMusic = null;
    private AudioMusic m_curBridge = null;

    private float m_masterVolume = 1.0f;
    private float m_effectVolume = 0.75f;
    /// <summary>
    /// Defaults used when no level was saved: master 1, effects 0.75, music 0.25.
    /// </summary>
    private float m_musicVolume = 0.25f;

    private AudioEffect[] m_audioEffect = new AudioEffect[MAX_AUDIO_EFFECT_BUFFER];

    void Awake()
    {
        GameObject listenerGO = new GameObject("LISTENER");
        m_audioListener = listenerGO.AddComponent<AudioListener>();
        m_audioListenerTransform = listenerGO.transform;
        m_audioListenerTransform.parent = this.transform;
        m_audioListenerTransform.position = Vector3.zero;
        m_audioListenerTransform.rotation = Quaternion.identity;

        m_audioSource = gameObject.AddComponent<AudioSource>();

        // The saved levels come back; a key never saved keeps the default.
        if (PlayerPrefs.HasKey(MASTER_VOLUME_TAG)) m_masterVolume = LoadMasterVolume();
        if (PlayerPrefs.HasKey(EFFECT_VOLUME_TAG)) m_effectVolume = LoadEffectVolume();
        if (PlayerPrefs.HasKey(MUSIC_VOLUME_TAG)) m_musicVolume = LoadMusicVolume();

        PrepareAudioEffectBuffer();

        // Keeps the manager, its listener and its pool across scene loads.
        DontDestroyOnLoad(this);
    }

    void PrepareAudioEffectBuffer()
    {
        for (int i = 0; i < MAX_AUDIO_EFFECT_BUFFER; i++)
        {
            GameObject audioEffectGO = new GameObject(string.Format("AUDIO_EFFECT_{0:00}", i));
            audioEffectGO.transform.parent = transform;

            AudioSource audioSource = audioEffectGO.AddComponent<AudioSource>();
            audioSource.minDistance = 5.0f;
            audioSource.maxDistance = 10.0f;
            audioSource.rolloffMode = AudioRolloffMode.Linear;

            // AddComponent runs AudioEffect.Awake at once, which picks up the AudioSource added
            // just above.
            m_audioEffect[i] = audioEffectGO.AddComponent<AudioEffect>();
        }
    }

    public float MASTER_VOLUME
    {
        get { return m_masterVolume; }

        set
        {
            m_masterVolume = value;
            // Master scales both groups, so every effect and music element is refreshed.
            s_instance.UpdateStatus();
            SaveMasterVolume();
        }
    }

    public float EFFECT_VOLUME
    {
        get { return m_effectVolume; }

        set
        {
            m_effectVolume = value;
            s_instance.UpdateEffectStatus();
            SaveEffectVolume();
        }
    }

    public float MUSIC_VOLUME
    {
        get { return m_musicVolume; }

        set
        {
            m_musicVolume = value;
            s_instance.UpdateMusicStatus();
            SaveMusicVolume();
        }
    }

    public void SaveMasterVolume()
    {
        PlayerPrefs.SetFloat(MASTER_VOLUME_TAG, MASTER_VOLUME);
    }

    public float LoadMasterVolume()
    {
        return PlayerPrefs.GetFloat(MASTER_VOLUME_TAG);
    }

    public void SaveEffectVolume()
    {
        PlayerPrefs.SetFloat(EFFECT_VOLUME_TAG, EFFECT_VOLUME);
    }

    public float LoadEffectVolume()
    {
        return PlayerPrefs.GetFloat(EFFECT_VOLUME_TAG);
    }

    public void SaveMusicVolume()
    {
        PlayerPrefs.SetFloat(MUSIC_VOLUME_TAG, MUSIC_VOLUME);
    }

    public float LoadMusicVolume()
    {
        return PlayerPrefs.GetFloat(MUSIC_VOLUME_TAG);
    }

    void UpdateEffectStatus()
    {
        // Scans every loaded AudioEffect, pooled ones included, and only playing sources change
        // volume.
        AudioEffect[] audioEffects = FindSceneObjectsOfType(typeof(AudioEffect)) as AudioEffect[];
        foreach (AudioEffect audioEffect in audioEffects)
        {
            audioEffect.UpdateVolume();
        }
    }

    void UpdateMusicStatus()
    {
        AudioMusic[] audioMusics = FindSceneObjectsOfType(typeof(AudioMusic)) as AudioMusic[];
        foreach (AudioMusic audioMusic in audioMusics)
        {
            audioMusic.UpdateVolume();
        }
    }

    void UpdateStatus()
    {
        UpdateEffectStatus();
        UpdateMusicStatus();
    }

    public void PlayMusic(GameObject musicPrefab)
    {
        // musicPrefab must carry an AudioMusic component. Its name is copied back so the clone
        // keeps the prefab's name.
        GameObject go = Instantiate(musicPrefab) as GameObject;
        if (null != go)
        {
            go.name = musicPrefab.name;
            go.transform.parent = transform;

            AudioMusic audioMusic = go.GetComponent<AudioMusic>();

            if (AudioMusic.Type.BGM == audioMusic.m_type)
            {
                if (null != m_curMusic)
                {
                    // The old track fades out, and because m_curMusic already points at the new
                    // one by then, OnMusicStopped destroys it.
                    m_curMusic.Stop(true);
                }

                if (null != m_curBridge)
                {
                    m_curBridge.Stop(true);
                    // Cleared so that the old bridge's fade-out ends in destruction instead of
                    // resuming music.
                    m_curBridge = null;
                }

                m_curMusic = audioMusic;
                m_curMusic.Play(true);
            }
            else if (audioMusic.m_type == AudioMusic.Type.BRIDGE)
            {
                if (null != m_curMusic)
                {
                    // The background track fades out but stays m_curMusic, so OnMusicStopped keeps
                    // it for after the bridge.
                    m_curMusic.Stop(true);
                }

                if (null != m_curBridge)
                {
                    m_curBridge.Stop(true);
                }

                m_curBridge = audioMusic;
                m_curBridge.Play(true);
            }
        }
    }

    public void StopMusic(AudioMusic audioMusic)
    {

    }

    public void OnMusicStopped(AudioMusic music)
    {
        // If the current bridge finishes a fade-out, it is destroyed and the background track
        // fades back in with a freshly picked random clip.
        if (m_curBridge == music)
        {
            m_curBridge = null;

            GameObject.Destroy(music.gameObject);

            if (null != m_curMusic)
            {
                m_curMusic.Play(true);
            }
        }
        else if (null == m_curBridge || m_curMusic != music)
        {
            // 브리지(후속곡)가 아닐 경우에만 삭제
            GameObject.Destroy(music.gameObject);
        }
    }

    public void MuteMusic(bool mute)
    {
        // Unmuting sets a fixed 0.5, not the earlier level, and the setter saves whichever value
        // is set.
        MUSIC_VOLUME = mute ? 0.0f : 0.5f;
        if (null != m_curMusic)
        {
            // Also mutes the current track's source, so it stays silent even after later level
            // changes.
            m_curMusic.Mute(mute);
        }
    }

    public void MuteEffect(bool mute)
    {
        EFFECT_VOLUME = mute ? 0.0f : 0.5f;
    }

    public void PlayEffect(AudioClip audioClip)
    {
        if (null == audioClip)
        {
            return;
        }

        // Takes the first pooled player whose source is not playing; if none is free, the sound is
        // dropped.
        for (int i = 0; i < MAX_AUDIO_EFFECT_BUFFER; i++)
        {
            if (!m_audioEffect[i].IsPlaying())
            {
                m_audioEffect[i].Play(audioClip);
                return;
            }
        }
    }

    public void PlayEffect(AudioClip audioClip, Vector3 position)
    {
        if (null == audioClip)
        {
            return;
        }

        for (int i = 0; i < MAX_AUDIO_EFFECT_BUFFER; i++)
        {
            if (!m_audioEffect[i].IsPlaying())
            {
                // Moves the pooled player so its 5-to-10-unit linear rolloff is measured from this
                // point.
                m_audioEffect[i].transform.position = position;
                m_audioEffect[i].Play(audioClip);
                return;
            }
        }

    }

    public void SetListenerTransform(Transform listenerTransform)
    {
        m_audioListenerSrcTransform = listenerTransform;
        // A null source parks the listener at the origin, where LateUpdate leaves it.
        if (null == m_audioListenerSrcTransform)
        {
            m_audioListenerTransform.position = Vector3.zero;
            m_audioListenerTransform.rotation = Quaternion.identity;
        }
    }

    void LateUpdate()
    {
        if (null != m_audioListenerSrcTransform)
        {
            m_audioListenerTransform.position = m_audioListenerSrcTransform.position;
            m_audioListenerTransform.rotation = m_audioListenerSrcTransform.rotation;
        }
    }

}
