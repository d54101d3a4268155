/*
 * Pauses the current scene when the result dialog starts. OnOK closes the dialog, and destroying
 * it broadcasts the exit-from-play-scene message.
 */
using UnityEngine;

public class PlayResultDialog : AnimatedDialog
{
    public SpriteText m_textKillPoint;
    public SpriteText m_levelExp;

    // Use this for initialization
	protected override void Start()
    {
        base.Start();
        
        Scene.CurInstance.Pause();
	}

    protected override void OnDestroy()
    {
        
        Messenger.Broadcast(Message.MESSAGE_EXIT_FROM_PLAYSCENE, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnOK()
    {
        this.Close();
    }
}
