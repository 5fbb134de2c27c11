/*
 * Plays or stops the attached audio on command. The on flag makes Play and Stop act only on a
 * change, so a repeat Play won't restart it.
 */
using UnityEngine;

public class Sound : CallaNixObject {

	public bool on;
	
	void Awake()
	{
		commandsArray = new string[] { "Play", "Stop", "Switch" };
	}
	
	void Start () 
	{
		if(on && audio)
			audio.Play();
	}

	void Update () 
	{
	}
	
	public void Play () 
	{
		if(audio && !on)
			audio.Play();	

		on = true;
	}
	
	public void Stop () 
	{
		if(audio && on)
			audio.Stop();
			
		on = false;
	}

	public void Switch()
	{
		if(on)
			Stop();
		else
			Play();
	}

}
