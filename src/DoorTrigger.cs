/*
 * Reports a Player-tagged collider entering or leaving this zone. It toggles the use button and
 * calls the registered delegate with m_RotationAngle, passing gripCrystal only on entry.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour 
{
	public Grip gripCrystal;
	public float m_RotationAngle;
	private TriggerDelegate m_Action;
	
	public void SetDelegate(TriggerDelegate del)
	{
		m_Action = del;
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.CompareTag("Player"))
		{
			GameObject.Find("Controls").GetComponent<UIControls>().ActivateUseButton(true);
			m_Action(true, m_RotationAngle, gripCrystal);
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.CompareTag("Player"))
		{
			GameObject.Find("Controls").GetComponent<UIControls>().ActivateUseButton(false);
			m_Action(false, m_RotationAngle, null);
		}
	}
}
