/*
 * A lazily created shared pitch counter. GetPitch returns 1.0 when more than a second has passed
 * since the previous call; otherwise each call raises the pitch by 0.1, up to 2.0.
 */
using UnityEngine;

public class CollectibleAudio
{
	private static CollectibleAudio instance = null;
	private const float DELTA_PITCH = 0.1f;
	
	private const float MAX_TIME_TO_CHANGE_PITCH = 1.0f;
	
	private float currentPitch = 0.0f;

	private float lastTime;
	
	private float initialPitch = 1.0f;
	private float maxPitch = 2.0f;
	
	public static CollectibleAudio  GI ()
	{
		if( instance == null ) {
			instance = new CollectibleAudio();
		}
		return instance;
	}
	
	public float GetPitch()
	{
		// Example: calls at 0.5, 0.9 and 1.3 seconds after construction return 1.0, 1.1 and 1.2. A
		// next call at 2.5 seconds is more than a second later, so it returns 1.0.
		if (Time.time - lastTime <= MAX_TIME_TO_CHANGE_PITCH ) {
			if (currentPitch == 0) {
				currentPitch = initialPitch;
			}
			else {
				currentPitch += DELTA_PITCH;
			}
			
			currentPitch = Mathf.Clamp(currentPitch,initialPitch,maxPitch);
		}else {
			currentPitch = initialPitch;
		}

		lastTime = Time.time;
		return currentPitch;
	}
	
	public CollectibleAudio()
	{
		lastTime = Time.time;
	}
}
