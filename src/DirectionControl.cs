/*
 * Trigger zone that, when the activator enters, points the CheckPoint component on the scene
 * object named "Direction" at target and can turn that CheckPoint on or off. Entry is ignored
 * while the zone's own enabled flag is false. The enum chooses whether the CheckPoint is enabled,
 * disabled or left alone.
 */
using UnityEngine;

public class DirectionControl : CallaNixObject {
	
	public GameObject target;
	
	public GameObject activator;
	
	public Command command = Command.None;

	public bool dependencyGizmos = true;
	
	private GameObject direction;
	
	[SerializeField]
	private bool _enabled = true;

	public string activatorTag = "Player";

	/// <summary>
	/// Hides Behaviour.enabled: it only gates the trigger handlers, and the component keeps
	/// receiving events.
	/// </summary>
	public new bool enabled
	{
		get { return _enabled; }
		set { _enabled = value;	}
	}

	public enum Command
	{
		None,
		Enable,
		Disable
	}

	void Awake()
	{
		commandsArray = new string[] { "Enable", "Disable", "Switch" };
	}
		
	void Start () 
	{
		// Looked up by name once; without an object called Direction the trigger does nothing.
		direction = GameObject.Find("Direction");
	}
	
	void OnTriggerEnter( Collider col ) 
	{
		if(!enabled)
			return;
		
		if(CheckActivator(col.gameObject))
		{
			if(direction && target)
				direction.GetComponent<CheckPoint>().SetCheckPoint(target);
			
			// Command None matches no case, so only the checkpoint target changes.
			if(direction)
			switch(command)
			{
			case Command.Enable:
				direction.GetComponent<CheckPoint>().enabled = true;
				break;
			case Command.Disable:
				direction.GetComponent<CheckPoint>().enabled = false;
				break;
			}
		}
	}

	void OnTriggerExit( Collider col ) 
	{		
		if(!enabled)
			return;
		
		if(CheckActivator(col.gameObject))
		{
		
		}
	}
	
	public void Enable()
	{
		enabled = true;
	}
	
	public void Disable()
	{
		enabled = false;
	}
	
	public void Switch()
	{
		enabled = !enabled;
	}
	
	bool CheckActivator(GameObject go)
	{
		// True when the object is the assigned activator or carries activatorTag; either match is
		// enough.
		bool result = false;
		
		if(go == activator)
			result = true;
			
		if(go.tag == activatorTag)
			result = true;
			
		return result;
	}
	
	void OnDrawGizmos() 
	{
		Gizmos.color = enabled ? Color.black : Color.yellow;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z) , new Vector3(.3f, .3f, .3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size );
		Gizmos.DrawLine(transform.position-new Vector3(transform.collider.bounds.extents.x, 0, 0), transform.position+new Vector3(transform.collider.bounds.extents.x, 0, 0));	
		Gizmos.DrawLine(transform.position-new Vector3(0, 0, transform.collider.bounds.extents.z), transform.position+new Vector3(0, 0, transform.collider.bounds.extents.z));		
		
		if(dependencyGizmos)
		{
			float ballSize = .15f;
			Gizmos.color = Color.white;		
			if(target)
			{
				Gizmos.DrawLine(transform.position, target.transform.position);
				Gizmos.DrawSphere(target.transform.position, ballSize);
			}
		}
	}
}
