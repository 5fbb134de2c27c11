/*
 * Moves a character along a path stored in the "SelectMovement" animation of m_FollowTarget. The
 * clip's normalized time is the position on the path, with 0 for Right and 1 for Left. Each frame
 * it steps toward the chosen end and is sampled to place the target. Update then turns this object
 * toward the target, moves it there, sets the Animator's Speed and starts or stops the running
 * sound. ToRight and ToLeft only change the goal, while ForceToRight and ForceToLeft also jump the
 * clip and the position at once.
 */
using UnityEngine;
using System.Collections;


public enum MoveDirection
{
	Right = 0,
	Left = 1
}


public class PonyCtrl : MonoBehaviour 
{
	public float animSpeed = 1f;
	/// <summary>
	/// Clip progress per second: a full Right-to-Left traverse takes 1 / 0.35, about 2.9 seconds.
	/// </summary>
	float m_Speed = 0.35f;
	
	public MoveDirection m_Dir;
	
	public float m_RightAngle = 173f;
	public float m_LeftAngle = 183f;
	
	protected Animator animator;
	public float speed = 0;
	public bool throwing = false;

	public AudioClip run;
	
	public GameObject m_FollowTarget;
	
	Vector3 m_LastPosition;

	public void ToRight()
	{
		m_Dir = MoveDirection.Right;
	}
	public void ToLeft()
	{
		m_Dir = MoveDirection.Left;
	}
	
	public void ForceToLeft()
	{
		m_Dir = MoveDirection.Left;
		
		// Casting the enum gives 1 for Left, so the clip jumps straight to its end.
		m_FollowTarget.animation["SelectMovement"].normalizedTime = (float)m_Dir;
		m_FollowTarget.animation["SelectMovement"].speed = 1;
        m_FollowTarget.SampleAnimation(m_FollowTarget.animation.GetClip("SelectMovement"), m_FollowTarget.animation["SelectMovement"].time);
   
		transform.position = m_FollowTarget.transform.position;
	}
	
	public void ForceToRight()
	{
		m_Dir = MoveDirection.Right;
		
		m_FollowTarget.animation["SelectMovement"].normalizedTime = (float)m_Dir;
		m_FollowTarget.animation["SelectMovement"].speed = 1;
        m_FollowTarget.SampleAnimation(m_FollowTarget.animation.GetClip("SelectMovement"), m_FollowTarget.animation["SelectMovement"].time);
   
		transform.position = m_FollowTarget.transform.position;
	}
	
	void Start()
	{
		animator = GetComponent<Animator>();
		
		animator.speed = animSpeed;
		
		StartCoroutine(applysound());
		
		ForceToRight();
	}
	IEnumerator applysound(){
		yield return new WaitForSeconds (0.5f);
		// The running clip is assigned only after a half-second delay.
		audio.clip = run;

	}
	void Update()
	{
		// The target's position is recorded before sampling moves it, so UpdatePosition chases the
		// previous frame's target.
		UpdateControllerPosition();
		UpdateRotation();
		UpdatePosition();
		UpdateAnimator();
		
		if(speed>0.5f && !audio.isPlaying)
		{
			audio.Play();
		}
		if(speed<0.5f && audio.isPlaying)
		{
			audio.Stop();
		}
	}

	void UpdateAnimator()
	{
		// Speed is 1 while the clip is strictly between its ends and still travelling, and 0 when
		// it rests at exactly 0 or 1.
		if(m_FollowTarget.animation["SelectMovement"].normalizedTime != 1 && m_FollowTarget.animation["SelectMovement"].normalizedTime != 0)
		{
			speed = 1;
			animator.SetFloat("Speed", 1);
		}
		else
		{
			speed = 0;
			animator.SetFloat("Speed", 0);
		}
		animator.SetBool("OnGround", true);
	}

	void UpdateControllerPosition()
	{
		m_LastPosition = m_FollowTarget.transform.position;
		
		// MoveTowards never overshoots, so once normalizedTime reaches 0 or 1 it stays there
		// exactly.
		m_FollowTarget.animation["SelectMovement"].normalizedTime = Mathf.MoveTowards(m_FollowTarget.animation["SelectMovement"].normalizedTime, (float)m_Dir, Time.deltaTime * m_Speed);
        m_FollowTarget.SampleAnimation(m_FollowTarget.animation.GetClip("SelectMovement"), m_FollowTarget.animation["SelectMovement"].time);
   	}

	void UpdateRotation()
	{
		Vector3 _Direction = new Vector3(m_FollowTarget.transform.position.x, transform.position.y, m_FollowTarget.transform.position.z) - transform.position;
		
		Quaternion target = Quaternion.identity;
		Quaternion result = Quaternion.identity;
		
		// When the pony stands right on the target there is no look direction. A fixed yaw is used
		// instead: m_LeftAngle from 0.95 of the clip onward, otherwise m_RightAngle.
		if(_Direction != Vector3.zero)
		{
			target = Quaternion.LookRotation(_Direction);
		}
		else
		{
			if(m_FollowTarget.animation["SelectMovement"].normalizedTime >= 0.95f)
			{
				target = Quaternion.Euler(0, m_LeftAngle, 0);
			}
			else
			{
				target = Quaternion.Euler(0, m_RightAngle, 0);
			}
		}
		
		// The rotation eases in: at 60 fps a factor of 10/60 closes about a sixth of the remaining
		// turn each frame.
		result = Quaternion.Lerp(transform.rotation, target, Time.deltaTime * 10);
		
		transform.rotation = result;
	}
	
	void UpdatePosition()
	{
		// Moves at most 14 units per second toward the recorded target position.
		transform.position = Vector3.MoveTowards(transform.position, m_LastPosition, Time.deltaTime * 14);
	}
}
