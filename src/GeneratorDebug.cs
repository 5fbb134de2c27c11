using UnityEngine;

/// <summary>
/// Each frame, shows the count of generated platforms on the debug label.
/// </summary>
public class GeneratorDebug : MonoBehaviour {
	public GameObject debugLabel;
	
	// Use this for initialization
	void Start () {
		FindUIElements();
	}
	
	// Update is called once per frame
	void Update () {
		// If no object named debug-lbl exists, the label stays null and nothing is shown.
		if (debugLabel)
			debugLabel.GetComponent<UILabel>().text = "P: "+Settings.generatedPlatforms;
	}
	
	void FindUIElements () {
		debugLabel =			GameObject.Find ("debug-lbl");
	}
}
