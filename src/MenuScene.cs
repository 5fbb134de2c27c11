/*
 * Runs the level-selection menu: it restores or saves progress, unlocks levels, applies the music
 * setting and shows the active player, then chains screen fades into scene loads. Start fades in
 * with start_in, and the end of that fade starts a fade out that reveals the menu. SetAction
 * stores a choice and fades in with end_in; when that ends, the loading label appears and end_out
 * fades out, and the end of end_out calls DoLoading. DoLoading fades the music and loads the
 * select scene, a level or the minigame, where the level and minigame loads may first wait for an
 * interstitial ad to close.
 */
using UnityEngine;
using System;

using Holoville.HOTween;

/// <summary>
/// Menu scene class.
/// </summary>
public class MenuScene : MonoBehaviour
{
	public GameObject		frontBg;
	public GameObject		loadingLabel;
	public GameObject		loading;
	public GameObject[]  		players = new GameObject[3];
	/// <summary>
	/// Indexed by level number minus one, so level 1 loads scenes[0]; the test buttons and the
	/// level loaders both follow this rule.
	/// </summary>
	public string[]				scenes = new string[11];
	public string				minigameScene = "minigame01";

	public	GameObject  blackFader;

	// start fade tracking booleans
	private bool		fadeInStarted  = false;
	private bool		fadeOutStarted = false;

	// end fade out timer
	private float 		endFadeOutTimer = 0f;

	// track the current fade action
	private string		fadeAction = string.Empty;

	/// <summary>
	/// Filled by FindUIElements with the object found by name, or null if none exists.
	/// </summary>
	public GameObject 	cb;
	
	//sound
	public float 		initalMusicVolume = 0;
	/// <summary>
	/// DoLoading switches on these values, so the string passed to SetAction must equal one of
	/// them.
	/// </summary>
	private const string CHOOSE_ACTION = "choose";
	private const string LEVEL_ACTION = "level";
	private const string MINIGAME_ACTION = "minigame";	
	
	private string 		action = string.Empty;
	/// <summary>
	/// Set to MINIGAME_ACTION only while a minigame load waits on an ad, telling LoadSceneAfterCBAd
	/// which scene to load.
	/// </summary>
	private string		sceneToLoad = string.Empty;	
		
	
	public static event Action OnChoosePlayer;
	

	#region Initialization
	void Awake (){		
		

		Registry.scene = this.gameObject;
		
		// Index -1 means the menu is the first scene reached, so saved data is loaded; when coming
		// from another scene, progress is saved instead.
		if(Registry.sceneIndex == -1){
			SaveManager.LoadData();
			Registry.sceneIndex = Registry.MIESTAS_INDEX;
		}
		else{
			SaveManager.SaveData();
		}
		
		Registry.levelUnlocked[Registry.MIESTAS_INDEX] = 1;
		Registry.levelUnlocked[Registry.REKLAMA_INDEX] = 1;
		// FABRIKAS unlocks only when nupirkta holds that string and the MISKAS star value has a
		// nonzero last digit: 13 gives 13 % 10 = 3 and unlocks, while 20 gives 0 and does not.
		if(Registry.nupirkta == "taip"  && Registry.levelStars[Registry.MISKAS_INDEX]%10 >0)
		{
		Registry.levelUnlocked[Registry.FABRIKAS_INDEX] = 1;
		}
		
		// Read before any muting, so Update can restore the full volume when music is enabled
		// again.
		initalMusicVolume = audio.volume;
		
		
		if(PlayerPrefs.HasKey("audio")){
			Settings.musicEnabled = PlayerPrefs.GetInt("audio").ToBool();		
		}
		
		if(!Settings.musicEnabled){
			audio.volume = 0;		
		}
	

		
		ScreenFade.CurrentAlpha = 0;
		
		SetPlayer(Registry.active_player_id);
	
		PSDKSetup.init();
	}

	private void OnGUI()
	{
		if(MapSettings.testMode)
		{
			// Each test button sets currentLevel to n and loads scenes[n - 1], matching the way
			// ResetScreenAlphaAndLoadLevel indexes.
			if(GUI.Button(new Rect(10,10,80,40), "Level 01"))
			{
				Registry.currentLevel = 1;
				Application.LoadLevel(scenes[0]);
			}
			
			if(GUI.Button(new Rect(110,10,80,40), "Level 02"))
			{
				Registry.currentLevel = 2;
				Application.LoadLevel(scenes[1]);
			}
			
			if(GUI.Button(new Rect(210,10,80,40), "Level 03"))
			{
				Registry.currentLevel = 3;
				Application.LoadLevel(scenes[2]);
			}
			
			if(GUI.Button(new Rect(310,10,80,40), "Level 04"))
			{
				Registry.currentLevel = 4;
				Application.LoadLevel(scenes[3]);
			}
			
			if(GUI.Button(new Rect(410,10,80,40), "Level 05"))
			{
				Registry.currentLevel = 5;
				Application.LoadLevel(scenes[4]);
			}
			
			if(GUI.Button(new Rect(10,60,80,40), "Level 06"))
			{
				Registry.currentLevel = 6;
				Application.LoadLevel(scenes[5]);
			}
		}
	}

	// Use this for initialization
	void Start (){
		
		if(blackFader){
			NGUITools.SetActive(blackFader, true);
		}
		bool boolCheck = true;
		
		if(Screen.currentResolution.height > 1500)
		{
			if ( loadingLabel )
			{
				loadingLabel.transform.localScale = new Vector3( loadingLabel.transform.localScale.x * 0.5f , loadingLabel.transform.localScale.y * 0.5f , 1.0f );
			}
			
			if ( loading )
			{
				loading.transform.localScale = new Vector3( loading.transform.localScale.x * 2f , loading.transform.localScale.y * 2f , 1.0f );
			}
			
			boolCheck = false;
		}
		
		if(Screen.currentResolution.height > 700 && boolCheck)
		{
			if ( loadingLabel )
			{
				loadingLabel.transform.localScale = new Vector3( loadingLabel.transform.localScale.x * 0.75f , loadingLabel.transform.localScale.y * 0.75f , 1.0f );
			}
			
			if ( loading )
			{
				loading.transform.localScale = new Vector3( loading.transform.localScale.x * 1.5f , loading.transform.localScale.y * 1.5f , 1.0f );
			}
		}
	
	
		// set track booleans
		fadeInStarted  = false;
		fadeOutStarted = false;
		
		FindUIElements();

		
		// start fade
		FadeIn("start_in");
	}
	#endregion

	// Update is called once per frame
	void Update ()
	{	
		// Volume follows the music setting each frame, but not after DoLoading sets levelFinished,
		// so the volume tween started there is not overwritten.
		if(!Registry.levelFinished){
			audio.volume = Settings.musicEnabled? initalMusicVolume : 0;
		}
		
		if(Settings.popupActive){
			return;
		}
	
		VCButtonBase choose_btn = VCButtonBase.GetInstance("Choose");
		
		// fadeOutStarted turns true when the end_in fade finishes, so the button is ignored once a
		// scene change is under way.
		if(choose_btn && !fadeOutStarted){
			
			// A release counts only when the touch was still on the button, or in editor mode.
			// Either way, map dragging is enabled again 0.1 seconds after release; it was turned
			// off while the button was held.
			if(choose_btn.PressEndedThisFrame || Input.GetKeyDown(KeyCode.C)) {
				if(choose_btn.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()){
				if(OnChoosePlayer != null){
					OnChoosePlayer();		
				}
				
				if(Sounds._Instance)
				{
					Sounds._Instance.PlayButtonPressedAudio();
				}
		
				}
				Invoke("AllowDragMap", 0.1f);
			}
			
			if(choose_btn.Pressed){
				Settings.allowDragMap = false;
			}
		}
	}
	
	private void AllowDragMap(){
		Settings.allowDragMap = true;
	}

	
	/// <summary>
	/// Fades in the desired level
	/// </summary>
	public void FadeIn(string act)
	{
		// fadeAction names the step that HandleFadeEnd runs when this fade finishes.
		fadeAction = act;
		
		float staySeconds = 0.1f;
		
		if(fadeAction == "start_in"){
			staySeconds = 0.2f;
		}
		
		ScreenFade.Fade(Color.black, 0, 1, 0.5f, staySeconds);	
	}
	
	/// <summary>
	/// Fades out the desired level
	/// </summary>
	public void FadeOut(string act)
	{
		fadeAction = act;
		
		float staySeconds = 0.1f;
		
		// Starting from the current alpha lets this fade continue from wherever the previous one
		// left the overlay.
		ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 0, 0.75f, staySeconds);
	}


	public void ShowBg( bool show ){
		if(frontBg){
			NGUITools.SetActive(frontBg, show);
		}
	}
	
	public void ShowLoadingLabel(bool show){
		if(loadingLabel){
		    NGUITools.SetActive(loadingLabel, show);
		}
		
		if(loading){
			NGUITools.SetActive(loading, show);
		}
	}


	#region Fade delegates
	void OnEnable()
	{
		ScreenFade.OnFadeBegin += HandleFadeBegin;
		ScreenFade.OnFadeUpdate += HandleFadeUpdate;
		ScreenFade.OnFadeEnd += HandleFadeEnd;
		// Both interstitial close events route to closedInterstitial, and the flag check in
		// LoadSceneAfterCBAd keeps a second event from loading a second time.
		GUITest.OnDidCloseInterstitial += closedInterstitial;
		BackButtonListener.OnBackPressed += QuitApplication;
		PSDKAdMob.OnClosedInterstitial += closedInterstitial;
	}
	
	void OnDisable()
	{
		ScreenFade.OnFadeBegin -= HandleFadeBegin;
		ScreenFade.OnFadeUpdate -= HandleFadeUpdate;
		ScreenFade.OnFadeEnd -= HandleFadeEnd;
		GUITest.OnDidCloseInterstitial -= closedInterstitial;
		BackButtonListener.OnBackPressed -= QuitApplication;
		PSDKAdMob.OnClosedInterstitial -= closedInterstitial;

	}
	
	private void QuitApplication()
	{
		// The back button quits only while popupActive, forParentsActive and dialogActive are all
		// false.
		if(!Settings.popupActive && !Settings.forParentsActive && !Settings.dialogActive){
		Application.Quit();
		}
	}
	
	private void HandleFadeBegin()
	{
		// Debug
		if(Registry._debug){
			Debug.Log("Fade begin: " + fadeAction);
		}
	}
	
	private void HandleFadeUpdate(float percentage)
	{
		// The timer grows only during end_out updates, and HandleFadeEnd needs more than 0.1
		// seconds of it before DoLoading runs.
		if(fadeAction == "end_out") {
			endFadeOutTimer += Time.deltaTime;
		}
	}
	
	private void HandleFadeEnd()
	{		
		// Debug
		if(Registry._debug){
			Debug.Log("Fade end: " + fadeAction);
		}
		
		// When start_in ends, it hides the background and loading label and fades out to reveal
		// the menu; start_out needs no follow-up.
		if(fadeAction == "start_in")
		{
			ShowBg(false);
			ShowLoadingLabel(false);
			FadeOut("start_out");
		}
		
		if(fadeAction == "start_out")
		{	
		}
		
		if(fadeAction == "end_in")
		{
			fadeOutStarted = true;
			
			ShowBg(true);
			ShowLoadingLabel(true);
			
			FadeOut("end_out");
		}
		
		if(fadeAction == "end_out" && endFadeOutTimer > 0.1f)
		{	
			DoLoading();
		}
	}
	#endregion

	private void DoLoading()
	{
		Registry.levelFinished = true;
		
		if(Registry.scene.audio){
			FadeOutSound(Registry.scene.audio, 1.5f);
		}
		
		// An action that matches none of the cases loads nothing.
		switch(action)
		{
			case	CHOOSE_ACTION:
				Invoke("ResetScreenAlphaAndLoadChoosePlayer", 0.1f);
				break;
			case	LEVEL_ACTION:
				Invoke("ResetScreenAlphaAndLoadLevel", 0.1f);
				break;			
			case	MINIGAME_ACTION:
				Invoke("ResetScreenAlphaAndLoadMinigame", 0.1f);
				break;
		}
	}
	
	private void ResetScreenAlphaAndLoadChoosePlayer()
	{		
		ScreenFade.CurrentAlpha = 0;

		Application.LoadLevel("select");
		
		Settings.nextLevelNr = 0;
		Settings.avatarInUnlockedPosition = false;
	}
	
	private void ResetScreenAlphaAndLoadScene()
	{
		ScreenFade.CurrentAlpha = 0;

		Application.LoadLevel(scenes[Registry.sceneIndex]);
		
		Settings.nextLevelNr = 0;
		Settings.avatarInUnlockedPosition = false;
	}
	
	private void ResetScreenAlphaAndLoadLevel()
	{
				bool adsRemoved = false;
				if(PlayerPrefs.HasKey("adsRemoved"))
				{
					adsRemoved = PlayerPrefs.GetInt("adsRemoved").ToBool();
				}
				
				
		ScreenFade.CurrentAlpha = 0;

		// When an ad is due, the load is deferred: continueLevelLoading is set and
		// LoadSceneAfterCBAd performs the load after the ad closes. Otherwise the level loads at
		// once, with currentLevel 3 loading scenes[2].
		if(Settings.showAdsBetweenLevels && !adsRemoved && AdService.Instance().ShouldShowAds("interstitial")){
			Settings.continueLevelLoading = true;
			AdService.Instance().ShowInterstitial("interstitial");
		}
		else{
			Application.LoadLevel(scenes[Registry.currentLevel - 1]);
		}
		
		Settings.nextLevelNr = 0;
		Settings.avatarInUnlockedPosition = false;
	}
	
	public void closedInterstitial(){
		Invoke("LoadSceneAfterCBAd", 1.0f);
		
		Debug.LogWarning("Ad did closed (MenuScene)");
	}
	
	public void failedInterstitial(){
		Invoke("LoadSceneAfterCBAd", 0f);
		
		Debug.LogWarning("Ad failed (MenuScene)");
	}
	
	private void LoadSceneAfterCBAd()
	{
		// Returns unless a load is pending, then clears the flag so only the first call after an
		// ad loads a scene.
		if(!Settings.continueLevelLoading){
			return;
		}
		Settings.continueLevelLoading = false;
				
		if(sceneToLoad == MINIGAME_ACTION){
			sceneToLoad = string.Empty;
			Application.LoadLevel(minigameScene);
		}
		else{
			Application.LoadLevel(scenes[Registry.currentLevel - 1]);
		}
	}
	
	private void ResetScreenAlphaAndLoadMinigame()
	{
		ScreenFade.CurrentAlpha = 0;
		bool adsRemoved = false;
		if(PlayerPrefs.HasKey("adsRemoved"))
		{
		    adsRemoved = PlayerPrefs.GetInt("adsRemoved").ToBool();
		}	
		ScreenFade.CurrentAlpha = 0;
		
		if(Settings.showAdsBetweenLevels && !adsRemoved && AdService.Instance().ShouldShowAds("interstitial")){
			Settings.continueLevelLoading = true;
			AdService.Instance().ShowInterstitial("interstitial");
			// Marks the pending load as the minigame, so LoadSceneAfterCBAd picks minigameScene
			// over a level.
			sceneToLoad = MINIGAME_ACTION;
		}
		else{
			Application.LoadLevel(minigameScene);
		}
		
		Settings.nextLevelNr = 0;
		Settings.avatarInUnlockedPosition = false;
	}

	public void SetPlayer(int id){
		
		// Out-of-range ids fall back to 0, so with three players id 5 shows players[0].
		if(id < 0 || id >= players.Length){
			id = 0;
		}
		
		// Only the matching entry is activated, all others are deactivated, and null entries are
		// skipped.
		for( int i = 0; i < players.Length; ++i )
		{
			if( i != id )
			{
				if( players[i] )
				{
					players[i].SetActive( false);
				}
			}
			else if( players[i] )
			{
				players[i].SetActive( true );
			}
		}
	}

	public void SetAction(string act){		  
		action = act;

		FadeIn("end_in");
	}
	
	private void FindUIElements()
	{
		cb = GameObject.Find("ChartboostWr");
		if(cb)
			Debug.LogWarning("$$$ Found Chartboost wrapper. $$$");
	}

	private void FadeOutSound(AudioSource snd, float duration)
	{
		// Tweens the AudioSource's volume property to 0 over the given seconds with HOTween.
		TweenParms tweenParms = new TweenParms();
		tweenParms.Prop("volume", 0);

		HOTween.To(snd, duration, tweenParms);
	}

}
