/*
 * Shows a help arrow while the activator is inside the trigger and hides it on exit or when this
 * component is disabled. The arrow target and the MiestasHelp component are found by scene object
 * name when not assigned.
 */
using UnityEngine;
using Holoville.HOTween;


public class MiestasHelpCommand : MonoBehaviour 
{
    public GameObject target;
	
    public GameObject helpObj;
	private MiestasHelp helpObjData;
	
	public GameObject activator;
	public string activatorTag = "Player";
	
	void Start () 
	{    
		if(!target)
			target = GameObject.Find("help_arrow_use");	
			
		// The activator is looked up only when a target exists and helpObj was unassigned;
		// otherwise matching relies on the assigned values and the tag.
		if(target && !helpObj)
		{
			helpObj = GameObject.Find("Help");
			activator = GameObject.Find("pony1_prefab");
		}
		
		if(helpObj)
			helpObjData = helpObj.GetComponent<MiestasHelp>();
	}
	
	void OnTriggerEnter( Collider col ) 
	{
		if(CheckActivator(col.gameObject))
		if(target && helpObjData)
			helpObjData.EnableArrow(target, .5f);
	}
	
	void OnTriggerExit( Collider col ) 
	{
		if(CheckActivator(col.gameObject))
		if(target && helpObjData)
			helpObjData.DisableArrow(target);
	}
	
	void OnDisable() 
	{
		if(target && helpObjData)
			helpObjData.DisableArrow(target);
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
	
	void OnDrawGizmos() 
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z) , new Vector3(.3f, .3f, .3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size );
	}
}
