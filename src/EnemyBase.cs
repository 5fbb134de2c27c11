/*
 * Holds the shared enemy behaviour: each frame it runs the subclass movement, or the stun
 * countdown while dizzy. Touching the player while awake reports a hit, and touching an object
 * tagged "apelsinas" stuns the enemy for m_DizzyTime seconds, after which WakeUp clears the stun.
 * Subclasses supply Init, movement and dizzy behaviour, and may drop a held berry.
 */
using UnityEngine;
public class EnemyBase : GenerationObject
{
	protected GameObject m_Berry;
	protected GameObject m_StunObject;
	public float m_VerticalRange = 0;
	public float m_HorizontalRange = 5;
	public float m_Speed = 2;
	public float m_DizzyTime = 4;
	
	public bool m_IsDizzy = false;
	protected float m_DizzyTimer = 0;
	
	protected Vector3 m_InitPosition;
	protected Vector3 m_DizzyPosition;
	
	protected Animator m_Animator;
	
	protected Transform m_Model;

	void OnCollisionEnter(Collision c)
	{
		Collision(c.gameObject);
	}

	void Start()
	{
		 m_InitPosition = transform.position;
		Init();
	}
	
	void Update()
	{
		if(!m_IsDizzy)
			ProcessMovement();
		else
			ProcessDizzy();
	}
	
	protected virtual void Init(){}
	
	protected virtual void Collision(GameObject g)
	{
		if(g.CompareTag("Player") && !m_IsDizzy)
			g.GetComponent<MovementController>().GetHit(m_Model.position - g.transform.position, gameObject);
		
		if(g.CompareTag("apelsinas"))
		{
			SetDizzy();
		}
	}
	
	protected virtual void ProcessMovement(){}
	
	protected virtual void ProcessDizzy()
	{
		if(m_IsDizzy)
		{
			if(m_DizzyTimer > 0)
				m_DizzyTimer -= Time.deltaTime;
			else
				WakeUp();
		}
	}
	
	protected virtual void SetDizzy()
	{
		AudioClip c = (AudioClip)Resources.Load("hit_enemy", typeof(AudioClip));
		AudioSource.PlayClipAtPoint(c, transform.position);
		m_IsDizzy = true;
		m_DizzyTimer = m_DizzyTime;
		if(m_StunObject != null)
			m_StunObject.SetActive(true);
		
		if(m_Model != null)
			m_DizzyPosition = m_Model.position;
	}
	
	protected void RotateTowardsPosition(Vector3 v)
	{
		// Turns the model's forward toward forward plus the flat offset, by at most 10 radians per
		// second, so only v's direction in the ground plane matters.
		Vector3 destination = Vector3.RotateTowards(m_Model.forward, m_Model.forward + new Vector3(v.x, 0, v.z), Time.deltaTime * 10, 0.1f);
		m_Model.rotation = Quaternion.LookRotation(destination);
	}
	
	protected virtual void WakeUp()
	{
		m_IsDizzy = false;
		m_DizzyTimer = 0;
		
		if(m_StunObject != null)
		{
			m_StunObject.SetActive(false);
		}
	}

	protected void DropBerry(Vector3 offset = new Vector3())
	{
		if(m_Berry != null)
		{
			m_Berry.SetActive(true);
			// Unparenting leaves the berry behind when the enemy moves or is destroyed. Clearing
			// m_Berry makes any later drop do nothing.
			m_Berry.transform.parent = null;
			m_Berry.transform.position += offset;
			m_Berry = null;
		}
	}
}
