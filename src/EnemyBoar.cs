/*
 * A boar that paces back and forth along its forward axis, m_HorizontalRange/2 on each side of its
 * root, and turns round within 0.5 units of each end. When stunned it plays the dizzy animation,
 * drops its berry, and slides toward a point three units along its negative right axis, starting
 * from its spot on the patrol line. WakeUp restores the walk animation at half of m_Speed.
 */
using UnityEngine;

public class EnemyBoar : EnemyBase
{
	public bool m_MovingForward;
	private Vector3 m_ForwardVector;
	private Vector3 m_BackwardVector;
	private Vector3 m_CenterVector;
	
	protected override void Init()
	{
		m_Model = transform.Find("boar");

		m_Animator = transform.Find("boar/boar").GetComponent<Animator>();
		m_StunObject = transform.Find("boar/stunt").gameObject;
		m_Berry = m_Model.transform.Find("Berry").gameObject;
		transform.Find("boar").GetComponent<CollisionDelegate>().SetDelegate(Collision);
		WakeUp();
	}
	
	protected override void ProcessMovement()
	{
		m_ForwardVector = new Vector3(transform.forward.x * m_HorizontalRange/2, 0, transform.forward.z * m_HorizontalRange/2);
		m_BackwardVector = new Vector3(transform.forward.x  * m_HorizontalRange/2 * - 1, 0, transform.forward.z * m_HorizontalRange/2 * - 1);
		// The centre keeps the model's own height, so MoveTowards never moves it vertically.
		m_CenterVector = new Vector3(transform.position.x, m_Model.position.y, transform.position.z);
		
		
		if(m_MovingForward)
		{
			RotateTowardsPosition(m_ForwardVector);
			m_Model.position = Vector3.MoveTowards(m_Model.position, m_CenterVector + m_ForwardVector, Time.deltaTime * m_Speed);
			if(Vector3.Distance(m_Model.position, m_CenterVector + m_ForwardVector) < 0.5f)
				m_MovingForward = !m_MovingForward;
		}
		else
		{
			RotateTowardsPosition(m_BackwardVector);
			m_Model.position = Vector3.MoveTowards(m_Model.position, m_CenterVector + m_BackwardVector, Time.deltaTime * m_Speed);
			if(Vector3.Distance(m_Model.position, m_CenterVector + m_BackwardVector) < 0.5f)
				m_MovingForward = !m_MovingForward;
		}
	}
	
	protected override void ProcessDizzy()
	{
		base.ProcessDizzy();
		
		if(m_IsDizzy)
		{
			m_Model.position = Vector3.MoveTowards(m_Model.position, m_DizzyPosition + transform.right * -3, Time.deltaTime * m_Speed * 4);
			RotateTowardsPosition(transform.right * 10);
		}
	}
	
	protected override void SetDizzy()
	{
		base.SetDizzy();
		
		m_Animator.SetBool("Dizzy", true);
		
		float dist = 0f;
		dist = Vector3.Distance(transform.position, new Vector3(m_Model.position.x, transform.position.y, m_Model.position.z));
		
		// dist comes out positive, and this flips it when the model is nearer the backward end.
		// For example, a model two units toward the backward end gives dist -2. This step relies
		// on the forward and backward vectors cached by the last ProcessMovement call.
		if(Vector3.Distance(m_Model.position, transform.position + m_ForwardVector) > Vector3.Distance(m_Model.position, transform.position + m_BackwardVector))
		{
			dist = dist * -1f;
		}
		
		m_DizzyPosition = new Vector3(transform.position.x, m_Model.position.y, transform.position.z) + new Vector3(transform.forward.x * dist, 0f, transform.forward.z * dist);
		m_Animator.speed = 1;

		Sounds._Instance.PlayTwittingBirds(transform.position);
		DropBerry();
	}
	
	protected override void WakeUp()
	{
		base.WakeUp();
		m_Animator.SetBool("Dizzy", false);
		// While awake, the walk animation plays at half of m_Speed, so m_Speed 2 plays it at
		// normal rate. SetDizzy resets the speed to 1.
		m_Animator.speed = m_Speed/2;
	}
}
