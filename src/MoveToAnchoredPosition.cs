/*
 * Slides a UI panel each frame at 1400 units per second toward anchored y -400, or toward y -1099
 * once MoveDown has set m_Down.
 */
using UnityEngine;

public class MoveToAnchoredPosition : MonoBehaviour
{
	public bool m_Down;
	// Use this for initialization
	public MoveToAnchoredPosition()
	{

	}
	public void MoveDown()
	{
		m_Down = true;
	}
	void Update ()
	{
		RectTransform panel = GetComponent<RectTransform>();
		if(!m_Down)
			panel.anchoredPosition3D = Vector3.MoveTowards(panel.anchoredPosition3D,new Vector3(0, -400, 0), Time.deltaTime * 1400);
		else
			panel.anchoredPosition3D = Vector3.MoveTowards(panel.anchoredPosition3D,new Vector3(0, -1099, 0), Time.deltaTime * 1400);
	}
}
