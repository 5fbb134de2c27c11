using UnityEngine;

public class MenuGUI2 : MonoBehaviour {
	
	private bool appPreparedToQuit;
	public string Scene1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey("escape")) appPreparedToQuit = true;
	}
	
	void OnGUI(){
		// The Reset button appears only while the registry holds this exact marker string and only
		// logs when pressed.
		if( Registry.bandymai == "Vector3.one" ){
			if (GUI.Button (new Rect (20, 20, 120, 60), "Reset")) {
				Debug.LogWarning ("Reset > "+Time.time);
			}
		}
		
	}
}
