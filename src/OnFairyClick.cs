/*
 * Plays a fairy reaction when a touch lands on this object. Each frame, a first touch that begins
 * over selected UI cancels the check, as do the animation flag and a nonzero tutorial state. Every
 * other touch that began is raycast from the main camera, and a hit on this transform starts
 * PlayAnim unless one is still running. PlayAnim plays a sound and drives either the Fairy
 * component's mouth or animator layer 2 for 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class OnFairyClick : MonoBehaviour {

	public Animator m_Animator;
	private bool m_OnClickSoundEnabled = true;		// Check if the sound for the fairy's on click pop has finished playing.
	public bool m_DisabledAnimation = true;

	void Start () {
		// enable on select scene
		if (Application.loadedLevelName == "select")
		{
			// The click reaction stays off in every scene except "select".
			m_DisabledAnimation = false;
		}
	}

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


		if (m_DisabledAnimation)
			return;

		if (Registry.tutorialState == 0) {
			
			for(int i = 0; i < Input.touchCount; i++){
				if(Input.GetTouch(i).phase.Equals(TouchPhase.Began)){
					RaycastHit hit;
					
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
				
					if(Physics.Raycast(ray, out hit)){
						
						if(hit.transform == transform) { 
							if(m_OnClickSoundEnabled){
								StartCoroutine(PlayAnim());
							}
						}
					}	
				}
			}
		}
	}

	// checks for ui components on top
	private bool IsPointerOverGameObject(int fingerId){
		EventSystem es = EventSystem.current;
		// A touch only counts as blocked when the pointer is over UI and some object is currently
		// selected.
		return es.IsPointerOverGameObject(fingerId) && es.currentSelectedGameObject != null;
	}

	private IEnumerator PlayAnim(){
		Sounds._Instance.PlayLetsCollectRainbowPieces();
		m_OnClickSoundEnabled = false;

		Fairy f = GetComponent<Fairy>();
		if (f != null) {
			f.fairyMoveMouth = true;
			f.moveMouthDuration = 0;
		} else {
			m_Animator.SetLayerWeight(2, 1);
		}
		yield return new WaitForSeconds(1.5f);
		m_OnClickSoundEnabled = true;

		if(f == null) {
			m_Animator.SetLayerWeight(2, 0);
		}
	}
}
