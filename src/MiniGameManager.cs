/*
 * Holds the current mini-game level, kept between 5 and 12 and saved in PlayerPrefs, and serves
 * fixed per-level platform data from lookup tables. Each table row belongs to one level and is
 * read at index level minus one; rows have four slots, of which the first platformsCount entries
 * are filled.
 */
using UnityEngine;

public class MiniGameManager {
	
	private const int LEVEL_COUNT = 12;
	
	private int level;
	private int startFromLevel = 5;
	
	int[] platformsCount = new int[]{2, 2, 2, 2, 3, 3, 3, 3, 3, 4, 4, 4};

	int[,] platformTypes = new int[,]{ {1,2,0,0},//1
		{1,3,0,0},//2
		{3,3,0,0},//3
		{1,2,0,0},//4
		{2,3,1,0},//5
		{2,2,1,0},//6
		{3,2,3,0},//7
		{1,2,2,0},//8
		{1,3,2,0},//9
		{1,2,3,5},//10
		{3,3,3,4},//11
		{1,3,3,5}//12
		};
	int[,] platformSpeed = new int[,]{ {-6,-9,0,0},//1
		{-6,9,0,0},//2
		{7,9,0,0},//3
		{-4,9,0,0},//4
		{7,8,9,0},//5
		{8,-9,10,0},//6
		{8,-9,10,0},//7
		{-8,10,9,0},//8
		{-6,-7,10,0},//9
		{-8,9,10,-7},//10
		{-9,8,12,-10},//11
		{-9,8,10,-11}//12
		};

	
	
	int[,] platformTarget = new int[,]{ {1,1,0,0},//1
		{1,2,0,0},//2
		{2,2,0,0},//3
		{2,1,0,0},//4
		{1,2,1,0},//5
		{1,2,1,0},//6
		{2,1,2,0},//7
		{2,1,1,0},//8
		{2,2,1,0},//9
		{2,1,2,1},//10
		{2,2,2,1},//11
		{2,2,2,1}};//12
	
	public static MiniGameManager GetInstance(){
		if (instance == null) {
			instance = new MiniGameManager ();
		}
		return instance;
	}

	

	public MiniGameManager() //ctor
	{
		if (PlayerPrefs.HasKey ("minigame_level")) {
			level = PlayerPrefs.GetInt ("minigame_level");
			// A stored level outside 5 to 12 is pulled back into range, so levels 1 to 4 are never
			// active.
			level = Mathf.Clamp (level, startFromLevel, LEVEL_COUNT);
		} else {
			level = startFromLevel;
		}
	
	}
	private static MiniGameManager instance = null;

	public int GetLevel(){
		return level;
	}
	public int SetLevel(int lvl){
		level = Mathf.Clamp (lvl, startFromLevel, LEVEL_COUNT);
		return level;
	}
	
	public int GetPlatformsCount(){
		return platformsCount [level - 1];
	}
	
	public int GetPlatformType(int ind){
		return platformTypes [level - 1, ind];
	}
	
	public int GetPlatformSpeed(int ind){
		return platformSpeed [level - 1, ind];
	}
	
	public int GetPlatformTarget(int ind){
		return platformTarget [level - 1, ind];
	}

	public int GetNextLevel()
	{
		// Advances by one and wraps from 12 back to 5, saving each time; for example level 12
		// becomes 5. SetLevel, by contrast, does not save.
		level = level < LEVEL_COUNT ? level += 1 : startFromLevel;
		Save ();
		return level;
	}

	private void Save () {
		PlayerPrefs.SetInt ("minigame_level", level);
	}
	private void SetData(){
	}
}
