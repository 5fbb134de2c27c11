/*
 * Copies trigger contacts into animator bools by object name. Entering a collider named
 * JumpTrigger or GrabTrigger sets JumpDown or Grab to true, and leaving it sets the bool back to
 * false.
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour {
	private Animator animator;
	
	void Start () {
		animator = GetComponent<Animator>();
	}
	void OnTriggerEnter(Collider col) {
		if (col.gameObject.name == "JumpTrigger") {
		animator.SetBool("JumpDown", true);		
		}
		if (col.gameObject.name == "GrabTrigger") {
			animator.SetBool("Grab", true);		
		}
	}
	void OnTriggerExit(Collider col) {
		if (col.gameObject.name == "JumpTrigger") {
			animator.SetBool("JumpDown", false);		
		}
		if (col.gameObject.name == "GrabTrigger") {
			animator.SetBool("Grab", false);		
		}
	}
}
