/*
 * Shrinks the envelope to zero once Shrink(true) is called and a 1.5 second delay passes, moving
 * CardOpening.popUpState from 2 to 3 when shrinking starts.
 */
using UnityEngine;

public class EnvelopeShrink : MonoBehaviour {

	public bool m_StartShrinking;
	public float m_StartScale;
	public float m_Scale = 1;
	float m_Delay = 1.5f;
	
	void Awake()
	{
		m_StartScale = gameObject.transform.localScale.x;	
	}
	void OnEnable()
	{
		m_Scale = m_StartScale;	
		gameObject.transform.localScale = Vector3.one * m_StartScale;
		m_StartShrinking = false;
	}
	
	void OnDisable()
	{
		m_Scale = m_StartScale;
		m_Delay = 1.5f;
	}
	
	public void Shrink(bool value)
	{
		m_StartShrinking = value;
	}
	
	void Update () 
	{
		if (m_StartShrinking)
		{
			if (m_Delay < 0)
			{
				
				// At 30 units per second, a start scale of 1 reaches zero in about a thirtieth of
				// a second.
				m_Scale = Mathf.MoveTowards(m_Scale, 0, Time.deltaTime * 30);
				if (m_Scale < 0) { Shrink(false); m_Scale = 0; }
				gameObject.transform.localScale = Vector3.one * m_Scale;
				
				if (CardOpening.popUpState == 2)
				{
					CardOpening.popUpState = 3;
				}
			}
			else
			{
				m_Delay -= Time.deltaTime;
			}
		}
	}
}
