/*
 * Keeps a price and an unlock flag for four players, with public numbers 1 to 4 mapped to slots
 * and keys 0 to 3. Prices come from Settings.playerUnlockCount at construction, while unlock flags
 * are read from PlayerPrefs; player 1 is forced to price 0 and unlocked. Save writes both arrays
 * for all players.
 */
using UnityEngine;

public class PlayerManager
{
	public PlayerManager ()
	{
		data = new int[players];
		unlocked = new int[players];
		for (int i = 0; i<players; i++) 
		{
			data[i] = Settings.playerUnlockCount[i];
			if (PlayerPrefs.HasKey ("player_unlocked_"+i)) {
				unlocked[i] = PlayerPrefs.GetInt ("player_unlocked_" + i);
			} else {
				unlocked[i] = 0;
			}
		}
		if (GetPrice(1)!=0) {
			SetPrice(1,0);
		}
		if (GetLockStatus(1)<1) {
			Unlock(1,1);
		}
	}
	
	private static PlayerManager instance = null;
	
	int[] data;
	int[] unlocked;
	int players = 4; // max players

	public static PlayerManager GetInstance(){
		if (instance == null) {
			instance = new PlayerManager ();
		}
		return instance;
	}

	public int GetPrice(int player){
		player--;
		// Out-of-range numbers return a price of 0, the same value as a free player.
		if (player >= players ) {return 0;}
		if (player < 0) {return 0;}
		
		return data[player];
	}
	
	public bool SetPrice(int player, int price){
		player--;
		if (player >= players ) {return false;}
		if (player < 0) {return false;}
		// Negative prices are clamped to 0 instead of rejected.
		if (price < 0) price=0;
		
		data[player] = price;

		Save ();
		return true;
	}
	

	public int GetLockStatus(int player){
		player--;
		if (player >= players ) {return -1;}
		if (player < 0) {return -1;}		
		return unlocked[player];
	}
	
	public bool Unlock(int player, int lock_state){
		player--;
		if (player >= players ) {return false;}
		if (player < 0) {return false;}
		
		unlocked[player] = lock_state;
		
		Save ();
		return true;
	}
	
	public void UnlockAll () {
		for (int i = 0; i<players; i++) 
		{
			unlocked[i]=1;
			PlayerPrefs.SetInt ("player_unlocked_"+i, 1);
		}
	}
	
	private void Save(){
		for (int i = 0; i<players; i++) 
		{
			PlayerPrefs.SetInt ("player_"+i, data[i]);
			PlayerPrefs.SetInt ("player_unlocked_"+i, unlocked[i]);
		}
	}
	public void Reset () {
		Debug.LogWarning ("Resseting players");
		for (int i = 0; i<players; i++) 
		{
			unlocked[i]=0;
			PlayerPrefs.SetInt ("player_unlocked_"+i, 0);
		}

		// After Reset only player 1 is unlocked, matching the constructor's rule.
		unlocked[0]=1;
		PlayerPrefs.SetInt ("player_unlocked_0", 1);
	}

	
	//last active player
	public int GetLastActivePlayer()
	{
		if (PlayerPrefs.HasKey ("last_active_player")) {
			return PlayerPrefs.GetInt ("last_active_player");
		} else {
			return 1;
		}
	}
	
	public bool SetLastActivePlayer()
	{
		if (Registry.active_player_id >= 0) {
			SaveLastActivePlayer ();
			return true;
		} else {
			return false;
		}
	}
	private void SaveLastActivePlayer()
	{
		// Registry ids are 0-based while the stored value is 1-based: id 2 is saved as 3, and
		// GetLastActivePlayer returns 1 when nothing is saved.
		PlayerPrefs.SetInt("last_active_player", Registry.active_player_id+1);
	}
}
