using UnityEngine;

public class MiniGame : MonoBehaviour {
	public static event System.Action<float> OnLevelFinish;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Raises OnLevelFinish with the registry's level time; with no listeners only the log runs.
	/// </summary>
	public static void ShowFinishScreen(){
		Debug.LogWarning ("ShowFinishScreen () > "+Registry.levelTime);
		if(OnLevelFinish != null){
			Debug.LogWarning("OnLevelFinish = "+OnLevelFinish);
			OnLevelFinish(Registry.levelTime);
		}

	}
}
