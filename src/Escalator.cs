/*
 * Trigger zone that gives an object with dependentTag a belt speed while it stays inside: Player
 * objects through BotCtrl, "movable" objects through MovableObj's escalatorSpeed. Other tags are
 * recorded but not affected. The zone remembers the object inside so toggling enabled can replay
 * exit or enter on it.
 */
using UnityEngine;

public class Escalator : CallaNixObject {
	
	public GameObject dependentObj;
	public bool isInTrigger;
	
	public string dependentTag = "Player";

	public float speed = 1;
	
	[SerializeField]
	private bool _enabled = true;
	
	public new bool enabled
	{
		get { return _enabled; }
		set 
		{ 
			// Exit runs while still enabled so it removes the speed; it also clears isInTrigger
			// and dependentObj.
			if(!value && isInTrigger)
				OnTriggerExit(dependentObj.collider);

			_enabled = value;
			
			// Enter runs after the flag is set, so its enabled check passes and speed is applied.
			if(_enabled && isInTrigger)
				OnTriggerEnter(dependentObj.collider);
		}
	}
	
	void Awake()
	{
		commandsArray = new string[] { "Enable", "Disable", "Switch" };
	}
	
	void Start () 
	{
	}
	
	void OnTriggerEnter( Collider other ) 
	{
		if(other.gameObject.tag == dependentTag)
		{
			isInTrigger = true;
			dependentObj = other.gameObject;
			
			if(enabled)
			{
				if(dependentTag == "Player")
				{
					other.transform.GetComponent<BotCtrl>().slowDownEscalatorSpeed = false;
					other.transform.GetComponent<BotCtrl>().escalatorSpeed = speed;
				}

				if(dependentTag == "movable")
				{
					other.transform.GetComponent<MovableObj>().escalatorSpeed = speed;
				}
			}
		}
	}

	void OnTriggerExit( Collider other ) 
	{
		if(other.gameObject.tag == dependentTag)
		{
			isInTrigger = false;
			
			if(enabled)
			{	
				if(dependentTag == "Player")
					other.transform.GetComponent<BotCtrl>().ResetEscalatorSpeed();

				if(dependentTag == "movable")
				{
					// MovableObj multiplies its velocity by this, so zero stops its belt motion.
					other.transform.GetComponent<MovableObj>().escalatorSpeed = 0;
				}
			}

			dependentObj = null;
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
	
	void OnDrawGizmos() 
	{
		Gizmos.color = enabled ? Color.green : Color.yellow;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z) , new Vector3(.3f, .3f, .3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size );
	}
}
