/*
 * Plays the two kinds of player failure and the recovery from them. A fall into a hole stops the
 * camera from following, shrinks the pony at an effect point below it, opens the PlayOn window,
 * and later makes the rigidbody kinematic. An enemy hit only shows the fairy and the window. Both
 * paths log an analytics event, are skipped while the pony's m_CanFail is false, and run once
 * until PlayOn clears m_Failed, restarts the player and plays the teleport effect. Animate steps
 * the fairy's clips by real time.
 */
using UnityEngine;
using System.Collections;

public class FailAnimation : MonoBehaviour
{
	private bool m_Stop = false;
	private float m_LastRealTime;
	
	public bool m_Animate;
	public GameObject m_Particles;
	public Transform m_Fairy;
	
	private CameraController m_Camera;
	private bool m_Failed;
	
	private Vector3 m_EffectPosition;
	
	public void Start()
	{
		m_Camera = Camera.main.GetComponent<CameraController>();
		m_Fairy = GameObject.Find("UI Root (2D)").transform.Find("Camera/Fairy");
		StartCoroutine(Animate());
	}
	
	public void ShowFailAnimation()
	{
		if (StaticComponents.m_Pony != null)
		{
			if (!StaticComponents.m_Pony.m_CanFail)
			{
				return;
			}
		}
		if(!m_Failed)
		{
			Settings.failedFrom = "hole";
			
			m_Fairy.gameObject.SetActive(true);
			m_Camera.m_Follow = false;
			if (StaticComponents.m_Pony != null)
			{
				// The effect point sits three units below the pony, and ShrinkPony later places
				// the pony two units below that point.
				m_EffectPosition = StaticComponents.m_Pony.transform.position - new Vector3(0, 3, 0);
			}
			else
			{
				m_EffectPosition = FindObjectOfType<MovementController>().transform.position - new Vector3(0, 3, 0);
			}
			// Timing: the window opens at once, the pony starts shrinking after 0.3 s, and the
			// rigidbody is made kinematic after 0.7 s.
			StartCoroutine(DisableWithDelay(0.7f));			
			StartCoroutine(ShrinkPony(0.3f));
			m_Failed = true;
		}
	}
	public void ShowFailAnimationFromEnemies(GameObject enemy)
	{
		if (StaticComponents.m_Pony != null)
		{
			if (!StaticComponents.m_Pony.m_CanFail)
			{
				return;
			}
		}
		if(!m_Failed)
		{
			Settings.failedFrom = "enemy";
			
			m_Fairy.gameObject.SetActive(true);
			m_Fairy.gameObject.SetActive(true);
			m_Fairy.animation.Play();
			m_Animate = true;
			Transform playOnObj = GameObject.Find("UI Root (2D)/Camera").transform.FindChild("PlayOn (C)");
			playOnObj.GetComponent<PlayOnUI>().ToggleWindowVisibility(true, enemy);
			
			string flurryValueName = "With_";
			// The event value becomes "With_RV" when the FailOption setting, which defaults to
			// "rvs", is "rvs", and "With_Gems" otherwise.
			if(Settings.getGameData("FailOption", "rvs") == "rvs")
			{
				flurryValueName += "RV";
			}
			else
			{
				flurryValueName += "Gems";
			}
			FlurryStats.Instance.LogEvent("Killing_Enemies_Save_me_pop_up", flurryValueName, "PopUp_Opened");
			
			m_Failed = true;
		}		
	}
	
	public void PlayOn()
	{
		m_Camera.m_Follow = true;
		m_Animate = false;
		m_Failed = false;
		
		
		// Rewinds every fairy clip to its start, so the next failure plays it from the beginning.
		foreach(AnimationState state in m_Fairy.animation)
		{
			state.weight = 1;
			state.enabled = true;
			state.time = 0;
		}
		Debug.Log("set active fairy");
		m_Fairy.gameObject.SetActive(false);
		if (StaticComponents.m_Pony != null)
		{
			StaticComponents.m_Pony.RestartPlayer();
			m_EffectPosition = StaticComponents.m_Pony.transform.position;
		}
		else
		{
			MovementController MC = FindObjectOfType<MovementController>();
			if (MC != null)
			{
				MC.RestartPlayer();
			}
			else
			{
				MovementController.m_Instance.RestartPlayer();
			}
		}
		// When StaticComponents.m_Pony is set, m_EffectPosition now holds the restarted pony's
		// position. Otherwise it keeps the last failure point.
		StartCoroutine(PlayEffectAfterTime(0.05f));
	}
	
	IEnumerator PlayEffectAfterTime(float delay)
	{
		yield return new WaitForSeconds(delay);
		Sounds._Instance.PlayTeleportInAudio();
		if(m_Particles != null)
		{
			Instantiate(m_Particles, m_EffectPosition, Quaternion.identity);
		}
		else
		{
			GameObject effect = (GameObject)Resources.Load("ParticlesExplosionFail", typeof(GameObject));
			Instantiate(effect, m_EffectPosition, Quaternion.identity);
		}
	}
			
		    
	IEnumerator ShrinkPony(float delay)
	{
		GameObject Pony;
		if (StaticComponents.m_Pony != null)
		{
			Pony = StaticComponents.m_Pony.gameObject;
		}
		else
		{
			Pony = FindObjectOfType<MovementController>().gameObject;
		}
		// Clearing m_CanFail blocks repeat failures and keeps the shrink loop below running until
		// something sets it true again.
		Pony.GetComponent<MovementController>().m_CanFail = false;
		yield return new WaitForSeconds(delay);
		m_Stop = true;
		Sounds._Instance.PlayTeleportInAudio();
		if(m_Particles != null)
		{
			Instantiate(m_Particles, m_EffectPosition, Quaternion.identity);
		}
		else
		{
			GameObject effect = (GameObject)Resources.Load("ParticlesExplosionFail", typeof(GameObject));
			Instantiate(effect, m_EffectPosition, Quaternion.identity);
		}
		Pony.rigidbody.interpolation = RigidbodyInterpolation.None;
		Pony.rigidbody.velocity = Vector3.zero;
		Pony.rigidbody.isKinematic = true;
		Pony.rigidbody.position = m_EffectPosition - new Vector3(0, 2, 0);
		Pony.transform.position = m_EffectPosition - new Vector3(0, 2, 0);
		// The scale drops by 0.05 per frame, so from scale 1 it goes below zero after about 21
		// frames. Only the x scale is checked.
		while(Pony.transform.localScale.x >= 0.0f && !Pony.GetComponent<MovementController>().m_CanFail)
		{
			Pony.transform.localScale -= Vector3.one * 0.05f;
			yield return null;
		}
		m_Stop = false;
	}
	
	IEnumerator DisableWithDelay(float delay)
	{
		m_Fairy.gameObject.SetActive(true);
		m_Fairy.animation.Play();
		m_Animate = true;
		
		Transform playOnObj = GameObject.Find("UI Root (2D)/Camera").transform.FindChild("PlayOn (C)");
		playOnObj.GetComponent<PlayOnUI>().ToggleWindowVisibility(true);
		string flurryValueName = "With_";
		if(Settings.getGameData("FailOption", "rvs") == "rvs")
		{
			flurryValueName += "RV";
		}
		else
		{
			flurryValueName += "Gems";
		}
		FlurryStats.Instance.LogEvent("Hole_Fail_Save_me_pop_up", flurryValueName, "PopUp_Opened");
		
		yield return new WaitForSeconds(delay);
		if (StaticComponents.m_Pony != null)
		{
			StaticComponents.m_Pony.rigidbody.isKinematic = true;
		}
		else
		{
			FindObjectOfType<MovementController>().rigidbody.isKinematic = true;
		}
	}
	
	IEnumerator Animate()
	{
		while(true)
		{
			// Real time is used so that the clips advance regardless of Time.timeScale.
			float delta = Time.realtimeSinceStartup - m_LastRealTime;
			m_LastRealTime = Time.realtimeSinceStartup;
			
			if(m_Animate)
			{
				foreach(AnimationState state in m_Fairy.animation)
				{
					state.weight = 1;
					state.enabled = true;
					
					// A step that would pass a clip's end clamps the clip to its length and stops
					// animating from the next frame on. Later clips in this loop still get this
					// frame's step.
					if(delta + state.time < state.length)
					{
						state.time += delta;
					}
					else
					{
						m_Animate = false;
						state.time = state.length;
					}
				}
			}
			yield return null;
		}
	}
}
