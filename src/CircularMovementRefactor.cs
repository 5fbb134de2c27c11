/*
 * Drives a rigidbody platform around its start position along an ellipse: vertical by sine, and
 * horizontal along its forward direction by cosine, with one cycle per m_Duration seconds. Start
 * tags the platform and its direct children "Platform" and turns on interpolation, and FixedUpdate
 * then calls MovePosition on each physics step.
 */
using UnityEngine;

/// <summary>
/// script podvizinga platformas po horizontales un vertikales asis.
/// </summary>

public class CircularMovementRefactor : GenerationObject {
	
	private Vector3 v;
	public float m_Delta;
	private Vector3 m_StartPosition;
	
	public float m_Duration;
	public float m_HorizontalRange;
	public float m_VerticalRange;
	
	void Start()
	{
		m_StartPosition = transform.position;
		tag = "Platform";
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		foreach (Transform child in transform) {
			child.tag = "Platform";
		}
	}

	void FixedUpdate()
	{

		if(m_VerticalRange == 0 && m_HorizontalRange == 0)
			return;
		m_Delta += Time.fixedDeltaTime * GetSpeed();

		v = Vector3.zero;
		
		v.x = transform.forward.x * Mathf.Cos(m_Delta / 180 * Mathf.PI) * m_HorizontalRange;
		v.y = Mathf.Sin(m_Delta / 180 * Mathf.PI) * m_VerticalRange;
		v.z = transform.forward.z * Mathf.Cos(m_Delta / 180 * Mathf.PI) * m_HorizontalRange;

		
		// MovePosition is used rather than setting the transform, so the physics engine moves the
		// body with interpolation and objects resting on it are carried along.
		rigidbody.MovePosition(m_StartPosition + v);	
	}
	
	float GetSpeed()
	{
		// A zero m_Duration gives speed 0, so the platform holds its current phase instead of
		// dividing by zero.
		return m_Duration != 0 ? 360 / m_Duration : 0;
	}
}
