/*
 * Wakes the Bebras on target when a Player-tagged collider enters this trigger while active, or
 * whenever WakeUp is called; with no target, both do nothing.
 */
using UnityEngine;

public class BebrasWakeUp : MonoBehaviour {

	public Transform target;
	
	private Bebras bebrasData;
	public bool active = true;

	// Use this for initialization
	void Start () {
		if (target) {
			bebrasData = target.GetComponent<Bebras>();
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag=="Player" && active && bebrasData) {
			bebrasData.WakeUp();
		}
	}
	
	public void WakeUp() {
		if (bebrasData) {
			bebrasData.WakeUp();
		}
	}
}
