/*
 * Moves a UI element's anchored position around an ellipse centred on where it started, with one
 * full turn every m_Duration seconds of physics time.
 */
using UnityEngine;

public class CircularGUIMovement : GenerationObject {
	
	private RectTransform m_Rect;
	public float m_Delta;
	private Vector3 m_StartPosition;
	
	public float m_Duration;
	public float m_HorizontalRange;
	public float m_VerticalRange;
	
	void Start()
	{
		m_Rect = transform.GetComponent<RectTransform>();
		m_StartPosition = m_Rect.anchoredPosition3D;
	}

	void FixedUpdate()
	{
		if(m_VerticalRange == 0 && m_HorizontalRange == 0)
			return;
		
		m_Delta += Time.fixedDeltaTime * GetSpeed();

		Vector3 v = Vector3.zero;
		
		// m_Delta is an angle in degrees, and GetSpeed makes it grow by 360 per m_Duration. With
		// m_Duration 4 it rises 90 per second, so a quarter turn takes one second.
		v.x = transform.forward.x * Mathf.Cos(m_Delta / 180 * Mathf.PI) * m_HorizontalRange;
		v.y = Mathf.Sin(m_Delta / 180 * Mathf.PI) * m_VerticalRange;
		v.z = transform.forward.z * Mathf.Cos(m_Delta / 180 * Mathf.PI) * m_HorizontalRange;
		
		m_Rect.anchoredPosition3D = m_StartPosition + v;
	}
	
	float GetSpeed()
	{
		return m_Duration != 0 ? 360 / m_Duration : 0;
	}
}
