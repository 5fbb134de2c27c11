/*
 * Spins the object continuously, one full turn every m_LoopDuration seconds, around Z by default
 * or around X when m_X is set.
 */
using UnityEngine;

public class LoopRotation : MonoBehaviour 
{
	public bool 	m_X = false;
	public float 	m_LoopDuration = 0f;

	// Update is called once per frame
	void Update () 
	{
		if (!m_X)
		{
			transform.eulerAngles += new Vector3(0, 0, 1f * Time.deltaTime * (360f/m_LoopDuration) );
		}
		else
		{
			transform.eulerAngles += new Vector3(1f * Time.deltaTime * (360f/m_LoopDuration), 0, 0 );
		}
	}

}
