/*
 * Moves this object onto the target's position each frame, but only if a target is set.
 */
using UnityEngine;

public class TrackPosition : MonoBehaviour {

	public Transform m_transform;

	void Update () 
	{
		if(m_transform == null)
			return;
		this.transform.position = m_transform.position;
	}
}
