/*
 * Opens a door once the player, standing in a trigger zone, presses the use input. Start registers
 * IsTrigger as the callback of one or two DoorTrigger children and caches the "Doors" child. The
 * triggers then set m_OnTrigger and the target m_Angle. A Fire2 or "U" virtual-button press
 * latches m_Active, disables the triggers, hides the use button and switches one or two crystal
 * grips. From then on, each frame turns Doors' local z toward m_Angle. If rotation is off and
 * m_CanMove is set, it moves Doors toward a target built from m_Angle instead.
 */
using UnityEngine;

public class DoorRotation : MonoBehaviour 
{
	public Grip crystal;
	public bool m_CanRotate = true;
	public bool m_CanMove;
	private bool m_Active;
	private Transform m_Doors;
	private float m_Angle;
	private bool m_OnTrigger;
	
	void Start () 
    {
		transform.Find("TriggerOpen/1").GetComponent<DoorTrigger>().SetDelegate(IsTrigger);
		if(transform.Find("TriggerOpen/2") != null)
		{
			transform.Find("TriggerOpen/2").GetComponent<DoorTrigger>().SetDelegate(IsTrigger);
		}
		m_Doors = transform.Find("Doors");
 	}
	
	public void IsTrigger (bool value, float target, Grip sendersGrip)
    {
		m_OnTrigger = value;
		m_Angle = target;
		if(sendersGrip) 
		{
			crystal = sendersGrip;
		}
	}
	
	void Update () 
    {
        if(m_OnTrigger) 
        {
            bool button = Input.GetButtonDown("Fire2");
            if(!button)                                                     
            {
                VCButtonBase btn = VCButtonBase.GetInstance("U");           
                button = (btn != null) && btn.PressBeganThisFrame;
            }
            if(button)
            {
                Debug.Log("Press button" + gameObject.name);
				m_Active = true;
                transform.Find("TriggerOpen/1").gameObject.SetActive(false);
				if(transform.Find("TriggerOpen/2") != null)
				{
					transform.Find("TriggerOpen/2").gameObject.SetActive(false);
				}
				
				GameObject.Find("Controls").GetComponent<UIControls>().ActivateUseButton(false);
				VCButtonBase useButton = VCButtonBase.GetInstance("U");
				if(useButton != null)
				{
					// Clearing the flag stops any other reader of the "U" button from seeing this
					// press again later in the same frame.
					useButton.PressBeganThisFrame = false;
				}
				
				m_OnTrigger = false;
				transform.Find("Button1/holder/Crystal").GetComponent<Grip>().Switch();
				if(transform.Find("Button2"))
				{
					transform.Find("Button2/holder/Crystal").GetComponent<Grip>().Switch();
				}
            }
        }
		
        if(m_CanRotate) 
        {
			float angleNow = m_Doors.localEulerAngles.z;
            if(Mathf.Abs(angleNow - m_Angle) > .2f && m_Active)
            {
                // Steps at most 80 degrees per second along the shorter arc; at 0.02 s per frame
                // that is 1.6 degrees.
                float angle = Mathf.MoveTowardsAngle(angleNow, m_Angle, ((Time.deltaTime) * 80)); 
				m_Doors.localEulerAngles = new Vector3(m_Doors.localEulerAngles.x, m_Doors.localEulerAngles.y, angle);
            }
        }
        else if (m_CanMove && m_Active) {
			m_Doors.localPosition = Vector3.MoveTowards(m_Doors.localPosition, 
				new Vector3(m_Doors.localPosition.x, m_Doors.localPosition.x + m_Angle, m_Doors.localPosition.z), 
				Time.deltaTime * 5);
		}
	}
}
