using UnityEngine;

public class ExampleClass : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	//Draw a Button for every quality setting, and if a Button is pressed, set the current quality setting to that
	void OnGUI()
	{
		//Find out the quality setting names through the Editor "Quality" Inspector
		string[] names = QualitySettings.names;
		
		//Loop through all the different settings
		GUILayout.BeginVertical();
		// Draws one button per quality level. The index is the level number, and true also applies
		// expensive changes at once.
		for (int i = 0; i < names.Length; i++)
		{
			//If a Button is clicked, set that quality level (with the applied change set to true)
			if (GUILayout.Button(names[i]))
				QualitySettings.SetQualityLevel(i, true);
		}
		GUILayout.EndVertical();
	}
}
