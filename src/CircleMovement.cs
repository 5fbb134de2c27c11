/*
 * Moves the object each frame around a circle centred on its start position, in the X–Y plane or
 * the Z–Y plane, and carries the player along while the player is inside its trigger.
 */
using UnityEngine;
[System.Obsolete("'CircleMovement' is obsolete. Use 'CircularMovement'.")]
public class CircleMovement : MonoBehaviour {
	
	const float TO_RAD = Mathf.PI / 180;
	
	public enum axisEnum {X, Z}
	public axisEnum axis;
	
	public float radius = 1;
	public float hMultiplier = 1;
	public float vMultiplier = 1;
	public float speed = 1;
	
	[HideInInspector]
	public float degree;
	
	private float radian;
	private float x, y, z;
	private float x0, y0, z0;
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		// The gizmo box sits one vMultiplier-scaled radius below the object.
		Vector3 temp = new Vector3(transform.position.x, transform.position.y - (radius * vMultiplier), transform.position.z);
		Transform rotAnchor = transform.Find("Cube Rot");
		if (rotAnchor!=null) { 
			Gizmos.DrawWireCube(temp, rotAnchor.collider.bounds.size);
		}
		Gizmos.DrawLine(this.transform.position, temp);
	}
	
	void Awake() {
		Debug.LogWarning(name + ": 'CircleMovement' is obsolete. Use 'CircularMovement'.");
	}
	
	// Use this for initialization
	void Start () {
		
		x0 = transform.position.x;
		y0 = transform.position.y;
		z0 = transform.position.z;
	}
	
	// Update is called once per frame
	void Update () {
		
		// speed is in degrees per frame, so speed 1 makes a full turn every 360 frames; the modulo
		// keeps degree below 360 when speed is not negative.
		degree += speed;
		degree %= 360;
		radian = degree * TO_RAD;
		
		if (axis == axisEnum.X) {
			x = x0 + (Mathf.Cos(radian) * radius * vMultiplier);
			y = y0 - (Mathf.Sin(radian) * radius * hMultiplier);
			z = z0;
		}
		else {
			x = x0;
			y = y0 - (Mathf.Sin(radian) * radius * vMultiplier);
			z = z0 + (Mathf.Cos(radian) * radius * hMultiplier);
		}
		
		transform.position = new Vector3(x, y, z);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag=="Player") {
			// Parenting makes the player ride with the moving object, and OnTriggerExit detaches
			// it back to the scene root.
			other.transform.parent = transform;
		}
	}
	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag=="Player") {
			other.transform.parent = null;
		}
	}
}
