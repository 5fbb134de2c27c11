/*
 * Drives an NGUI main screen. Awake picks scale factors from the screen resolution and scales the
 * nav panel, and Start finds the buttons by name, rescales them and records them in the buttons
 * array. Each Update, unless a popup or the parents screen is active, polls the named
 * virtual-control buttons to load the map, raise OnShowStore or OnShowApps, or open the parents
 * area, and refreshes the coins label. Holding a button blocks map dragging through
 * Settings.allowDragMap, which AllowDragMap restores 0.1 s after release. The back button quits
 * only when no popup, parents screen or dialog is active.
 */
using UnityEngine;
using System;

/// <summary>
/// Main user interface.
/// </summary>
public class MainUI : MonoBehaviour
{
	public GameObject navPanel;

	public GameObject playBtn;	
	private bool disablePlayBtn = false;
	public GameObject chooseBtn;
	public GameObject moreBtn;
	public GameObject cartBtn;
	public GameObject parentsBtn;
	public GameObject forParentsWindow;
	public GameObject coinsPanel;
	public GameObject coinsLabel;
	public GameObject cb;
	
	private int sW;
	private int sH;
	
	public string loadScene = "select";

	public float scaleFactor = 0.35f;
	//Default
	private float chooseScaleF = 0.35f; 
	private float minigameScaleF = 0.35f; 
	private float coinsPanelScaleF = 0.4f;
	
	public GameObject[] buttons = new GameObject[6];

	public static event System.Action OnShowStore;
	public static event System.Action OnShowApps;

	void Awake ()
	{
		// Once the full-HD branch matches, this guard skips the later height branches. The
		// 1024x768 check ignores it.
		bool	iphone4_allow = true;
		
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];

        Debug.LogWarning("[ " + sW + "x" + sH + " ]");
		// These halves of the inspector value remain only when no branch below matches, so the
		// default 0.35 gives 0.175.
		chooseScaleF 	= scaleFactor / 2f;
		minigameScaleF 	= scaleFactor / 2f;
		coinsPanelScaleF = scaleFactor / 2f;

		// Full HD resolution scale
		if (sH > 1500 && iphone4_allow){
			scaleFactor		 = 2.0f;
			chooseScaleF 	 = 1.0f;
			minigameScaleF 	 = 1.0f;
			coinsPanelScaleF = 1.0f;
			iphone4_allow = false;
		}

		// iPhone 5 resolution scale
		if (sH > 700 && iphone4_allow){
			scaleFactor 	 = 1.3f;
			chooseScaleF 	 = 0.65f;
			minigameScaleF 	 = 0.65f;
			coinsPanelScaleF = 0.65f;
		}

		// iPad 3 and iPad Air scale
		if ( sW == 1024 && sH == 768){
			scaleFactor		 = 1.0f;
			chooseScaleF 	 = 0.5f;
			minigameScaleF 	 = 0.5f;
			coinsPanelScaleF = 0.5f;
		}

		// iPhone 4 and iPhone 4S scale
		if ( sH == 640 && iphone4_allow ){
			scaleFactor		 = 1.0f;
			chooseScaleF 	 = 0.5f;
			minigameScaleF 	 = 0.5f;
			coinsPanelScaleF = 0.4f;
		}

		if (navPanel) {
			navPanel.transform.localScale = new Vector3(scaleFactor,scaleFactor,1f);
		}
	}

	void Start(){
		FindUIElements ();
	}

	void Update ()
	{
		// While a popup or the parents screen is open, buttons are neither polled nor is the coins
		// label refreshed.
		if (Settings.popupActive || Settings.forParentsActive)
			return;
		if (moreBtn) {
			// The more button is shown only while Settings reports an internet connection.
			NGUITools.SetActive(moreBtn, Settings.connectedToInternet);
		}
		PlayBtnPressed ();

		MoreBtnPressed ();
		CartBtnPressed ();
		ParentsBtnPressed ();
		StrawberriesBtnPressed ();

		CoinsLabelUpd ();
	}

	void LateUpdate() {
		// Once play has been pressed, the play button is hidden again on every frame.
		if(playBtn) NGUITools.SetActive(playBtn, !disablePlayBtn);
	}
	
	private void PlayBtnPressed ()
	{
		VCButtonBase myBtn = VCButtonBase.GetInstance ("PlayB");
		
		if (myBtn) {
			// Unlike the other buttons, play acts on any release without checking whether the
			// touch was still on the button.
			if (myBtn.PressEndedThisFrame) {
				if (Registry.scene.GetComponent<PlayerScene> ()) {
					Registry.scene.GetComponent<PlayerScene> ().LoadMap ();
				}
				disablePlayBtn = true;
				EnableMainButtons (false);

				if (Sounds._Instance)
					Sounds._Instance.PlayButtonPressedAudio ();
				base.Invoke ("AllowDragMap", 0.1f);
			}
			
			// Blocks map dragging for as long as the button is held.
			if (myBtn.Pressed) {
				Settings.allowDragMap = false;
			}
		}
	}
	
	private void MoreBtnPressed ()
	{
		VCButtonBase myBtn = VCButtonBase.GetInstance ("MoreB");
		
		if (myBtn) {
			if (myBtn.PressEndedThisFrame) {
				if (myBtn.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode ()) {
					if (OnShowApps != null) {
						OnShowApps();
					}
					if (Sounds._Instance)
						Sounds._Instance.PlayButtonPressedAudio ();
				}
				base.Invoke ("AllowDragMap", 0.1f);
			}
			
			if (myBtn.Pressed) {
				Settings.allowDragMap = false;
			}
		}
	}
	
	private void CartBtnPressed ()
	{
		VCButtonBase myBtn = VCButtonBase.GetInstance ("CartB");
		
		if (myBtn) {
			if (myBtn.PressEndedThisFrame) {
				if (myBtn.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode ()) {
					if (OnShowStore != null) {
						OnShowStore();
					}
					if (Sounds._Instance)
						Sounds._Instance.PlayButtonPressedAudio ();
				}
				base.Invoke ("AllowDragMap", 0.1f);
			}
			
			if (myBtn.Pressed) {
				Settings.allowDragMap = false;
			}
		}
	}
	
	private void ParentsBtnPressed ()
	{
		VCButtonBase myBtn = VCButtonBase.GetInstance ("ParentsB");
		
		if (myBtn) {
			if (myBtn.PressEndedThisFrame) {
				if (myBtn.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode ()) {

					EnableMainButtons(false);
					Settings.forParentsActive = true;
					if (Sounds._Instance)
						Sounds._Instance.PlayButtonPressedAudio ();
				}
				base.Invoke ("AllowDragMap", 0.1f);
			}
			
			if (myBtn.Pressed) {
				Settings.allowDragMap = false;
			}
		}
	}

	private void StrawberriesBtnPressed ()
	{
		VCButtonBase myBtn = VCButtonBase.GetInstance ("StrawberriesB");
		// The store opens unless "disableClickOnStrawberries" exists and converts to true. This
		// button never blocks dragging.
		bool tt = true;
		if (PlayerPrefs.HasKey("disableClickOnStrawberries")) {
			tt = !PlayerPrefs.GetInt ("disableClickOnStrawberries").ToBool ();
		}

		if (myBtn) {
			if (myBtn.PressEndedThisFrame) {
				if (myBtn.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode ()) {
					if (tt) {
						if (OnShowStore != null) {
							OnShowStore();
						}
						if (Sounds._Instance)
							Sounds._Instance.PlayButtonPressedAudio ();
						base.Invoke ("AllowDragMap", 0.1f);
					}
				}
			}
		}
	}
	private void AllowDragMap(){
		Settings.allowDragMap = true;
	}
	
	private void FindUIElements ()
	{
		playBtn = GameObject.Find ("Play Button");

		// Only buttons found in the scene are stored, in slots 0 to 4, so slot 5 stays empty here.
		chooseBtn = GameObject.Find ("Choose Button");
		if (chooseBtn) {
			RescaleChooseBtn ();
			buttons [0] = chooseBtn;
		}
		
		moreBtn = GameObject.Find ("More Button");
		if (moreBtn) {
			RescaleMoreBtn ();
			buttons [1] = moreBtn;
		}
		
		cartBtn = GameObject.Find ("Cart Button");
		if (cartBtn) {
			RescaleCartBtn ();
			buttons [2] = cartBtn;
		}
		
		coinsPanel = GameObject.Find ("Coins Panel");
		if (coinsPanel) {
			RescaleCoinsPanel ();
			buttons [3] = coinsPanel;
		}

		coinsLabel = GameObject.Find("coins-lbl");

		parentsBtn = GameObject.Find ("Parents Button");
		if (parentsBtn) {
			buttons [4] = parentsBtn;
		}

		cb = GameObject.Find ("ChartboostWr");
		if (cb) {
			Debug.LogWarning("$$$ Found Chartboost wrapper. $$$");
		}

		if (!forParentsWindow) {
			forParentsWindow = GameObject.Find ("UI Root/Panel");
		}
	}
	
	private void CoinsLabelUpd ()
	{
		if (!coinsLabel)
			return;
		coinsLabel.GetComponent<UILabel> ().text = CoinManager.GetInstance ().GetTotalCoins ().ToString ();
	}
	
	private void RescaleChooseBtn ()
	{
		float	oldScale 	= chooseBtn.transform.localScale.x;
		float	oldPosition = chooseBtn.transform.localPosition.x;
		float	newScale	= chooseScaleF;

		chooseBtn.transform.localScale    = new Vector3 (newScale, newScale, 1f);

		// The position is scaled by the same ratio as the size, so scale 1 at x 200 rescaled to
		// 0.5 gives 100 and a position of (100, -100).
		float newPosition = oldPosition * newScale / oldScale;

		chooseBtn.transform.localPosition = new Vector3 (newPosition,-newPosition, chooseBtn.transform.localPosition.z)	;
	}
	
	private void RescaleMoreBtn ()
	{
		float	oldScale 	= moreBtn.transform.localScale.x;
		float	oldPosition = moreBtn.transform.localPosition.y;
		float	newScale	= minigameScaleF;
		
		moreBtn.transform.localScale    = new Vector3 (newScale, newScale, 1f);
		
		// Uses the old y. The button is then placed at 1.4 times the result on x and 1.2 times it
		// on y, and the cart button mirrors this on x.
		float newPosition = oldPosition * newScale / oldScale;
		
		moreBtn.transform.localPosition = new Vector3 (newPosition*1.4f, newPosition*1.2f, moreBtn.transform.localPosition.z)	;
	}

	
	private void RescaleCartBtn ()
	{
		float	oldScale 	= cartBtn.transform.localScale.x;
		float	oldPosition = cartBtn.transform.localPosition.y;
		float	newScale	= minigameScaleF;
		
		cartBtn.transform.localScale    = new Vector3 (newScale, newScale, 1f);
		
		float newPosition = oldPosition * newScale / oldScale;
		
		cartBtn.transform.localPosition = new Vector3 (-newPosition*1.4f, newPosition*1.2f, cartBtn.transform.localPosition.z)	;
	}
	
	private void RescaleCoinsPanel ()
	{
		float	oldScale 	= coinsPanel.transform.localScale.x;
		float	oldPosition = coinsPanel.transform.localPosition.x;
		float	newScale	= coinsPanelScaleF;
		
		coinsPanel.transform.localScale    = new Vector3 (newScale, newScale, 1f);
		
		float newPosition = oldPosition * newScale / oldScale;
		
		// A scaled x of 100 places the panel at (100, 40).
		coinsPanel.transform.localPosition = new Vector3 (newPosition, newPosition/2f - 10f, coinsPanel.transform.localPosition.z)	;
	}
	
	public void ShowButtons (bool show)
	{
		// Hiding sets the anchor's relative y offset to 2, and showing sets it back to 0.
		if(navPanel) navPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,show ? 0 : 2);
	}
	
	public void EnableMainButtons (bool enable_btn)
	{
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons [i]) {
				// Turning a collider off stops that NGUI button from receiving touches. Empty
				// slots are skipped.
				buttons [i].collider.enabled = enable_btn;	
			}
		}
	}
	
	public void DisableMainButtons ()
	{
		EnableMainButtons (false);
	}

	public void EnableMainButtonsCB ()
	{
		EnableMainButtons (true);
	}
	
	#region BackButton

	void QuitApplication(){
		if (!Settings.popupActive && !Settings.forParentsActive && !Settings.dialogActive) {
			Application.Quit ();
		}
	}

	void OnEnable(){
		// Subscribing and unsubscribing are paired, so a disabled instance can't quit the app.
		BackButtonListener.OnBackPressed += QuitApplication;
	}

	void OnDisable(){
		BackButtonListener.OnBackPressed -= QuitApplication;
	}

	#endregion
}
