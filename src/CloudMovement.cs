/*
 * Floats the object on an ellipse around its start position, with random amplitudes, speed and
 * direction chosen once in Start. Each frame, scale grows along the offset between the new
 * position and the average of the last five positions, so the cloud stretches with its motion.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour {
	private Vector3 m_InitPosition;
	private Vector3 m_InitScale;
	private Vector3 m_LastPositionAvarage;
	/// <summary>
	/// Starts filled with zero vectors, so for the first five frames the average is pulled toward
	/// the origin.
	/// </summary>
	private Vector3[] m_LastPositions = new Vector3[5];
	public float m_YAmplitude = 1;
	public float m_XAmplitude = 1;
	public float m_ScaleAmplitude = 1;
	public float m_Speed = 1;

	// Use this for initialization
	void Start () {
		m_InitPosition = transform.position;
		m_InitScale = transform.localScale;
		m_YAmplitude = Random.Range(.5f, 1);
		m_XAmplitude = Random.Range(.5f, 1);
		m_Speed = Random.Range(.2f, .6f);
		// Half the time the speed is negated, so the cloud circles the other way.
		m_Speed = (Random.value > .5f) ? m_Speed : m_Speed * -1;
		m_ScaleAmplitude = Random.Range(1f, 3f);
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = m_InitPosition + new Vector3(Mathf.Cos(Time.time * m_Speed) * m_XAmplitude, Mathf.Sin(Time.time * m_Speed) * m_YAmplitude, 0); 
		
		//calculate position change for scaling purpose
		Vector3 last = Vector3.zero;
		for(int i=0; i<m_LastPositions.Length; i++) {
			last += m_LastPositions[i];
		}
		m_LastPositionAvarage = last / m_LastPositions.Length;
		Vector3 posDif = transform.position - m_LastPositionAvarage;
		transform.localScale = m_InitScale + posDif * m_ScaleAmplitude;

		// Shifts history newest-first, dropping the oldest entry, before storing this frame's
		// position.
		for(int i=m_LastPositions.Length - 1; i>0; i--) {
			m_LastPositions[i] = m_LastPositions[i - 1];
		}
		m_LastPositions[0] = transform.position;
	}

	void FixedUpdate() {
		
	}
}
