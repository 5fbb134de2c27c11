/*
 * A bat that flies a looping path around its start position, horizontally along its forward
 * direction and vertically by sine, with a separate frequency multiplier for each axis. When
 * stunned it climbs away and turns, drops its berry three units higher, and is destroyed five
 * seconds later.
 */
using UnityEngine;

public class EnemyBat : EnemyBase
{
	private float m_Delta;
	
	[Range(1, 10)]
	public int m_HorizontalPathModifier = 2;
	
	[Range(1, 10)]
	public int m_VerticalPathModifier = 3;
	
	protected override void Init()
	{
		m_Model = transform.Find("bat");
		
		m_Animator = transform.Find("bat").GetComponent<Animator>();
		m_Berry = m_Model.transform.Find("Berry").gameObject;
		m_Model.GetComponent<CollisionDelegate>().SetDelegate(Collision);
		WakeUp();
	}
	
	protected override void ProcessMovement()
	{
		m_Delta += Time.deltaTime * m_Speed;
		
		Vector3 v = Vector3.zero;
		
		// With modifiers 2 and 3, the horizontal swing repeats every 180 units of m_Delta and the
		// vertical every 120, so the whole shape repeats every 360.
		v.x = transform.forward.x * Mathf.Cos(m_Delta * m_HorizontalPathModifier / 180 * Mathf.PI) * m_HorizontalRange;
		v.y = Mathf.Sin(m_Delta * m_VerticalPathModifier / 180 * Mathf.PI) * m_VerticalRange;
		v.z = transform.forward.z * Mathf.Cos(m_Delta * m_HorizontalPathModifier / 180 * Mathf.PI) * m_HorizontalRange;
		
		m_Model.position = m_InitPosition + v;
	}
	
	protected override void ProcessDizzy()
	{
		m_Model.position += new Vector3(transform.forward.x, 2, transform.forward.z) * Time.deltaTime * 3;
		
		RotateTowardsPosition(new Vector3(transform.forward.x * 100, 0, transform.forward.z * 100));
	}
	
	protected override void SetDizzy()
	{
		base.SetDizzy();
		Destroy(gameObject, 5);
		DropBerry(new Vector3(0, 3, 0));
	}
}
