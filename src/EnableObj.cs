/*
 * Activates every non-null target delayTime seconds after Start; Enable can also be called
 * directly as a command.
 */
using UnityEngine;

public class EnableObj : CallaNixObject {
	
	public float delayTime;
	public GameObject[] targets = new GameObject[3];

	void Awake()
	{
		commandsArray = new string[] { "Enable" };
	}
	
	void Start () 
	{
		Invoke("Enable", delayTime );
	}

	public void Enable()
	{
		foreach(GameObject go in targets)
		{
			if(go)
				go.SetActive(true);
		}
	}
	
}
