/*
 * Builds a running track out of platform prefabs and keeps only a window of them active around the
 * runner. Start seeds the list with an existing scene platform and creates two more. After that,
 * each StartPoint event shifts currentPlatform by the reported direction. GenerateLevel then hides
 * the platform that left the window and either creates or reactivates one at the other end. Before
 * each call, prevPlatform and endPoint must refer to the last created platform, because
 * CreatePlatform attaches the new one there.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour {
	GameObject platformPrefab;
	GameObject platform;

    public int platformTotalCount = 4;                  // Всего видов платформ
	public int platformMinDifficulty = 1;              // Минимальный уровень сложности
	public int platformMaxDifficulty = 2;              // Максимальный уровень сложности

    private int visiblePlatforms = 3;
    /// <summary>
    /// All three entries are "s", so GetRandomLevelType returns "s" on every call.
    /// </summary>
    List<string> platformTypes = new List<string>() { "s", "s", "s" };              // Типы создаваемых платформ

	private int platformsCount;							// Добавленных игровых платформ

    private int currentPlatform;						// активная платформа
    private int platformForward;						// правый буфер платформ (выстроенных заранее)
	private int platformBack;							// свалившаяся в пропасть платформа

    bool createPlatform = true;

    GameObject settings;

	public GameObject beginPoint;
	public GameObject endPoint;							// Конечная точка платформы (префаб)
	public GameObject prevPlatform;						// Добавленная игровая платформа (инстанс)
	private List<GameObject> generatedPlatforms = new List<GameObject>();

	// Use this for initialization
	void Start () {
		// Устанавливаем родительским элементом первую тестовую платформу
        if (prevPlatform == null)
        {
            prevPlatform = GameObject.Find("platform_s_1_1");
        }

        generatedPlatforms.Add(prevPlatform);
        platformsCount++;
		Settings.generatedPlatforms = platformsCount;

		endPoint = prevPlatform.transform.Find("endPoint").gameObject;

		for(int i = 0; i < visiblePlatforms - 1; i++) {
			GenerateLevel(0);
		}

		// settings is looked up only after the initial loop, so the two CreatePlatform calls above
		// skip their InitCoins call and this single call covers them.
		settings = GameObject.Find("Settings");
		if(settings) {
			settings.GetComponent<Registry>().InitCoins();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}


    /// <summary>
    /// Generates the level.
    /// </summary>
    /// <param name="direction">Direction</param>
	void GenerateLevel(int direction) {
		if(direction > 0) {	// бег в перед - выстраиваем дорогу 

			// Example with visiblePlatforms 3: reaching currentPlatform 3 gives platformBack 0,
			// which is hidden, and platformForward 5. The list holds indices 0 to 4 at that point,
			// so index 5 is created. Reaching 3 again later finds 5 already built and only
			// reactivates it.
			platformBack = currentPlatform - visiblePlatforms;

			platformForward = currentPlatform + visiblePlatforms - 1;

			if(currentPlatform >= visiblePlatforms) {
				generatedPlatforms[platformBack].SetActive(false);
			}

			if(generatedPlatforms.Count - 1 >= platformForward && platformForward > 0) {
				generatedPlatforms[platformForward].SetActive(true);
			}
            else {
                CreatePlatform();
			}

		} else if(direction < 0) {	// бег в обратную сторону - разматываем дорогу

			// This mirrors the forward case. Stepping from 3 back to 2 hides platformForward 5 and
			// shows platformBack 0 again; a negative platformBack is before the first platform, so
			// nothing is reactivated.
			platformForward = currentPlatform + visiblePlatforms;

			platformBack = currentPlatform - visiblePlatforms + 1;
			Debug.Log("PlatformBack: " + platformBack);
			if(platformBack >=0) {
				generatedPlatforms[platformBack].SetActive(true);
            }

			generatedPlatforms[platformForward].SetActive(false);

		} else {	// Первая генерация дороги
			CreatePlatform();
		}
	}


    /// <summary>
    /// Creates the platform
    /// </summary>
    void CreatePlatform() {
        var platformDifficulty = GetRandomLevelDifficulty();
		var platformNumber = GetRandomLevelNumber();
		var platformType = GetRandomLevelType();

		var platformName = "platform_" + platformType + "_" + platformDifficulty + "_" + platformNumber;

		platformPrefab = Resources.Load("Prefabs/" + platformName) as GameObject;

		platform = (GameObject)Instantiate(platformPrefab);
		platform.name = "plaftorm" + platformsCount;
		platform.transform.SetParent(gameObject.transform);


        // Смещение игровой платформы относительно тестовой
        beginPoint = platform.transform.Find("beginPoint").gameObject;
        // X subtracts the new beginPoint's local offset from the previous endPoint's world X, so
        // the new start meets the old end. Y is built from the previous platform's local height
        // plus its endPoint height, minus the new beginPoint height.
        platform.transform.SetLocalPositionX(endPoint.transform.position.x - beginPoint.transform.localPosition.x);
		platform.transform.SetLocalPositionY(prevPlatform.transform.localPosition.y + endPoint.transform.localPosition.y - beginPoint.transform.localPosition.y);

		prevPlatform = platform;
		endPoint = prevPlatform.transform.Find("endPoint").gameObject;

		generatedPlatforms.Add(platform);

		if(settings) {
			settings.GetComponent<Registry>().InitCoins();
		}

		platformsCount++;
		Settings.generatedPlatforms = platformsCount;
	}


	int GetRandomLevelDifficulty() {
        // Unity's integer Random.Range excludes the upper bound, so the defaults 1 and 2 always
        // give difficulty 1.
        int random = Random.Range(platformMinDifficulty, platformMaxDifficulty);
		return random;
	}


	int GetRandomLevelNumber() {
        // The +1 makes platformTotalCount itself reachable, giving 1 to 4 with the default.
        int random = Random.Range(1, platformTotalCount + 1);
		return random;
	}


	string GetRandomLevelType() {
        var random = Random.Range(0, platformTypes.Count);
		return platformTypes[random];
	}


	void StartPointTrigerred(int direction) {
        currentPlatform += direction;
		GenerateLevel(direction);
	}

	void OnEnable() {
		StartPoint.OnStartPointTreiggered += StartPointTrigerred;
	}

	void OnDisable() {
		StartPoint.OnStartPointTreiggered -= StartPointTrigerred;
	}
}
