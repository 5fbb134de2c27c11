/*
 * Tracks a star count and an unlock flag for up to 100 levels, loading both from PlayerPrefs in
 * the constructor and rewriting all 200 keys on each Save. A star value of -1 marks a level not
 * yet reached, and the constructor makes sure level 1 starts at 0 stars and unlocked. Public
 * methods take 1-based level numbers while keys and arrays are 0-based, so level 1 is stored as
 * "level_0".
 */
using UnityEngine;

public class LevelManager
{
	public LevelManager ()
	{
		data = new int[levels];
		unlocked = new int[levels];
		for (int i = 0; i<levels; i++) 
		{
			if (PlayerPrefs.HasKey ("level_"+i)) {
				data [i] = PlayerPrefs.GetInt ("level_" + i);
			} else {
				data [i] = -1;
			}
			
			if (PlayerPrefs.HasKey ("unlocked_"+i)) {
				unlocked [i] = PlayerPrefs.GetInt ("unlocked_" + i);
			} else {
				unlocked [i] = 0;
			}
		}
		if (GetStars(1)<0) {
			SetStars(1,0);
		}
		if (GetLockStatus(1)<1) {
			Unlock(1,1);
		}
	}
	
	private static LevelManager instance = null;

	int[] data;
	int[] unlocked;
	int levels = 100; // max levels

	public static LevelManager GetInstance(){
		if (instance == null) {
			instance = new LevelManager ();
		}
		return instance;
	}

	public int GetStars(int level){
		level--;
		if (level >= levels ) {return -1;}
		if (level < 0) {return -1;}

		return data[level];
	}

	public bool SetStars(int level, int stars){
		level--;
		if (level >= levels ) {return false;}
		if (level < 0) {return false;}
		// Stars can only increase: a value equal to or lower than the stored one is rejected
		// without saving.
		if (data[level] >= stars) {return false;}
		
		data[level] = stars;
		
		// Earning at least one star opens the next level; for example SetStars(3,2) on a fresh
		// save sets data[2] to 2 and raises data[3] from -1 to 0, so level 4 becomes playable.
		if (level < (levels-1) && stars>0 && data[level+1]<0){
			data[level+1] = 0;
		}
		
		Save ();
		return true;
	}



	public int GetLockStatus(int level){
		level--;
		if (level >= levels ) {return -1;}
		if (level < 0) {return -1;}		
		return unlocked[level];
	}

	public bool Unlock(int level, int lock_state){
		level--;
		if (level >= levels ) {return false;}
		if (level < 0) {return false;}

		unlocked[level] = lock_state;

		Save ();
		return true;
	}


	private void Save(){
		for (int i = 0; i<levels; i++) 
		{
			PlayerPrefs.SetInt ("level_"+i, data[i]);
			PlayerPrefs.SetInt ("unlocked_"+i, unlocked[i]);
		}
	}
	public void Reset () {
		for (int i = 0; i<levels; i++) 
		{
			data[i] = -1;
			PlayerPrefs.SetInt ("level_"+i, -1);
			unlocked[i]=0;
			PlayerPrefs.SetInt ("unlocked_"+i, 0);
		}

		data[0] = 0;
		PlayerPrefs.SetInt ("level_0", 0);
		unlocked[0]=1;
		PlayerPrefs.SetInt ("unlocked_0", 1);
	}
	public void UnlockAll () {
		for (int i = 0; i<levels; i++) 
		{
			if (data[i] < 1){
				data[i] = 0;
			}
			
			PlayerPrefs.SetInt ("level_"+i, data[i]);
			unlocked[i]=1;
			PlayerPrefs.SetInt ("unlocked_"+i, 1);
		}
	}
	public void removeLocks () {
		for (int i = 0; i<levels; i++) 
		{
			unlocked[i]=1;
			PlayerPrefs.SetInt ("unlocked_"+i, 1);
		}
		Save ();
	}
	/// <summary>
	/// Returns the 1-based number of the first level whose star value is exactly 0, or 0 when no
	/// such level exists.
	/// </summary>
	public int GetFirstLockedLevel () {
		int ret_value = 0;
		for (int i = 0; i<levels; i++) 
		{
			Debug.LogWarning ("unlocked["+i+"]="+unlocked[i]+", data["+i+"]="+data[i]);
			if (data[i]==0){
				ret_value = i+1;
				break;
			}
		}
		Debug.LogWarning ("ret_value="+ret_value);

		return ret_value;
	}

	//last played level
	public int GetLastPlayedLevel()
	{
		if (PlayerPrefs.HasKey ("last_played_level")) {
						return PlayerPrefs.GetInt ("last_played_level");
				} else {
						return 1;
				}


	}

	public bool SetLastPlayedLevel()
	{
		if (Registry.currentLevel > 0) {
			SaveLastPlayedLevel ();
			return true;
				} else {
						return false;
				}
	}
	private void SaveLastPlayedLevel()
	{
		PlayerPrefs.SetInt("last_played_level", Registry.currentLevel);
	}



	public int GetCoinsCountToUnlockLevel(int level){
		// Unlike the other methods this takes the level number as given, accepting 0 to 100; the
		// text from Settings, defaulting to "20", is read with int.Parse, which throws on
		// non-numeric text.
		if (level > levels ) {return 0;}
		if (level < 0) {return 0;}
		return int.Parse( Settings.getGameData("strawberriesToUnlockLevel_"+level,"20") );
	}

}
