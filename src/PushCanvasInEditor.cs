/*
 * Runs in the editor too, so on enable it puts the object's local z at 585 while editing outside
 * play mode and back at 0 otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PushCanvasInEditor : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	void OnEnable() {
		if(Application.isEditor && !Application.isPlaying) {
			this.transform.SetLocalPositionZ(585f);
		} else {
			this.transform.SetLocalPositionZ(0f);
		}
	}
}
