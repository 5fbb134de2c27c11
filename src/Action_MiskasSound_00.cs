/*
 * Switches to chase audio when executed: the background effects, music and breathing stop, the run
 * sound restarts at the volume recorded in Start, and the roar plays one second later through
 * Invoke by method name. Setting the volume before Play makes the run sound start at its inspector
 * level even if it was lowered after Start.
 */
using UnityEngine;

public class Action_MiskasSound_00 : BaseAction
{
	//-------------------
	//--- VAR
	//-------------------
	public GameObject soundBgFx;
	public GameObject soundBgMusic;
	public GameObject soundRun;
	public GameObject soundBreath;
	public GameObject soundRoar;
	private float initRunVolume = 0.0f;


	//-------------------
	//--- FUNCTIONS
	//-------------------
	/*------------------------------------------------------------*/
	private void Start()
	{
		// Set Character Run Volume
		if( soundRun && soundRun.audio ) {
			initRunVolume = soundRun.audio.volume;
		}
	}

	/*------------------------------------------------------------*/
	private	void PlayRoar()
	{
		if( soundRoar && soundRoar.audio ) {
			soundRoar.audio.Play();
		}
	}

	/*------------------------------------------------------------*/
	public override void Execute()
	{
		// Stop Background FX
		if( soundBgFx && soundBgFx.audio ) {
			soundBgFx.audio.Stop();
		}
		
		// Stop Background Music
		if( soundBgMusic && soundBgMusic.audio ) {
			soundBgMusic.audio.Stop();
		}
		
		// Enable Run Sound
		if( soundRun && soundRun.audio ) {
			soundRun.audio.volume = initRunVolume;
			soundRun.audio.Play();
		}
		
		// Stop character's breath music
		if( soundBreath && soundBreath.audio ) {
			soundBreath.audio.Stop();
		}
		
		// Play character's roar music
		Invoke("PlayRoar", 1.0f);
	}
}
