/*
 * Places a fixed number of randomly chosen prefabs in a chain, starting from an existing scene
 * platform, without keeping a window of active platforms. Each pass loads one of platformTypes
 * prefabs and parents it under this object. It then sets the prefab's beginPoint against the
 * previous endPoint and makes it the new previous platform.
 */
using UnityEngine;

public class LevelGeneratorTest : MonoBehaviour {
	GameObject platformPrefab;
	GameObject platform;

	public int platformCount = 3;
	public int platformTypes = 3;

	private float newX;
	private float newY;

	public GameObject beginPoint;
	public GameObject endPoint;
	public GameObject prevPlatform;

	// Use this for initialization
	void Start () {
		// Устанавливаем родительским элементом первую тестовую платформу
		if(prevPlatform == null) {
			prevPlatform = GameObject.Find("platform_s_1_1");
		}

		endPoint = prevPlatform.transform.Find("endPoint").gameObject;

		GenerateLevel();

		// InitCoins runs once, after every platform in the loop has been placed.
		GameObject settings = GameObject.Find("Settings");
		if(settings) {
			settings.GetComponent<Registry>().InitCoins();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	void GenerateLevel() {
		// Starting at 1 counts the scene platform, so the default platformCount 3 adds two
		// instances, and rnd ranges from 1 to platformTypes inclusive.
		for(int i = 1; i < platformCount; i++) {
			var rnd = Random.Range(1, platformTypes + 1);
			Debug.Log("Creating platform number: " + i + ", rnd=" + rnd );
			var platformName = "platform_s_1_" + rnd;

			platformPrefab = Resources.Load("Prefabs/" + platformName) as GameObject;

			platform = (GameObject)Instantiate(platformPrefab);
			platform.name = "plaftorm" + i;
			platform.transform.SetParent(gameObject.transform);

			beginPoint = platform.transform.Find("beginPoint").gameObject;

			platform.transform.SetLocalPositionX(endPoint.transform.position.x - beginPoint.transform.localPosition.x);

			Debug.LogWarning(platform.name + " > " + prevPlatform.transform.localPosition.y + " + " + endPoint.transform.localPosition.y + " + " + -beginPoint.transform.localPosition.y);
			platform.transform.SetLocalPositionY(prevPlatform.transform.localPosition.y + endPoint.transform.localPosition.y - beginPoint.transform.localPosition.y);

			prevPlatform = platform;
			endPoint = prevPlatform.transform.Find("endPoint").gameObject;
		}
	}
}
