/*
 * Registers Execute, Enable and Disable as the commands CallaNixObject may invoke by name; Enable
 * and Disable switch this object on or off.
 */
using UnityEngine;

public class BaseAction : CallaNixObject {

	void Awake() {
		commandsArray = new string[] { "Execute", "Enable", "Disable" };
	}

	public virtual void Execute() {
		Debug.Log("<BaseAction : Execute ()>");
	}
	
	public virtual void Enable() {
		gameObject.SetActive(true);
	}

	public virtual void Disable() {
		gameObject.SetActive(false);
	}


	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(0.3f,0.3f,0.3f));
		// The editor gizmo needs a SphereCollider on this object, and the wire sphere is drawn
		// with that collider's radius.
		Gizmos.DrawWireSphere(transform.position, (gameObject.transform.collider as SphereCollider).radius);
	}
}
