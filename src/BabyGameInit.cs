/*
 * Builds the minigame's platform layout from the level data that MiniGameManager returns. Awake
 * reads the count, types, speeds and targets, clamps them and publishes the count to
 * BabyGameSettings. Start spawns four platforms from one prefab and deactivates any beyond the
 * count; ApplySettings then pushes the stored values onto each PlatformMotion. Every frame, Update
 * makes sure at least one active platform keeps activeTarget 0. ResetPlatforms restores the start
 * positions and then reapplies the settings.
 */
using UnityEngine;

public class BabyGameInit : MonoBehaviour {
	private const float INIT_Y_POS = 14f;
	private const float INIT_Z_POS = -12f;

	public GameObject platform;
	public int platformsCount = 2;
	public int[] platformTypes = new int[4];
	public int[] platformSpeed = new int[4];
	public int[] platformTarget = new int[4];

	public int level;
	public bool test;
	public int testLevel = 1;

	private float[] positions;			// left positions
	private GameObject[] platforms;
	
	void Awake(){
		if(test){
			level = MiniGameManager.GetInstance().SetLevel(testLevel);	
		}
		else{
			level = MiniGameManager.GetInstance().GetLevel();	
		}
		platformsCount = MiniGameManager.GetInstance().GetPlatformsCount();

		for(var i = 0; i < platformTypes.Length; i++){
			platformTypes[i] = MiniGameManager.GetInstance().GetPlatformType(i);
		}

		
		for(var i = 0; i < platformSpeed.Length; i++){
			platformSpeed[i] = MiniGameManager.GetInstance().GetPlatformSpeed(i);
		}

		
		for(var i = 0; i < platformTarget.Length; i++){
			platformTarget[i] = MiniGameManager.GetInstance().GetPlatformTarget(i);
		}

		// The count is clamped to 1..4 because Start spawns four platforms and Update indexes
		// platformsCount - 1.
		if(platformsCount < 1){
			platformsCount = 1;
		}
		
		if(platformsCount > 4){
			platformsCount = 4;
		}
		
		BabyGameSettings.platformsCount = platformsCount;

		// The slots start at -13 plus this offset and step by 2: -11.39201, -9.39201, -7.39201,
		// -5.39201.
		float dist = 1.60799f;
		float left = -13f + dist;
		positions = new float[]{left, left + 1.0f * 2, left + 2.0f * 2, left + 3.0f * 2};
		platforms = new GameObject[4];

		// Types are clamped to 1..5 and targets to 1..2; ApplySettings later turns each target
		// into activeTarget 0 or 1.
		for(var i = 0; i < platformTypes.Length; i++){
			platformTypes[i] = Mathf.Clamp(platformTypes[i], 1, 5);
		}

		for(var i = 0; i < platformTarget.Length; i++){
			platformTarget[i] = Mathf.Clamp(platformTarget[i], 1, 2);
		}
	}

	void Start () {
		// Slot choice depends on the count. Up to three platforms start at slot 1, so a count of 2
		// uses slots 1 and 2 and a count of 3 uses slots 1 to 3. A count of 4 starts at slot 0 and
		// uses all four slots.
		float x = platformsCount <= 3 ? positions[1] : positions[0];
		Vector3 position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
		if(platform){
            GameObject go = (GameObject) Instantiate(platform, position, Quaternion.identity);
            PlatformMotion pm = go.GetComponent<PlatformMotion>();
			pm.id = 1;
			// The movement type and speed set here are provisional; ApplySettings at the end of
			// Start overwrites them with the clamped level values.
			pm.movementType = 1;
			pm.speed = BabyGameSettings.platformSpeed[0];
			platforms[0] = go;
        }

		x = platformsCount <= 3 ? positions[2] : positions[1];
		position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
		if(platform){
            GameObject go = (GameObject) Instantiate(platform, position, Quaternion.identity);
            PlatformMotion pm = go.GetComponent<PlatformMotion>();
			pm.id = 2;
			pm.movementType = 2;
			pm.speed = BabyGameSettings.platformSpeed[1];
			// Surplus platforms are still created but deactivated, so the platforms array holds
			// four objects for ApplySettings to loop over.
			if(platformsCount < 2){
				go.SetActive(false);
			}
			platforms[1] = go;
        }

		x = platformsCount == 3 ? positions[3] : positions[2];
		position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
		if(platform){
            GameObject go = (GameObject) Instantiate(platform, position, Quaternion.identity);
            PlatformMotion pm = go.GetComponent<PlatformMotion>();
			pm.id = 3;
			pm.movementType = 2;
			pm.speed = BabyGameSettings.platformSpeed[2];
			if(platformsCount < 3){
				go.SetActive(false);
			}
			platforms[2] = go;
        }

		x = positions[3];
		position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
		if(platform){
            GameObject go = (GameObject) Instantiate(platform, position, Quaternion.identity);
            PlatformMotion pm = go.GetComponent<PlatformMotion>();
			pm.id = 4;
			pm.movementType = 1;
			pm.speed = BabyGameSettings.platformSpeed[3];
			if(platformsCount < 4){
				go.SetActive(false);
			}
			platforms[3] = go;
        }

		// With four platforms, the first three shift right by 0.9, 0.6 and 0.3. This narrows the
		// spacing from 2 to 1.7: -10.49201, -8.79201, -7.09201, -5.39201.
		if(platformsCount > 3){
			platforms[0].transform.SetPositionX(platforms[0].transform.position.x + .9f);
			platforms[1].transform.SetPositionX(platforms[1].transform.position.x + .6f);
			platforms[2].transform.SetPositionX(platforms[2].transform.position.x + .3f);
		}

		ApplySettings();
	}

	void Update(){
		// When every active platform has a nonzero activeTarget, the last active one is forced
		// back to 0, so at least one platform keeps target 0.
		if(OnlyBadTargets()){
			platforms[BabyGameSettings.platformsCount - 1].GetComponent<PlatformMotion>().activeTarget = 0;
			platforms[BabyGameSettings.platformsCount - 1].GetComponent<PlatformMotion>().DoActivateTarget();
		}
	}

	/// <summary>
	/// Slot choice here reads the static count, while the guards read this instance's copy; Awake
	/// sets both to the same value. The activeTarget values assigned below are replaced by
	/// ApplySettings at the end.
	/// </summary>
	public void ResetPlatforms(){
		float x = BabyGameSettings.platformsCount <= 3 ? positions[1] : positions[0];
		platforms[0].transform.position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
		platforms[0].GetComponent<PlatformMotion>().activeTarget = 2;
		platforms[0].GetComponent<PlatformMotion>().ActivateTarget();

        if (platformsCount > 1) {
            x = BabyGameSettings.platformsCount <= 3 ? positions[2] : positions[1];
            platforms[1].transform.position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
            platforms[1].SetActive(BabyGameSettings.platformsCount > 1);
            platforms[1].GetComponent<PlatformMotion>().activeTarget = 0;
            platforms[1].GetComponent<PlatformMotion>().ActivateTarget();
        }

        if (platformsCount > 2)
        {
            x = BabyGameSettings.platformsCount == 3 ? positions[3] : positions[2];
            platforms[2].transform.position = new Vector3(x, INIT_Y_POS, INIT_Z_POS);
            platforms[2].SetActive(BabyGameSettings.platformsCount > 2);
            platforms[2].GetComponent<PlatformMotion>().activeTarget = 2;
            platforms[2].GetComponent<PlatformMotion>().ActivateTarget();
        }

        if (platformsCount > 3)
        {
            // The fourth platform keeps its current x; only its height and depth are reset.
            platforms[3].transform.position = new Vector3(platforms[3].transform.position.x, INIT_Y_POS, INIT_Z_POS);
            platforms[3].SetActive(BabyGameSettings.platformsCount > 3);
            platforms[3].GetComponent<PlatformMotion>().activeTarget = 1;
            platforms[3].GetComponent<PlatformMotion>().ActivateTarget();
        }
		
		ApplySettings();
	}

	/// <summary>
	/// Loops over all four platforms, inactive ones included. Types 1 and 4 get a -3..3 range and
	/// other types get -4..4; cycles restarts at 0.
	/// </summary>
	void ApplySettings(){
		for(var i = 0; i < 4; i++){
			platforms[i].GetComponent<PlatformMotion>().activeTarget = platformTarget[i] - 1;
			platforms[i].GetComponent<PlatformMotion>().DoActivateTarget();
			platforms[i].GetComponent<PlatformMotion>().movementType = platformTypes[i];
			platforms[i].GetComponent<PlatformMotion>().speed = platformSpeed[i];
			platforms[i].GetComponent<PlatformMotion>().cycles = 0;
			
			if(platforms[i].GetComponent<PlatformMotion>().movementType == 1 || platforms[i].GetComponent<PlatformMotion>().movementType == 4){
				platforms[i].GetComponent<PlatformMotion>().minPos = -3;
				platforms[i].GetComponent<PlatformMotion>().maxPos = 3;
			} else {
				platforms[i].GetComponent<PlatformMotion>().minPos = -4;
				platforms[i].GetComponent<PlatformMotion>().maxPos = 4;
			}
		}
	}
	
	/// <summary>
	/// Counts only the first platformsCount entries, so deactivated platforms never affect the
	/// result.
	/// </summary>
	public bool OnlyBadTargets(){
		int count = 0;
		for(int i = 0; i < BabyGameSettings.platformsCount; i++){
			if(platforms[i].GetComponent<PlatformMotion>().activeTarget > 0){
				count++;
			}
		}
		return count == BabyGameSettings.platformsCount;
	}
}
