/*
 * Each frame eases this object toward a point in the target's local space, height above and
 * distance behind or ahead; deltaTime times damping sets the fraction covered.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour {
	
	public Transform target;
	public float distance = 3f;
	public float height = 3f;
	public float damping = 5f;
	public bool followBehind = true;
	void Update () {
		Vector3 wantedPosition;
		if (followBehind)
			wantedPosition = target.TransformPoint(0, height, -distance);
		else
			wantedPosition = target.TransformPoint(0, height, distance);
		

		transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);
	}
}
