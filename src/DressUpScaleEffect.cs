/*
 * Shrinks the object as it nears m_EndPosition, scaling by remaining over total distance but never
 * below half size.
 */
using UnityEngine;

public class DressUpScaleEffect : MonoBehaviour
{
	public Vector3 m_StartPosition;
	public Vector3 m_EndPosition;

	void Update()
	{
		float initDist = Vector3.Distance(m_StartPosition, m_EndPosition);
		float currDist = Vector3.Distance(transform.position, m_EndPosition);
		transform.localScale = Vector3.one * Mathf.Clamp(currDist / initDist, 0.5f, 1f);
	}
}
