/*
 * Holds game-wide state in static fields and, as a scene component, sets up the playable character
 * and the coins. Awake resets playerData to one empty slot and activates one entry of players.
 * Start then finds the Scene-tagged object, hands it the active player, appends save slots from
 * PlayerPositions and replaces coin guide markers with coin instances. The static player set by
 * SetPlayer must exist before InitCoins runs, because the drop coin spawns above it. Tutorial
 * state and both currency totals persist through PlayerPrefs, and ReminderDays turns schedule
 * points into second counts for local notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Registry : MonoBehaviour {

	/// <summary>
	/// Sizes levelStars and levelUnlocked, so valid level indexes run from 0 to 99.
	/// </summary>
	public const int numbOfLevels = 100;
	public const int maxTotalGems = 100;

	// checks if app is running on debugger or live build
	public static bool _debug = false;
	// if true, fps counter shows up
	public static bool showFpsCounter = false;
	public static bool exit = true;
	public static AxisTrigger activeAxis;
	public static float camFollow_Y;
	public static Dictionary<string, string> productPrices;
	public static bool appPreparedToQuit = false;
	public static bool timeBonus = false;
	public static float levelTime = 0;
	public static bool levelFinished = false;
	public static bool pausePopup = false;
	public static bool quitPopup = false;
	public static int score = 0;
	public static int totalScore = 0;
	public static int score2 = 0;
	public static GameObject player;
	public static int activeSavePos = 0;
	public static string playerMovementAxis;
	public static float playerDirection;
	public static string purchaseBtn;
	public static Vector3 diffPos;
	public int activePlayerId = 0;
	public GameObject[] players = new GameObject[3];
	public GameObject coinPrefab;
	private CoinGuide coin_guide_data;
	public GameObject[] coins;
	public static GameObject dropCoin;
	public static GameObject scene;
	public static GameObject settings;

	public static List<Hashtable> playerData = new List<Hashtable>();

	// In App Billing
	public static string appKey = "YOUR_BILLING_PUBLIC_KEY";
	public static string appProduct = "buylvl";
	public static bool isBillingSupported = false;
	public static string nupirkta = "ne";
	public static string pilnas = "ne";

	public static bool introIsPlaying;
	// show balloon under game screen, usually to guide player to icons
	public static bool showIconsBalloon = false;
	public static bool audioOn = true;
	public static bool showControls = true;
	public static  bool firstTimeInMenu = true;
	// jump button gesture enabled
	public static bool jumpGesture = false;

	public bool testPlayer = false;
	public static string bandymai = "Vector3.one";
	public static float achievementScorePercentage = 0.8f;
	// restart level in scenes: miestas, miskas, sachta, fabrikas
	public static int sceneIndex = -1;

	public static int MIESTAS_INDEX = 0;
	public static int SACHTA_INDEX = 1;
	public static int MISKAS_INDEX = 2;
	public static int REKLAMA_INDEX = 3;
	public static int FABRIKAS_INDEX = 4;
	public static int FABRIKAS_2_INDEX = 5;
	public static int PELKE_INDEX = 6;
	public static int OLA_INDEX = 7;
	public static int NAMAS_INDEX = 8;
	public static int SAPNAS_INDEX = 9;
	public static int HROTORG_INDEX = 10;
	public static int INTRO_INDEX = 20;

	public static float MIESTAS_TIME = 100;
	public static float SACHTA_TIME = 180;
	public static float MISKAS_TIME = 225;
	public static float FABRIKAS_TIME = 155;
	public static float FABRIKAS_2_TIME = 230;
	public static float PELKE_TIME = 130;
	public static float OLA_TIME = 180;
	public static float NAMAS_TIME = 470;
	public static float SAPNAS_TIME = 135;
	public static float HROTORG_TIME = 190;

	// overall graphics quality
	public static int MEDIUM_QUALITY = 0;
	public static int LOW_QUALITY = 1;
	public static int HIGH_QUALITY = 2;
	public static int currentQuality = MEDIUM_QUALITY;

	/// <summary>
	/// -1 means the value has not yet been read from PlayerPrefs; the matching property loads it on
	/// first access and caches it.
	/// </summary>
	static int _tutorialState = -1;
	static int _tutorialStateAlbum = -1;

	public static int[] levelStars = new int[numbOfLevels];
	public static int[] levelUnlocked = new int[numbOfLevels];
	public static bool enemiesKill = false;

	public static int oneGemForStylingContainsBerries = 5;
	public static int tutorialFairyTalkingInterval = 15;
	public static int strawberriesOnGameBeginning = 0;
	public static int crystalsOnGameBeginning = 1;
	public static int doublePrizeAutoPopupShowDelay = 10;
	public static int doublePrizeAutoPopupShowDuration = 10;
	public static int spinPriceGems = 25;
	public static float COLLECT_COIN_AUDIO_VOLUME = 0.8f;

	public static int active_player_id = 0;
	public static int currentLevel = 1;
	// for dual level
	public static int tempCurrentLevelForChestsInMap = -1;

	public static float bannerSizeScreen = 0.161f;

	// show all gui elements: available chests, time left
	public static bool m_HideAllGUI = true;
	// show/hide debug panel
	public static bool m_DebugGUI = false;
	public static bool m_DebugGUIShop = false;

	public enum TutorialFlurryStates {
		Intro,
		Level_1,
		Level_1_Finish_Popup_Next,
		Level_2,
		Level_2_Finish_Popup_Close,
		Spinning_wheel_spin,
		Dressup_Wings,
		Scroll_Right
	};
	public enum TutotrialStates { BeginningState = 0 };

	// 3 min 20 sec 20 sec (second - time to examine dressup category of gem), just for menu map duration check so that popup doesn't instantly appear when loading menu
	public static bool mapDurationActive = false;

	// checks duration when user clicks on dressup but doesn't buy anything, checks every 80 seconds
	public static bool dressupDurationActive = false;
	// used if event was queued and fired up in NotifyCoinCollection()
	public static bool ignoreDressupDurationStart = false;

	private static bool _ignoreMapDurationStart = false;
	private static bool _ignoreMapDurationEnd = false;

	/// <summary>
	/// Setting either of this pair to true clears the other, so at most one is true after a set
	/// through these properties. Setting one to false leaves the other as it was.
	/// </summary>
	public static bool ignoreMapDurationStart {
		get {
			return _ignoreMapDurationStart;
		}
		set {
			_ignoreMapDurationStart = value;
			if (_ignoreMapDurationStart) {
				_ignoreMapDurationEnd = false;
			}
		}
	}

	public static bool ignoreMapDurationEnd {
		get {
			return _ignoreMapDurationEnd;
		}
		set {
			_ignoreMapDurationEnd = value;
			if (_ignoreMapDurationEnd) {
				_ignoreMapDurationStart = false;
			}
		}
	}

	/// <summary>
	/// The first read loads the "tutorial-state" key, defaulting to 1 when absent, and later reads
	/// use the cache. The setter writes both PlayerPrefs and the cache, so they stay equal.
	/// </summary>
	public static int tutorialState {
		get {
			if (_tutorialState == -1) {
				_tutorialState = PlayerPrefs.GetInt("tutorial-state", 1);
			}

			return _tutorialState;
		}

		set {
			PlayerPrefs.SetInt("tutorial-state", value);
			_tutorialState = value;
		}
	}

	public static int tutorialStateAlbum {
		get {
			if (_tutorialStateAlbum == -1) {
				_tutorialStateAlbum = PlayerPrefs.GetInt("tutorial-state-album", 1);
			}

			return _tutorialStateAlbum;
		}

		set {
			PlayerPrefs.SetInt("tutorial-state-album", value);
			_tutorialStateAlbum = value;
		}
	}

	/// <summary>
	/// Not cached: each get reads PlayerPrefs, and a fresh install reports
	/// strawberriesOnGameBeginning. The setter refreshes dressup price colours only when dressup is
	/// enabled and tutorialState is 0.
	/// </summary>
	public static int totalStrawberies {
		get {
			return PlayerPrefs.GetInt("totalStrawberies", strawberriesOnGameBeginning);
		}

		set {
			PlayerPrefs.SetInt("totalStrawberies", value);

			if (DressUpCategoriesRemake.nowDressupEnabled && tutorialState == 0) {
				DressUpCategoriesRemake.UpdatePricesColor(false);
			}
		}
	}

	/// <summary>
	/// Same pattern as totalStrawberies, with crystalsOnGameBeginning as the default for a fresh
	/// install.
	/// </summary>
	public static int totalGems {
		get {
			return PlayerPrefs.GetInt("totalGems", crystalsOnGameBeginning);
		}

		set {
			PlayerPrefs.SetInt("totalGems", value);

			if (DressUpCategoriesRemake.nowDressupEnabled && tutorialState == 0) {
				DressUpCategoriesRemake.UpdatePricesColor(false);
			}
		}
	}

	/// <summary>
	/// Runs before any Start. It leaves playerData holding exactly slot 0 and points settings at
	/// this object. Unless testPlayer is set, the static active_player_id picks the character.
	/// SetPlayer is passed true so every character starts at players[0]'s position.
	/// </summary>
	void Awake () {
		playerData.Clear ();

		activeSavePos = 0;

		// Slot 0 is an empty table. GetPositions skips index 0 of the scene's list, so the scene's
		// entries fill slots 1 onward.
		playerData.Add (new Hashtable ());

		if (!testPlayer) {
			
			activePlayerId = active_player_id;
		}

		SetPlayer (activePlayerId, true);

		settings = gameObject;
	}

	void Start () {
		
		// If players[0] was not assigned, it is found by the "Player" tag and SetPlayer runs
		// again. Awake's call skipped empty entries, so player and the camera target are only set
		// here in that case.
		if (!players [0]) {
			players [0] = GameObject.FindWithTag ("Player");
			SetPlayer (activePlayerId, true);
		}

		for (int i = 0; i < players.Length; i++) {
			if (players [i]) {
			}
		}
	 
		// CheckPlayerDependencies uses scene without a check, so ChangePlayer relies on this
		// lookup having found an object.
		scene = GameObject.FindWithTag ("Scene");

		if (scene && scene.GetComponent<SceneInput>()) {

			scene.GetComponent<SceneInput>().player = players[activePlayerId];

		}
		GetPositions ();

		InitCoins ();

		Application.targetFrameRate = 60;
	}

	public static void returnActiveAxis(){
		if (activeAxis){
		}
	}

	/// <summary>
	/// Each coin_guide object becomes a coinPrefab instance with the same position, rotation and
	/// parent, and the guide is then destroyed. totalScore equals the number of guides found.
	/// Facing depends on the guide's axis: X gives yaw 180, anything else yaw 90.
	/// </summary>
	public void InitCoins () {

		coins = GameObject.FindGameObjectsWithTag ("coin_guide");

		totalScore = coins.Length;
		
		foreach (GameObject ob in coins) {

			coin_guide_data = ob.GetComponent<CoinGuide>();

			GameObject c = Instantiate (coinPrefab, ob.transform.position, ob.transform.rotation) as GameObject;
			c.transform.parent = ob.transform.parent;
			if ( c.GetComponent<Coin>() ) {
				// Coin has its own axis enum; any guide axis other than X maps to Z.
				c.GetComponent<Coin>().activeAxis = (coin_guide_data.axis == CoinGuide.axisEnum.X) ? Coin.axisEnum.X : Coin.axisEnum.Z;
				c.GetComponent<Coin>().positiveDirection = coin_guide_data.positiveDirection;
			}
			if (coin_guide_data.axis == CoinGuide.axisEnum.X) {

				c.transform.eulerAngles = new Vector3 (0,180,0);
			}

			else {
				c.transform.eulerAngles = new Vector3 (0,90,0);
			}

			// Instantiate names the copy after the prefab with "(Clone)" appended, so a guide
			// named "TRIGGERED..." yields a coin whose name ends in "TRIGGERED".
			if (ob.name.StartsWith ("TRIGGERED", System.StringComparison.Ordinal)) {

				c.name += "TRIGGERED";
			}
		
			Destroy (ob);

		}
	
		// One spare coin is spawned 2 units above the active player, inactive and with its
		// collider off. It needs the static player to be set by SetPlayer beforehand.
		dropCoin = Instantiate (coinPrefab, player.transform.position + new Vector3(0,2,0) , player.transform.rotation) as GameObject;
		if ( dropCoin.collider ) {
			dropCoin.collider.enabled = false;
		}
		dropCoin.SetActive (false);
	}

	/// <summary>
	/// Cycles forward with wraparound. With 3 slots the sequence is 0→1→2→0. Awake guarantees Count
	/// is at least 1.
	/// </summary>
	public static int GetNextSavePos () {
		if (activeSavePos < playerData.Count - 1) {
			return ++activeSavePos;
		}
		else {
			return activeSavePos = 0;
		}
	}

	/// <summary>
	/// Cycles backward with wraparound. With 3 slots it goes 0→2→1→0.
	/// </summary>
	public static int GetPrevSavePos () {
		if (activeSavePos > 0) {
			return --activeSavePos;
		}
		else {
			return activeSavePos = playerData.Count - 1;
		}
	}

	/// <summary>
	/// Appends the scene's position tables from index 1, because playerData[0] is already filled by
	/// Awake.
	/// </summary>
	void GetPositions () {

		if ( scene && scene.GetComponent<PlayerPositions>() ) {

			List<Hashtable> temp = scene.GetComponent<PlayerPositions>().GetData();

			for (int k = 1; k < temp.Count; k++) {
				
				playerData.Add (temp[k]);
			}
		}
	}

	/// <summary>
	/// An out-of-range id falls back to 0. Every other character is unparented and deactivated. The
	/// chosen one becomes the static player, is activated and becomes the main camera's
	/// CameraController target. With eqPositions, every existing entry is moved to players[0]'s
	/// position.
	/// </summary>
	public void SetPlayer (int id, bool eqPositions = false) {

		if (id < 0 || id >= players.Length) {
			id = 0;
		}

		for (int i = 0; i < players.Length; i++) {

			if (i != id) {

				if (players [i]) {
					players [i].transform.parent = null;
					players [i].SetActive (false);
				}
			}
			else {
				if (players [i]) {
					player = players [i];
					players [i].SetActive (true);
					Camera.main.GetComponent<CameraController>().target = players[i];
				}
			}

			if (eqPositions) {

				if (players [i]) {
					players [i].transform.position = players [0].transform.position;
				}
			}
		}
	}

	/// <summary>
	/// Swaps characters mid-motion. The current character's velocity, pose and BotCtrl movement
	/// fields are copied before SetPlayer, which deactivates and unparents it. Any hang is released
	/// first. The new character is rewired into the scene and given the copied values, so it
	/// continues the same movement. The same id does nothing.
	/// </summary>
	public void ChangePlayer (int id) {
		
		if (id < 0 || id >= players.Length) {
			id = 0;
		}
		
		if (id != activePlayerId) {
			

			GameObject tmpPlayer = players [activePlayerId];
			BotCtrl tmpPlayerCtrl = players [activePlayerId].GetComponent<BotCtrl> ();
			
			Vector3 vel = tmpPlayer.rigidbody.velocity;
			Vector3 pos = tmpPlayer.transform.position;
			Vector3 rot = tmpPlayer.transform.eulerAngles;
			
			bool _fw = tmpPlayerCtrl.fw;
			bool _positiveDirection = tmpPlayerCtrl.positiveDirection;
			float _deltaX = tmpPlayerCtrl.deltaX;
			float _deltaZ = tmpPlayerCtrl.deltaZ;
			float _yRot = tmpPlayerCtrl.yRot;
			float _deltaAngle = tmpPlayerCtrl.deltaAngle;
			string _moveAxis = tmpPlayerCtrl.moveAxis;
			
			if (tmpPlayerCtrl.hangObj) {
				tmpPlayerCtrl.ReleaseHangObj();
			}
			
			activePlayerId = id;
			
			SetPlayer (id);
			
			CheckPlayerDependencies ();
			
			GameObject newPlayer = players [activePlayerId];
			BotCtrl newPlayerCtrl = players [activePlayerId].GetComponent<BotCtrl> (); 
			
			newPlayer.rigidbody.velocity = vel;
			newPlayer.transform.position = pos;
			newPlayer.transform.eulerAngles = rot;
			
			newPlayerCtrl.fw = _fw;
			newPlayerCtrl.positiveDirection = _positiveDirection;
			newPlayerCtrl.deltaX = _deltaX;
			newPlayerCtrl.deltaZ = _deltaZ;
			newPlayerCtrl.yRot = _yRot;
			newPlayerCtrl.deltaAngle = _deltaAngle;
			newPlayerCtrl.moveAxis = _moveAxis;
		}
	}
	
	/// <summary>
	/// Points scene input and each scene-specific component that is present at the active
	/// character's transform. If SceneInput is missing, only a warning is logged.
	/// </summary>
	void CheckPlayerDependencies () {
		
		// sets up current player to scene input
		if (scene.GetComponent<SceneInput>() ) {
			scene.GetComponent<SceneInput>().player = players[activePlayerId];
		}
		else {
			Debug.LogWarning ("'" + scene.name + "' doesn't have 'SceneInput' script attached.");
		}
		
		// Miskas dependencies
		if (scene.GetComponent<MiskasScene>()) {
			scene.GetComponent<MiskasScene>().meska.GetComponent<Meska>().target = players[activePlayerId].transform;
		}
		
		if (scene.GetComponent<PelkeScene>()) {
			scene.GetComponent<PelkeScene>().bebras.GetComponent<Bebras>().target = players[activePlayerId].transform;
		}
		
		if (scene.GetComponent<NamasScene>()) {
			scene.GetComponent<NamasScene>().benas.GetComponent<Benas>().target = players[activePlayerId].transform;
		}
		
		if (scene.GetComponent<HrotorgScene>()) {
			scene.GetComponent<HrotorgScene>().hrothorg.GetComponent <HrothorgCtrl>().target = players[activePlayerId].transform;
		}
	}	

	/// <summary>
	/// When m_DebugGUI is on, draws the loaded level's name in a 150×50 box at (0, 350).
	/// </summary>
	void OnGUI () {
		if (!m_DebugGUI) {
			return;
		}
		
		GUI.Box (new Rect (0, 350, 150, 50), Application.loadedLevelName);
	}
}

/// <summary>
/// Each method returns a delay in seconds from now for scheduling a reminder. The fixed delays are
/// 600, 3600, 86400 and 172800.
/// </summary>
public class ReminderDays {

	public int Get10Min ()
	{
		return 600;	
	}

	public int Get1Hour ()
	{
		return 60 * 60;
	}
	
	public int get24hours()
	{
		return 60 * 60 * 24;
	}
	
	public int get48hours()
	{
		return 60 * 60 * 24 * 2;
	}
	
	/// <summary>
	/// Targets 17:00 today plus 4 days plus 1–29 random minutes, because Range's int maximum is
	/// exclusive. Called Monday at 10:00, this gives Friday 17:00 plus m minutes, which is 370800 +
	/// 60·m seconds.
	/// </summary>
	public int get4days()
	{
		int year = System.DateTime.Now.Year;
		int month = System.DateTime.Now.Month;
		int day = System.DateTime.Now.Day;
		
		System.DateTime date1 = new System.DateTime(year, month, day, 17, 0, 0);
		System.DateTime date2 = date1.AddDays(4);
		int random = UnityEngine.Random.Range(1, 30);
		date2 = date2.AddMinutes(random);

		return (int)System.Math.Floor((date2 - System.DateTime.Now).TotalSeconds);	
	}
	
	/// <summary>
	/// Decrementing week makes 1, and anything lower, mean no extra weeks. The method starts from
	/// 17:00 five days ahead plus 1–59 random minutes, then moves forward to a Friday, then adds
	/// whole weeks.
	/// </summary>
	public int getFriday(int week) {

		week--;

		if (week < 0) 
		{
			week = 0;	
		}

		int year = System.DateTime.Now.Year;
		int month = System.DateTime.Now.Month;
		int day = System.DateTime.Now.Day;
		
		System.DateTime date = new System.DateTime(year, month, day, 17, 0, 0);

		date = date.AddDays(5);

		int random = UnityEngine.Random.Range(1, 60);
		date = date.AddMinutes(random);
		
		int dayOfWeek = (int)date.DayOfWeek;

		int daysToRaise = 0;

		// DayOfWeek counts Sunday as 0 and Friday as 5. Days before Friday move forward to that
		// Friday. Friday gives 7 and Saturday gives 6, so both land on the following Friday.
		// Called on a Monday, +5 days reaches Saturday and +6 more reaches the Friday 11 days out;
		// week 2 adds 7 days.
		if (dayOfWeek < 5) {
			daysToRaise = 5 - dayOfWeek;
		}
		else {
			daysToRaise = 6 + (6 - dayOfWeek);
		}

		date = date.AddDays(daysToRaise);

		date = date.AddDays(week * 7);

		return (int)System.Math.Floor((date - System.DateTime.Now).TotalSeconds);
	}
}
