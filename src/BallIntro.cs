/*
 * When an object tagged Player enters this trigger, the throw trigger fires on that object's
 * Animator, if it has one.
 */
using UnityEngine;

public class BallIntro : MonoBehaviour {
 	private Animator animator;
	
	void Start () {

	}	
	
	void Update () {

	}
	
	void OnTriggerEnter(Collider other) {
      if (other.gameObject.tag == "Player") 
	  {
			GameObject go = other.gameObject;			
			Animator ammm = go.GetComponent<Animator>();
			if(ammm)
			{
				ammm.SetTrigger("throw");
			}
	  }
   }
}
