/*
 * Plays a timed sound sequence when executed: background effects start at once, background music
 * fades in from silence after 3 seconds, breathing starts after 6 seconds, and the run sound fades
 * out to a stop. The roar is stopped after 3 seconds. Start records the inspector volumes of the
 * music and run sources, which Update uses as fade targets and rates. The delayed steps run
 * through Invoke by method name. StopRoar is scheduled even with no roar assigned, which is why it
 * checks for null itself.
 */
using UnityEngine;

public class Action_PelkeSound_01 : BaseAction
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
				// The fade takes about 3.3 seconds (1 / 0.3) at any recorded level, for example
				// 0.18 per second toward 0.6. A level of 0 ends it on the first frame.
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
				// The run sound drops by 0.3 of its recorded level per second, about 3.3 seconds
				// from full. Clearing soundRunIsPlaying after Stop ends the fade.
				soundRun.audio.volume -= Time.deltaTime * 0.3f * initRunVolume;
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
		
		// Stop character's roar music
		Invoke("StopRoar", 3.0f);
	}
}
