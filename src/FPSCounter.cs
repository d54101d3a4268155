/*
 * Averages per-frame rates over a time window: once started as a coroutine, Update sums
 * timeScale/deltaTime each frame and every updateInterval seconds publishes the mean in current.
 */
using UnityEngine;
using System.Collections;

public class FPSCounter
{
	public float current = 0.0f;
	
	private float accum   = 0.0f;
	private int   frames  = 1;
	private float timeleft;
	private float delta   = 0.0f;
	
	public float updateInterval = 0.5f;
	
	public FPSCounter()
	{
		timeleft = updateInterval;
	}
	
	public IEnumerator	Update()
	{
		yield return null;
		
		while( true )
		{
			// Update FPS
			delta     =   Time.deltaTime;
			timeleft -=   delta;
			accum    += ( Time.timeScale / delta );
			++frames;
		
			if( timeleft <= 0.0f )
			{
				// Example: 30 frames at 1/60 s sum to 1800, so current becomes 60.
				current   = ( accum / frames );
				timeleft  = updateInterval;
				accum     = 0.0f;
				frames    = 0;
			}
			
			yield return null;
		}
	}
}
