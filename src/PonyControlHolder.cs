/*
 * Configures the first child's BotCtrl and MovementController from this holder's inspector values
 * once at Start. With no children, or without those components, nothing is changed.
 */
using UnityEngine;

public class PonyControlHolder : MonoBehaviour 
{
	public bool m_Fw = true;
	public float m_YRot = 0;
	public string m_MoveAxis = "X";
	public float m_DeltaAngle = 0;
	
	public bool m_PositiveDirection = false;
	public int m_Direction = 0;
	
	public Vector3 m_RefactorDirection = new Vector3(-1,0,0);
	
	void Start () 
	{
		if(transform.childCount > 0)
		{
			BotCtrl ctrl = transform.GetChild(0).GetComponent<BotCtrl>();
			if(ctrl != null)
			{
				ctrl.fw = m_Fw;
				ctrl.yRot = m_YRot;
				ctrl.moveAxis = m_MoveAxis;
				// The angle is derived from the axis string: 90 for "X" and 0 for any other value.
				ctrl.deltaAngle = m_MoveAxis == "X" ? 90 : 0;
				ctrl.positiveDirection = m_PositiveDirection;
				ctrl.direction = m_Direction;
			}
			
			MovementController _Ctrl = transform.GetChild(0).GetComponent<MovementController>();
			if(_Ctrl != null)
			{
				// Replaces the child's move direction with this holder's vector, which defaults to
				// (-1, 0, 0).
				_Ctrl.m_MoveDirection = m_RefactorDirection;
			}
		}
	}
}
