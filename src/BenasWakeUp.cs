using UnityEngine;

/// <summary>
/// The target's Benas is woken when the player enters; a missing target or component means nothing
/// happens.
/// </summary>
public class BenasWakeUp : MonoBehaviour {

	public Transform target;
	
	private Benas benasData;

	// Use this for initialization
	void Start () {
		if (target) {
			benasData = target.GetComponent<Benas>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag=="Player" && benasData) {
			benasData.WakeUp();
		}
	}
}
