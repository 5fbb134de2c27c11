/*
 * Plays a timed sound sequence when executed. Background effects and the soundNooo clip start at
 * once, the chicken clip follows after 2 seconds, background music fades in from silence after 3
 * seconds, breathing starts after 6 seconds, and the run sound fades out. Start records the
 * inspector volumes of the music and run sources, and Update uses them: it raises the music to its
 * recorded level and lowers the run sound to zero, then stops it. The delayed steps are scheduled
 * with Invoke by method name, so renaming those methods breaks them without a compile error.
 */
using UnityEngine;

public class Action_HrotorgSound_01 : BaseAction
{
	//-------------------
	//--- VAR
	//-------------------
	public GameObject soundBgFx;			
	public GameObject soundBgMusic;			
	public GameObject soundRun;				
	private bool enableBgFade = false;
	private bool enableRunFade = false;
	private bool soundRunIsPlaying = false;
	private float initBgMusicVolume = 0.0f;
	private float initRunVolume = 0.0f;
	public GameObject soundBreath;
	public GameObject soundRoar;
	public GameObject soundNooo;
	public GameObject soundChicken;

	
	//-------------------
	//--- FUNCTIONS
	//-------------------
	/*------------------------------------------------------------*/
	private void Start()
	{
		// Set Background Music Volume
		if( soundBgMusic && soundBgMusic.audio ) {
			initBgMusicVolume = soundBgMusic.audio.volume;
		}
		
		// Set Character Run Volume
		if( soundRun && soundRun.audio ) {
			initRunVolume = soundRun.audio.volume;
		}
	}
	
	/*------------------------------------------------------------*/
	private void Update()
	{
		// Transition Background Music
		if( enableBgFade ) {
			if( soundBgMusic.audio ) {
				// The step scales with the recorded level, so the fade takes about 3.3 seconds (1
				// / 0.3) at any level; a target of 0.6 grows by 0.18 per second. A recorded level
				// of 0 meets the target on the first frame and ends the fade.
				soundBgMusic.audio.volume += Time.deltaTime * 0.3f * initBgMusicVolume;
				if( soundBgMusic.audio.volume >= initBgMusicVolume ) {
					soundBgMusic.audio.volume = initBgMusicVolume;
					enableBgFade = false;
				}
			}
		}
		
		// Transition Character's Run Music
		if( enableRunFade && soundRunIsPlaying ) {
			if( soundRun.audio ) {
				// Starting from the recorded level, the sound falls to silence in about 2 seconds
				// (1 / 0.5). Clearing soundRunIsPlaying after Stop ends the fade for good.
				soundRun.audio.volume -= Time.deltaTime * 0.5f * initRunVolume;
				if( soundRun.audio.volume <= 0.0f ) {
					soundRun.audio.Stop();
					soundRunIsPlaying = false;
				}
			}
		}
	}

	/*------------------------------------------------------------*/
	private void EnableBgFade()
	{
		// Prepare Background Music Volume for transition
		soundBgMusic.audio.volume = 0.0f;
		soundBgMusic.audio.Play();
		enableBgFade = true;
	}
	
	/*------------------------------------------------------------*/
	private void PlayBreath()
	{
		soundBreath.audio.Play();
	}
	
	/*------------------------------------------------------------*/
	private	void StopRoar()
	{
		if( soundRoar && soundRoar.audio ) {
			soundRoar.audio.Stop();
		}
	}

	/*------------------------------------------------------------*/
	private	void PlayChicken()
	{
		soundChicken.audio.Play();
	}

	/*------------------------------------------------------------*/
	public override void Execute()
	{
		// Play Background FX
		if( soundBgFx && soundBgFx.audio ) {
			soundBgFx.audio.Play();
		}
		
		// Play Background Music
		if( soundBgMusic && soundBgMusic.audio ) {
			Invoke("EnableBgFade", 3.0f);
		}
		
		// Enable Run Sound
		if( soundRun && soundRun.audio ) {
			enableRunFade = true;
			soundRunIsPlaying = true;
		}
		
		// Play character's breath music
		if( soundBreath && soundBreath.audio ) {
			Invoke("PlayBreath", 6.0f);
		}
		
		// Play character's roar music
		if( soundNooo && soundNooo.audio ) {
			soundNooo.audio.Play();
		}

		// Play chicken sound
		if( soundChicken && soundChicken.audio ) {
			Invoke("PlayChicken", 2.0f);
		}
	}
}
