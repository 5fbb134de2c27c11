/*
 * Collision trap: while activated, an object tagged targetTag that hits it gets a Hit command,
 * with the trap as argument, through its CallaNixObject component. Activate, Deactivate and Switch
 * toggle the activated flag.
 */
using UnityEngine;

public class Trap : CallaNixObject {

	public bool activated = true;
	
	public string targetTag = "Player";
	
	void Awake()
	{
		commandsArray = new string[] { "Activate", "Deactivate", "Switch" };
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	
	}

	void OnCollisionEnter( Collision collision ) 
	{	
		if(collision.gameObject.tag == targetTag && activated)
		{
			// The collided object must carry an CallaNixObject-derived component to receive the
			// command.
			if(collision.gameObject.GetComponent<CallaNixObject>())
			{
				// GetComponent returns the first CallaNixObject-derived component if several are
				// attached.
				collision.gameObject.GetComponent<CallaNixObject>().ExecuteCommand("Hit", gameObject);
			}
			else
			{
				Debug.LogWarning("'" + gameObject.name + "' has no Components, derived from CallaNixObject class.");
			}
		}
		
	}
	
	public void Activate()
	{
		activated = true;
	}
	
	public void Deactivate()
	{
		activated = false;
	}
	
	public void Switch()
	{
		activated = !activated;
	}
}
