using UnityEngine;

public class RotateAround : MonoBehaviour {
	public float m_Speed = 90;
	public float m_Range = 5;
	float m_Angle = 0;
	Transform m_Child;

	// Use this for initialization
	void Start () {
		// Needs at least one child; GetChild throws otherwise.
		m_Child = transform.GetChild(0);
	}
	
	// Update is called once per frame
	void Update () {
		if(m_Child == null) {
			return;
		}
		// Orbits m_Range from the parent along the child's forward, turned m_Angle degrees about
		// Y. m_Speed is in degrees per second.
		m_Child.localPosition = Quaternion.Euler(0, m_Angle, 0) * (m_Child.transform.forward * m_Range);
		m_Angle += Time.deltaTime * m_Speed;
	}

}
