/*
 * Each frame, raycasts every touch that began from the main camera and, when one hits this
 * transform, pulses the animator's "Hair" bool and plays horse sounds. A first touch starting over
 * selected UI cancels that frame's check, and m_SoundEnabled blocks retriggering while PlayAnim
 * runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class OnPonyClick : MonoBehaviour {

	private bool m_SoundEnabled = true;
	
	void Update () {
		CheckForClickAnimation();
	}
	
	private void CheckForClickAnimation(){
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if (IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				{
					return;
				}
			}
		}

		for(int i = 0; i < Input.touchCount; i++){
			if(Input.GetTouch(i).phase.Equals(TouchPhase.Began)){
				RaycastHit hit;
				
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
				
				if(Physics.Raycast(ray, out hit)){
					
					if(hit.transform == transform) { 
						if(m_SoundEnabled){
							string anim = "Hair";
							StartCoroutine(PlayAnim(anim));
						}
					}
				}	
			}
		}
	}
	
	// checks for ui components on top
	private bool IsPointerOverGameObject(int fingerId){
		EventSystem es = EventSystem.current;
		return es.IsPointerOverGameObject(fingerId) && es.currentSelectedGameObject != null;
	}
	
	private IEnumerator PlayAnim(string pname){
		Sounds._Instance.PlayHorseSounds();
		m_SoundEnabled = false;
		gameObject.GetComponent<Animator>().SetBool(pname, true);
		// The bool is set true for 0.1 seconds and then cleared, and the sound lock stays on 1.5
		// seconds more, about 1.6 seconds in all.
		yield return new WaitForSeconds(0.1f);
		gameObject.GetComponent<Animator>().SetBool(pname, false);
		yield return new WaitForSeconds(1.5f);
		m_SoundEnabled = true;
	}
}
