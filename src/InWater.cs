/*
 * Trigger zone that slows a Player-tagged object: on entry it sets BotCtrl's isInWater flag and
 * sets SPEED_IN_WATER to speedInWater, and on exit it clears the flag. Only the Player tag has an
 * effect. The zone remembers the object inside so toggling enabled can replay exit or enter on it.
 */
using UnityEngine;

public class InWater : CallaNixObject {
	
	public GameObject dependentObj;
	public bool isInTrigger;
	
	public string dependentTag = "Player";
	
	[SerializeField]
	private bool _enabled = true;

	public float speedInWater = 0.5f;
	
	public new bool enabled
	{
		get { return _enabled; }
		set 
		{ 
			// Exit must run before the flag drops, since it only clears isInWater while enabled;
			// it also forgets the object.
			if(!value && isInTrigger)
				OnTriggerExit(dependentObj.collider);

			_enabled = value;
			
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
	
	void Update () 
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
					other.transform.GetComponent<BotCtrl>().isInWater = true;
					other.transform.GetComponent<BotCtrl>().SPEED_IN_WATER = speedInWater;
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
				{
					// SPEED_IN_WATER is left as set; only the flag is cleared.
					other.transform.GetComponent<BotCtrl>().isInWater = false;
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
		Gizmos.color = enabled ? Color.cyan : Color.yellow;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z) , new Vector3(.3f, .3f, .3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size );
	}
	
}
