/// <summary>
/// Closes like an animated dialog, then broadcasts the next-wave message, and does not require a
/// listener.
/// </summary>
public class WaveClearNoti : AnimatedDialog 
{
  public override void Close ()
  {
    base.Close ();

    Messenger.Broadcast("MESSAGE_MISSION_NEXT_WAVE", MessengerMode.DONT_REQUIRE_LISTENER);
  }
}
