/*
 * Acts as a switchable barrier: enabled means a solid collider, disabled turns it into a trigger
 * that objects pass through. Every command goes through the enabled property, which keeps the
 * collider in step.
 */
using UnityEngine;

public class Block : CallaNixObject {
	
	[SerializeField]
	private bool _enabled = true;
		
	/// <summary>
	/// Hides Behaviour.enabled, so setting it never stops the component itself.
	/// </summary>
	public new bool enabled
	{
		get { return _enabled; }
		set { _enabled = value; collider.isTrigger = !_enabled; }
	}
		
	void Awake()
	{
		commandsArray = new string[] { "Enable", "Disable", "Switch" };
	}
	
	void Start () {
		
		// Applies the serialized state once at start, since inspector values are written straight
		// to the field without running the setter.
		collider.isTrigger = !enabled;
	}
	
	void Update () {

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
		Gizmos.DrawLine(transform.position-new Vector3(transform.collider.bounds.extents.x, 0, 0), transform.position+new Vector3(transform.collider.bounds.extents.x, 0, 0));	
		Gizmos.DrawLine(transform.position-new Vector3(0, 0, transform.collider.bounds.extents.z), transform.position+new Vector3(0, 0, transform.collider.bounds.extents.z));	
	}	

}
