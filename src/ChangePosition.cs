/*
 * Teleports an object that enters this trigger and matches target or targetTag, either by snapping
 * its position or by animating it with DOTween. In relative mode with tweening, the object is
 * hidden, moved to teleportEnd or by the newPosition offset, and restored by FinishedTweening. In
 * absolute mode, DeactivatePlayer first switches its physics off, then the optional shrink toward
 * this trigger, hide, move, show and enlarge are chained by adding up one delay. Invoke schedules
 * the out sound and FinishedTweening, which restores the single object held in tmp_go.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ChangePosition : MonoBehaviour 
{
	/// <summary>
	/// Matched by reference in CheckTarget, in addition to any object tagged targetTag.
	/// </summary>
	public  GameObject 	target;
	/// <summary>
	/// In the teleports, an offset added to the entering object's position when teleportEnd is
	/// unset; MoveParticlesToTarget uses it as a world position instead.
	/// </summary>
	public  Vector3 	newPosition;
	public 	Transform 	teleportEnd;
	public  string 		targetTag 			= "Player";
	public  bool 		relativePosition 	= true;
	
	public 	bool 		shrinkTarget 		= true;
	public  float 		shrinkTime 			= 0.5f;
	public 	Vector3 	shrinkSize 			= new Vector3(0.3f, 0.3f, 0.3f);
	public 	bool 		tweenTarget 		= true;
	public  float 		tweenTime 			= 1f;
	public 	bool 		enlargeTarget 		= true;
	public  float 		enlargeTime 		= 0.5f;
	public 	Vector3 	enlargeSize 		= new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Extra wait after the relative-mode move: with tweenTime 1, the out sound plays at 0.65 s and
	/// FinishedTweening runs at 1.15 s.
	/// </summary>
	private float DELAY_TIME_AFTER_TWEEN 	= 0.15f;
	
	/// <summary>
	/// Object being teleported, restored and cleared by FinishedTweening; a second entry before
	/// then replaces it.
	/// </summary>
	private GameObject 	tmp_go;
	private GameObject 	m_Pony;

	public  GameObject 	m_TeleportParticles;

	/// <summary>
	/// Fills unassigned particle and destination references from children: the first child
	/// ParticleSystem and a child named teleport_end.
	/// </summary>
	void Start()
	{
		if (!m_TeleportParticles)
		{
			ParticleSystem sys = this.transform.GetComponentInChildren<ParticleSystem>();
			if (sys)
			{
				m_TeleportParticles = sys.gameObject;
			}
		}

		if (!teleportEnd)
		{
			Transform tmp_Target = null;
			tmp_Target = this.transform.FindChild("teleport_end");
			if (tmp_Target)
			{
				teleportEnd = tmp_Target;
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{		
		GameObject collider_go = col.gameObject;

		if (CheckTarget(collider_go))
		{
			// play audio
			Sounds._Instance.PlayTeleportInAudio();


			if (relativePosition)
			{
				if (tweenTarget)
				{
					tmp_go = collider_go;

					// Immediatly deactivate target
					DisablePlayer(collider_go);

					// tween to new position
					Vector3 targetPosition = 	teleportEnd ? 
												teleportEnd.transform.position : 
												collider_go.transform.position + newPosition;

					collider_go.transform.DOMove(targetPosition, tweenTime);

					Invoke("PlayFinishSound", tweenTime + DELAY_TIME_AFTER_TWEEN - 0.5f);
					Invoke("FinishedTweening", tweenTime + DELAY_TIME_AFTER_TWEEN);
				}
				else
				{
					// if end target is given tween to it
					// otherwise just position relative
					if (teleportEnd)
					{
						collider_go.transform.position = teleportEnd.transform.position;
					}
					else
					{
						collider_go.transform.position += newPosition;
					}
				}
			}
			else
			{
				// position absolute

				if (tweenTarget)
				{
					// EnableLegParticles does nothing until m_Pony has been set here.
					m_Pony = col.gameObject;
					// immediatly disable particle system on legs
					// and enable it after tween is finished
					EnableLegParticles(false);

					tmp_go = collider_go;

					// Immediatly deactivate target
					DeactivatePlayer(collider_go);

					// tween to new position
					Vector3 targetPosition = 	teleportEnd ? 
												teleportEnd.transform.position : 
												collider_go.transform.position + newPosition;

					// With defaults (shrink 0.5, tween 1, enlarge 0.5): hidden at 0.5 s, moves
					// from 0.5 to 1.5 s, shown at 1.5 s, enlarged by 2 s, out sound at 1.5 s,
					// FinishedTweening at 2 s.
					float delay = 0f; // actions get delayed in time

					if (shrinkTarget)
					{
						collider_go.transform.DOScale(shrinkSize, shrinkTime);
						// While shrinking, the object also slides into this trigger's centre
						// before the main move starts.
						collider_go.transform.DOMove(this.transform.position , shrinkTime);
						delay += shrinkTime;
					}

					StartCoroutine(DisablePlayerWithDelay(collider_go, delay));

					collider_go.transform.DOMove(targetPosition, tweenTime).SetDelay(delay);
				    delay += tweenTime;
					StartCoroutine(ActivatePlayerWithDelay(collider_go, delay));

					if (enlargeTarget)
					{
						collider_go.transform.DOScale(enlargeSize, enlargeTime).SetDelay(delay);
						delay += enlargeTime;
					}
					
					Invoke("PlayFinishSound", delay-0.5f);
					Invoke("FinishedTweening", delay);

					// move particles as well to new pos
					MoveParticlesToTarget();
				}
				else
				{
					collider_go.transform.position = teleportEnd ? 
													teleportEnd.transform.position : 
													collider_go.transform.position + newPosition;
				}
			}
		}
	}

	private void PlayFinishSound()
	{
		Sounds._Instance.PlayTeleportOutAudio();
	}

	private void FinishedTweening()
	{		
		// activate particles on player again

		EnableLegParticles(true);
		EnablePlayer(tmp_go);
		tmp_go = null;
	}

	private bool CheckTarget(GameObject go)
	{
		bool is_target = false;

		// if target empty named tag will be checked
		// if target not empty reference will be used
		// for example if objs are instantiated
		if (go == target || go.tag == targetTag)
			is_target = true;

		return is_target;
	}

	private void DeactivatePlayer(GameObject go)
	{
		// increment shrink-/enlarge and tween time
		// so bot doesnt fell when standing on rbgs


		go.tag = "Invisible";
		// Gravity off and a trigger collider let the object pass through geometry during the move;
		// EnablePlayer turns both back.
		if (go.rigidbody)
		{
			go.rigidbody.velocity = Vector3.zero;
			go.rigidbody.useGravity = false;
		}
		if (go.collider)
		{
			go.collider.isTrigger = true;
		}
		if (go.GetComponent<BotCtrl>())
		{
		    // Controls stay disabled for the whole animation: 0.5 + 1 + 0.5 = 2 s with defaults.
		    float timeInSec = (shrinkTarget ? shrinkTime : 0) + 
							  (tweenTarget ? tweenTime : 0) + 
							  (enlargeTarget ? enlargeTime : 0);
			go.GetComponent<BotCtrl>().DisableControls(timeInSec);
		}
	}

	IEnumerator DisablePlayerWithDelay(GameObject go, float delayedTime)
	{
		yield return new WaitForSeconds(delayedTime);
		DisablePlayer(go);
	}

	private void DisablePlayer(GameObject go)
	{
		// With tag "Invisible", a tag-based CheckTarget no longer matches the object until
		// EnablePlayer restores the tag.
		go.tag = "Invisible";
		if (go.GetComponent<BotCtrl>())
		{
			go.GetComponent<BotCtrl>().show(false);
		}
	}

	IEnumerator ActivatePlayerWithDelay(GameObject go, float delayedTime)
	{
		yield return new WaitForSeconds(delayedTime);
		ActivatePlayer(go);
	}

	private void ActivatePlayer(GameObject go)
	{
		if (go.GetComponent<BotCtrl>())
		{
			go.GetComponent<BotCtrl>().show(true);
		}
	}

	private void EnablePlayer(GameObject go)
	{
		// Sets "Player" whatever the tag was before it became "Invisible".
		go.tag = "Player";
		if (go.rigidbody)
		{
			go.rigidbody.useGravity = true;
		}
		if (go.collider)
		{
			go.collider.isTrigger = false;
		}
		if (go.GetComponent<BotCtrl>())
		{
			go.GetComponent<BotCtrl>().show(true);
		}
	}

	private void EnableLegParticles(bool value)
	{
		if (!m_Pony)
			return;

		// Expects children named Particles_legs01 to Particles_legs04 under m_Pony.
		for (int i = 1; i <= 4; i++)
		{
			GameObject go = m_Pony.transform.FindDeepChild("Particles_legs0" + i).gameObject;
			go.SetActive(value);
		}
	}

	private void MoveParticlesToTarget()
	{
		// particle system will be instantiated and moved to target
		if (m_TeleportParticles)
		{
			GameObject go = (GameObject)Instantiate(m_TeleportParticles, 
													this.gameObject.transform.position, 
													Quaternion.identity);
			go.transform.DOMove(teleportEnd ? 
										teleportEnd.transform.position : 
										newPosition, tweenTime)
							.SetDelay(shrinkTime);
			// Destroyed 2 s after its delayed move begins.
			Destroy(go, shrinkTime + 2f); // safety distance
		}
	}
}
