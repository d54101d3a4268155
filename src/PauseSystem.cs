/*
 * Reports pause state by finding a PauseController among loaded objects and reading its
 * activatePause flag. It requests pause or resume only by broadcasting the matching key, which
 * works with or without a listener.
 */
using UnityEngine;
using EleckTek;

public sealed class PauseSystem
{
	public PauseSystem ()
	{
	}
	
	public static bool IsPaused()
	{
		// The search runs on every call, and when no controller is found the game counts as not
		// paused.
		PauseController pauseController = UnityEngine.Object.FindObjectOfType(typeof(PauseController)) as PauseController;
		if (null == pauseController)
		{
			return false;
		}

		return pauseController.activatePause;
	}

	/**
	   * Pause
	   */
	public static void Pause()
	{
		Messenger.Broadcast(Message.MESSAGE_PAUSE, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/**
	   * Resume
	   */
	public static void Resume()
	{
		Messenger.Broadcast(Message.MESSAGE_RESUME, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
