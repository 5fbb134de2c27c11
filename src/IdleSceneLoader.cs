/*
 * Holds a minute limit of 30, scene name "select", an idle counter, a start time and a pause flag.
 */
using UnityEngine;
using TabTale;

public class IdleSceneLoader : MonoBehaviour {
	
	public int loadSceneAfterMinutes = 30;
	public string sceneToLoad = "select";
	
	long idleTime;
	System.DateTime timeStart;
	public bool paused;
}
