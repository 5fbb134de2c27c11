/*
 * Trigger pad that, while enabled, pushes a matching object upward through its Rigidbody when it
 * enters. An object matches if it is the assigned activator or carries activatorTag.
 */
using UnityEngine;

public class JumpForce : CallaNixObject {
	
	public GameObject activator;
	public string activatorTag = "Boss";
	public int jumpHeight = 100;
	
	[SerializeField]
	private bool _enabled = true;

	private float force = 9.8f;
	
    /// <summary>
    /// Hides Behaviour.enabled; it only gates the push.
    /// </summary>
    public new bool enabled
    {
        get { return _enabled; }
        set { _enabled = value; }
    }
	
	void Awake()
	{
		commandsArray = new string[] { "Enable", "Disable", "Switch" };
	}

	void Start () {
	}

	void OnTriggerEnter( Collider col ) 
	{
		if(enabled && CheckActivator(col.gameObject))
		{
            // The force is jumpHeight times force, for example 100 * 9.8 = 980 upward, applied
            // once on entry; the object needs a Rigidbody.
            col.gameObject.rigidbody.AddForce (Vector3.up * jumpHeight * force);
		}
	}
	
	bool CheckActivator(GameObject go)
	{
		bool result = false;
		
		if(go == activator)
			result = true;
			
		if(go.tag == activatorTag)
			result = true;
			
		return result;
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
		Gizmos.color = enabled ? Color.blue : Color.yellow;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z) , new Vector3(.3f, .3f, .3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size );
	}
}
