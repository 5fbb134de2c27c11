/*
 * Moves the camera each frame toward a point offset from the Player-tagged target. It moves at 55
 * units per second for the first 0.6 seconds and at 12 after that. The further the camera has
 * drifted left of its start, the higher it rises and the more its depth shifts.
 */
using UnityEngine;
using System.Collections;

public class CameraControllerSelect : MonoBehaviour {

	public float m_DiffX = 0;
	private float Multiply = 6;
	private float m_Zoom = 1.8f;
	public float m_DistanceY = 0;
	public float m_DistanceZ = 0;

	private float m_Speed = 55;

	private float m_StartAngle;

	public Vector3 m_StartPosition;
	public GameObject m_Target;

	// Use this for initialization
	void Start () 
	{
		if(m_Target == null)
		{
			m_Target = GameObject.FindWithTag("Player");
		}
		m_DistanceZ = gameObject.transform.position.z - m_Target.transform.position.z;
		m_DistanceY = gameObject.transform.position.y - m_Target.transform.position.y;

		m_StartPosition = gameObject.transform.position;
		m_StartAngle = gameObject.transform.eulerAngles.x;

		StartCoroutine(ReduceSpeed());
	}

	IEnumerator ReduceSpeed()
	{
		yield return new WaitForSeconds(0.6f);
		m_Speed = 12;
	}

	// Update is called once per frame
	void Update () 
	{
		if(m_Target == null)
		{
			m_Target = GameObject.FindWithTag("Player");
		}
		if(m_Target == null)
		{
			return;
		}

		Vector3 TargetPosition = m_Target.transform.position + new Vector3(0, m_DistanceY, m_DistanceZ);

		// m_DiffX is never positive, so the height only rises: 40 units left of the start gives
		// the start height plus 2, capped at 16.
		float ty = Mathf.Clamp(m_StartPosition.y - m_DiffX/20, 0, 16);

		float zoom = Mathf.Clamp(m_Zoom+(transform.position.x-m_StartPosition.x)/3, 0, float.MaxValue);

		gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, new Vector3(TargetPosition.x+m_DiffX/Multiply, ty, m_StartPosition.z-m_DiffX/(2*Multiply)-zoom), Time.deltaTime * m_Speed);

		// Only leftward drift counts, because a position right of the start leaves m_DiffX at
		// zero.
		m_DiffX = Mathf.Clamp(gameObject.transform.position.x - m_StartPosition.x, float.MinValue, 0);
	}
}
