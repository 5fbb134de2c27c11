using UnityEngine;

public class SelectPlayer : MonoBehaviour
{
	public int id;								// id of player
	public string theName = "Player";			// name to be shown on select screen

	void Start ()
	{
	}

	void Update ()
	{
		// Allow using keyboard confirm button to select player
		if (Input.GetKeyDown(KeyCode.Return) && (Registry.active_player_id == id || FindObjectsOfType<SelectPlayer>().Length == 1))
		{
			// Every SelectPlayer instance in the scene polls Return, but only the instance
			// matching the current active_player_id, or the only one, confirms the selection.
			OnMouseDown();
		}
	}

	void OnMouseDown ()
	{
		if (Registry._debug)
		{
			Debug.LogWarning(theName + " with id=" + id + " pressed! > " + Time.time);
		}
		Registry.active_player_id = id;						// update active_player_id in Registry
		GameObject selectUI = GameObject.Find("SelectUI");
		// Both lookups tolerate a missing object, so the selection still records even without the
		// UI or scene control.
		if (selectUI)
		{
			selectUI.GetComponent<SelectUI>().SetActivePlayer();
		}

		// Notify player's scene control and start its closing fade
		GameObject theSceneControl = GameObject.Find("Scene Control (player)");
		if (theSceneControl)
		{
			theSceneControl.GetComponent<PlayerScene>().selectPressed = "Avatar_Touch";
			theSceneControl.GetComponent<PlayerScene>().FadeIn("end_in");
		}
	}
}
