/*
 * On touching a collider tagged "hand", reparents this object to that hand and snaps it to the
 * hand's local origin and rotation.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "hand")
		{
			Transform parent = col.gameObject.transform;
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
	}
}
