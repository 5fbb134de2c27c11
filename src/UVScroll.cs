/*
 * Scrolls the material's textures while play is true; timer advances only while playing, so
 * Disable freezes the offset where it is.
 */
using UnityEngine;

public class UVScroll : CallaNixObject 
{
	// time
	public	float timer;
	
	// play 
	public	bool play = true;

	// scroll speed
	public	float speed	= 0.1f;

	void Awake() 
	{
		// prepare string array with available commands
		commandsArray = new string[3] 
		{
			"Enable",
			"Disable",
			"Switch"
		};
	}

	void Start () 
	{
	
	}

	void Update () 
	{
		if (play)
		{
			float offset = speed * timer;
			
			if (renderer.material.HasProperty("_BumpMap"))
			{
				// The bump map drifts sideways at -1/7 of its vertical scroll: speed 0.1 and timer
				// 7 give (-0.1, 0.7).
				renderer.material.SetTextureOffset ("_BumpMap", new Vector2(offset / -7f, offset));
			}
			    
			if (renderer.material.HasProperty("_MainTex"))
			{
				renderer.material.SetTextureOffset ("_MainTex", new Vector2(1f, offset)); 
			}
			
			timer += Time.deltaTime;
		}
	}

	// control methods
	public void Enable()
	{
		play = true;
	}

	public void Disable()
	{
		play = false;
	}

	public void Switch()
	{
		play = !play;
	}
}
