/*
 * Shows a level-select canvas while an object tagged "Player" is inside this object's trigger and
 * hides it on exit. If no target is assigned, Start finds "CanvasLevelSelect" by name.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

public class LevelSelectionTrigger : MonoBehaviour {
	public GameObject m_TargetEnable;
	public MainMenuUI m_MainMenuCntr;

	void Start () {
		if (m_TargetEnable == null) {
			m_TargetEnable = GameObject.Find("CanvasLevelSelect");
		}
		if (!m_MainMenuCntr) {
			m_MainMenuCntr = GameObject.Find("MainMenuUI").GetComponent<MainMenuUI>();
		}
	}

	void OnTriggerEnter (Collider c) {
		if(!c.CompareTag("Player")){return;}

		if(m_TargetEnable) {
			m_TargetEnable.SetActive(true);
		}

	}

	void OnTriggerExit (Collider c) {
		if(!c.CompareTag("Player")){return;}

		if(m_TargetEnable) {
			m_TargetEnable.SetActive(false);
		}

	}

}
