/*
 * Only marks its position in the editor with a blue wire sphere of radius 0.25.
 */
using UnityEngine;

public class DependObj : MonoBehaviour {

    void OnDrawGizmos() 
	{
		Gizmos.color = Color.blue;		
		Gizmos.DrawWireSphere(transform.position, .25f);	
	}
	
	void Start () 
	{
	
	}
	
	void Update ()
	{
	
	}
}
