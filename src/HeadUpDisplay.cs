/*
 * Plays a sound on the local player's level-up message and broadcasts an open-option-dialog
 * request when the system button is clicked. It also shows or hides all InteractiveFrame children
 * together. The frame list is gathered in Start, replacing whatever the public field held.
 */
using UnityEngine;

public class HeadUpDisplay : MonoBehaviour
{
    public AudioClip m_levelUpSoundClip = null;

    public InteractiveFrame[] m_interactiveFrames = null;

    private void Start()
    {
        m_interactiveFrames = GetComponentsInChildren<InteractiveFrame>();
        Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_LEVEL_UP, OnPlayerLevelUp);
    }

    private void OnDestroy()
    {
        // Removing the listener on destroy stops the messenger from calling into a destroyed
        // object.
        Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_LEVEL_UP, OnPlayerLevelUp);
    }

    private void OnPlayerLevelUp()
    {
        AudioSystem.Instance.PlayEffect(m_levelUpSoundClip);
    }

    public void OnClickedSystemButton()
    {
        Messenger.Broadcast(Message.MESSAGE_OPEN_OPTION_DIALOG, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void Show()
    {
        foreach (InteractiveFrame interactiveFrame in m_interactiveFrames)
        {
            interactiveFrame.Show();
        }
    }

    public void Hide()
    {
        foreach (InteractiveFrame interactiveFrame in m_interactiveFrames)
        {
            interactiveFrame.Hide();
        }
    }
}
