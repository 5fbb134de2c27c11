/*
 * Shows a trap trigger in the editor as a small cube plus a wire box the size of its collider
 * bounds.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnDrawGizmos () {
		Gizmos.color = new Color(244f/255f,164f/255f,0.377f);
		
		Gizmos.DrawCube (new Vector3 (transform.position.x, transform.position.y, transform.position.z), new Vector3 (0.3f, 0.3f, 0.3f));
		Gizmos.DrawWireCube (transform.position, this.transform.collider.bounds.size);
		
	}

}
