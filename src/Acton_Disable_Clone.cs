/*
 * Hides the players entry at index Registry.active_player_id and disables the action. With four
 * slots, an id outside 0 to 3 throws an index exception.
 */
using UnityEngine;

public class Acton_Disable_Clone : BaseAction {
	public GameObject[] players = new GameObject[4];
	
	private void Start()
	{
	}

	public override void Execute()
	{
		int id = Registry.active_player_id; Debug.LogWarning("id=" + id);
		if (players[id]) {
			players[id].SetActive(false);
		}

		Disable();
	}
}
