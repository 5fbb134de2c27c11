/*
 * Acts as a trigger volume that reports which way a bot crossed it. When a matching collider that
 * carries a BotCtrl enters, it raises the static OnStartPointTreiggered event with that bot's
 * integer direction. LevelGenerator uses that direction to advance or rewind its platforms.
 */
using UnityEngine;
using System;

public class StartPoint : CallaNixObject {
	bool on;

	public GameObject activator;
	public string activatorTag = "Player";

	public bool inTrigger;

	public GameObject go;

	public static event Action<int> OnStartPointTreiggered;

	void Awake () {
		commandsArray = new string[] {
			"Enable",
			"Disable",
			"Switch"
		};
	}

	void Start () {
	
	}
	
	void Update () {

	}

	void OnTriggerEnter(Collider col) {
		if(CheckActivator(col.gameObject)) {
			go = col.gameObject;
			if(go.GetComponent<BotCtrl>()) {
				var direction = go.GetComponent<BotCtrl>().fw.GetIntDirection();

				Debug.LogWarning("fw=" + direction);

				// Raising a static event that has no subscribers would throw, hence the null
				// check.
				if(OnStartPointTreiggered != null)
					OnStartPointTreiggered(direction);
			}
		}
	}

	bool CheckActivator(GameObject go) {
		bool result = false;

		// Either the exact activator object or any object tagged activatorTag qualifies.
		if(go == activator || go.tag == activatorTag) {
			result = true;
		}

		return result;
	}

	public void Enable() {
		gameObject.SetActive(true);
		on = false;
	}

	public void Disable() {
		gameObject.SetActive(false);
		on = true;
	}

	public void Switch() {
		if(on) {
			Enable();
		}
		else {
			Disable();
		}
	}

	void OnDrawGizmos () {
		Gizmos.color = enabled ? Color.red : Color.grey;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(0.3f, 0.3f, 0.3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size);
	}
}
