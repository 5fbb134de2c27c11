/*
 * Holds minigame state in static fields that other scripts share. Awake copies the inspector's
 * orange count and star percentage into the statics. Start schedules the total score for 0.25 s
 * later, computed as oranges times coins per hit. Once doFinish is set, Update counts finishDelay
 * down by frame time and then sets gameFinished.
 */
using UnityEngine;

public class BabyGameSettings : MonoBehaviour {
	public static int platformsCount;
	public int oranges = 10;
	public int threeStarsPercentage = 50;

	public static int projectilesCount = 0;
	public static int MAX_ORANGES_IN_AIR = 3;

	public static int totalOranges = 10;
	public static int usedOranges = 0;

	public static int[] platformTypes = new int[]{1,1,1,1};
	public static int[] platformSpeed = new int[]{5,5,5,5};
	public static int[] platformSize = new int[]{1,1,1,1};
	
	public static int score;
	public static int accuracyPercentage;
	public static int starsPercentage = 50;

	public static int goodTargetsHitCount;

	public static bool gameFinished;
	public static bool finishScreenReady;
	public static bool doFinish;
	public static float finishDelay = 1f;
	
	void Awake(){
		totalOranges = oranges;
		starsPercentage = threeStarsPercentage;
	}
	void Start(){
		Invoke("CountTotalScore", .25f);
	}

	void Update(){
		if(doFinish){
			if(finishDelay <= 0){
				gameFinished = true;
				doFinish = false;
			}
			else{
				finishDelay -= Time.deltaTime;	
			}
		}
	}

	/// <summary>
	/// Start calls this through Invoke by name, so renaming it breaks the delayed call.
	/// </summary>
	void CountTotalScore(){
		Registry.totalScore = totalOranges * Settings.MINIGAME_HIT_COINS;
	}
}
