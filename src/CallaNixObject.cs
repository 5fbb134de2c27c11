/*
 * Lets other objects call methods by name: ExecuteCommand invokes a command only if it is in
 * commandsArray, which subclasses fill, and keeps dependT when it is not null.
 */
using UnityEngine;

public class CallaNixObject : MonoBehaviour {
	protected string[] commandsArray;
    [HideInInspector]
	public GameObject dependTarget;
	

	public virtual void ExecuteCommand(string command, GameObject dependT = null) {
		if(dependT) {
			dependTarget = dependT;
		}
		
		if(CommandExists(command)) {
			Invoke(command, 0);
		}
		else {
			Debug.LogWarning("There's no '" + command + "' command in " + gameObject.name);
		}
	}

	protected bool CommandExists(string command) {
		foreach(string item in commandsArray) {
			if(item == command) {
				return true;
			}
		}

		return false;
	}
}
