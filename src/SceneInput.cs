/*
 * Reads keyboard keys each frame for the player stored in Registry at start. The top-row keys 1 to
 * 4 call ChangePlayer with indices 0 to 3, and G calls GetPlayerData. Keypad 0 to 9 call
 * SetPlayerData with that number, and keypad plus and minus pass Registry's next and previous save
 * positions.
 */
using UnityEngine;

public class SceneInput : MonoBehaviour
{
	[HideInInspector]
	public GameObject player;
	
	private void Start ()
	{
		// Read once, so a player set in Registry after Start is not seen, and every key is ignored
		// while this is null.
		player = Registry.player;
	}
	
	private void Update ()
	{
		ReadKeys();
	}
	
	private void ReadKeys()
	{
		if(player)
		{
			// When any of these keys is pressed, Registry.settings needs a Registry component and
			// the player needs a BotCtrl.
			if(Input.GetKeyDown(KeyCode.Alpha1)) Registry.settings.GetComponent<Registry>().ChangePlayer(0);
			if(Input.GetKeyDown(KeyCode.Alpha2)) Registry.settings.GetComponent<Registry>().ChangePlayer(1);
			if(Input.GetKeyDown(KeyCode.Alpha3)) Registry.settings.GetComponent<Registry>().ChangePlayer(2);
			if(Input.GetKeyDown(KeyCode.Alpha4)) Registry.settings.GetComponent<Registry>().ChangePlayer(3);
			
			if(Input.GetKeyDown(KeyCode.G))
			{
				player.GetComponent<BotCtrl>().GetPlayerData();
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad0))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(0);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad1))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(1);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad2))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(2);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad3))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(3);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad4))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(4);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad5))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(5);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad6))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(6);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad7))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(7);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad8))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(8);
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad9))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(9);
			}
			
			if(Input.GetKeyDown(KeyCode.KeypadPlus))
			{
				// Uses a save position computed by Registry rather than a fixed slot number.
				player.GetComponent<BotCtrl>().SetPlayerData(Registry.GetNextSavePos());
			}
			
			if(Input.GetKeyDown(KeyCode.KeypadMinus))
			{
				player.GetComponent<BotCtrl>().SetPlayerData(Registry.GetPrevSavePos());
			}
		}
	}
}
