/*
 * Drives the map screen's pop-ups: a spin-wheel window, a sliding card album and a dimming
 * backdrop, plus the store, currency and sound buttons. Awake wires the button listeners and
 * caches paired tween components that later calls switch on and off. The album opens either
 * through OpenCardsAlbumFromButton, which flies it out of the collection button and then chains
 * into OpenCardsAlbumBySliding, or by sliding in directly; SlideBackCardsAlbum reverses whichever
 * path cardsAlbumWasOpenedFromButton records. The spin window and the album both fade the backdrop
 * through ToggleBlackBackgroundVisiblity and hook the back-button events so the device back key
 * closes them.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using DG.Tweening;
using DG.Tweening.Core;

public class SpinUIController : MonoBehaviour
{
	/// <summary>
	/// Easing for the album's fly-out from the button and for its slide back.
	/// </summary>
	public Holoville.HOTween.EaseType albumTween1Type = Holoville.HOTween.EaseType.EaseInOutSine;
	/// <summary>
	/// Easing for the slide into the open slot and for the return to the button.
	/// </summary>
	public Holoville.HOTween.EaseType albumTween2Type = Holoville.HOTween.EaseType.EaseOutBack;
	
	public float albumTween1Duration = 0.5f;
	public float albumTween2Duration = 0.3f;
	
	public GameObject spinCircleCanvas;
	public GameObject cardsContainer;
	public GameObject flyingStrawberriesContainer;
	public ShopSpinCircle spinCntr;
	
	public Button storeBtn;
	public Button strawberriesCounterBtn;
	public Button gemsBtn;
	public Button dailySpinBtn;
	public Button soundToggleBtn;
	
	public ShopPageUI shopPage;
	public MinistorePageUI ministorePage;
	public SelectSceneUI selectSceneUICntr;
	public Transform collectionCardsBtn;
	public Transform helperAlbumOutOfScreen;
	
	public Image blackBg;
	public Image blackBg2;
	
	public Sprite soundOn;
	public Sprite soundOff;
	
	public GameObject albumCoverPage;
	public Transform berriesCounterHolder;
	
	/// <summary>
	/// Awake takes these from the spin canvas's TweenScale components by index, first as grow-in
	/// and second as shrink-out, so the component order on that object matters.
	/// </summary>
	private TweenScale scaleSpinOn;
	private TweenScale scaleSpinOff;

	/// <summary>
	/// Taken by index from the cover page like the scale pair: first opens, second closes.
	/// </summary>
	private TweenRotation albumOpen;
	private TweenRotation albumClose;
	
	/// <summary>
	/// Rest position of the spin window; it tweens between the daily spin button's spot and here.
	/// </summary>
	private Vector3 spinCircleCanvasStartPst;
	private Vector3 cardsContainerDestinationPst;
	/// <summary>
	/// Local position of the collection button, copied onto the album as its start point and,
	/// offset, used as its return target.
	/// </summary>
	private Vector3 cardsContainerStartPst;
	
	private TweenScale cardsAlbumTweenScaleIn;
	private TweenScale cardsAlbumTweenScaleOut;
	private ScrollRect albumScrollRect;

	/// <summary>
	/// Set by OpenCardsAlbumFromButton and cleared when the slide-back finishes; it blocks a second
	/// button open and picks which path the slide and the close take.
	/// </summary>
	private bool cardsAlbumWasOpenedFromButton;
	/// <summary>
	/// True while the backdrop fades in; a hide request during that time is ignored.
	/// </summary>
	private bool bgIsIncreasing;
	
	/// <summary>
	/// Lets the wheel's duration event end only once per opening; each show sets it back to true.
	/// </summary>
	private bool logDailySPinEndEvent = true;
	
	public void Awake()
	{
		//we init ui blackBg!!!

		blackBg.enabled = false;

		// Looks for a shared backdrop canvas and activates its first inactive child as the second
		// backdrop; if no child is inactive, someChild stays 0 and child 0 is used.
		GameObject canvas = GameObject.Find("CanvasBlackBg");
		if (canvas) {
			int someChild = 0;
			for (int i = 0; i < canvas.transform.childCount; i++) {
				if (!canvas.transform.GetChild(i).gameObject.activeSelf) {
					someChild = i;
					break;
				}
			}
			Transform blackBgCopy =  canvas.transform.GetChild(someChild);
			blackBg2 =  blackBgCopy.GetComponent<Image>();
			blackBg2.gameObject.SetActive(true);
		}

		//listeners
		InitListeners();
		
		//scales spin circle
		scaleSpinOn = spinCircleCanvas.GetComponents<TweenScale>()[0];
		scaleSpinOff = spinCircleCanvas.GetComponents<TweenScale>()[1];
		
		//album tweenrotation
		albumOpen = albumCoverPage.GetComponents<TweenRotation>()[0];
		albumClose = albumCoverPage.GetComponents<TweenRotation>()[1];
		
		//cards album
		cardsAlbumTweenScaleIn = cardsContainer.GetComponents<TweenScale>()[0];
		cardsAlbumTweenScaleOut = cardsContainer.GetComponents<TweenScale>()[1];
		
		// Read before any tween moves these objects, so they hold the positions set in the scene.
		spinCircleCanvasStartPst = spinCircleCanvas.transform.localPosition;
		
		cardsContainerDestinationPst = cardsContainer.transform.position;
		cardsContainerStartPst = collectionCardsBtn.localPosition;
		
		// The album's scroll view; its horizontal flag also serves as the album-fully-open state
		// that SlideBackCardsAlbum checks.
		albumScrollRect = cardsContainer.transform.Find("Images").GetComponent<ScrollRect>();
		
		SetCardsBtnNotificationMark();
		
		// The sound button shows one of two child icons to match the current music setting.
		soundToggleBtn.transform.Find("soundOn").gameObject.SetActive(Settings.musicEnabled);
		soundToggleBtn.transform.Find("soundOff").gameObject.SetActive(!Settings.musicEnabled);
	}
	
	private void OnDisable()
	{
		// Destroys the second backdrop object, and only when its parent holds
		// more than one child.
		if(blackBg2 && blackBg2.transform.parent.childCount > 1){
			Destroy(blackBg2.gameObject);
		}
	}

	public void SetCardsBtnNotificationMark() {
		// The new-card badge shows when the last temporary card is not 99 and the album is not yet
		// complete.
		collectionCardsBtn.FindChild("mark-new-card").gameObject.SetActive(CardSaving.GetInstance().GetLastTempCard() != 99 && !CardAlbum.allCardsCollected);
	}
	
	/// <summary>
	/// Flies the album from the collection button to the open spot, then after 0.2 s chains into
	/// OpenCardsAlbumBySliding. The helper is parked at anchored (-1024, -671), the same spot the
	/// slide tween ends at, so on this path the slide covers no distance and only runs its
	/// completion steps.
	/// </summary>
	public void OpenCardsAlbumFromButton()
	{
		// A second press while the album is open does nothing.
		if(cardsAlbumWasOpenedFromButton){
			return;
		}
		if(!albumCoverPage.activeSelf)
		albumCoverPage.SetActive(true);

		cardsAlbumWasOpenedFromButton = true;
		CardAlbum.cardAlbumIsOpen = true;

		//scaling
		cardsContainer.SetActive(true);
		cardsAlbumTweenScaleOut.enabled = false;
		cardsAlbumTweenScaleIn.enabled = true;
		// Reset restarts the scale-in from its beginning, so it plays on every opening.
		cardsAlbumTweenScaleIn.Reset();
		cardsContainer.transform.localPosition = cardsContainerStartPst;

		Sounds._Instance.PlayWoosh();

		//moving to the center
		TweenParms parms = new TweenParms();
		// The helper's localPosition, read on the next line, becomes the tween target.
		helperAlbumOutOfScreen.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-1024f, -671f);
		parms.Prop("localPosition", helperAlbumOutOfScreen.localPosition);
		parms.Ease(albumTween1Type);
		
		selectSceneUICntr.ToogleFunctionPushUI(true);

		parms.OnComplete(delegate() {
			OpenCardsAlbumBySliding(.2f);
		});
		HOTween.To(cardsContainer.transform, albumTween1Duration, parms);
	}
	
	/// <summary>
	/// Finishes opening the album. Without a prior button open it does the setup itself: cover
	/// page, push UI, backdrop fade-in and a unit scale with both scale tweens off. On either path
	/// it hooks the back button, shows the HoldingCard children and tweens the anchored position to
	/// (-1024, -671); when that ends the cover-open rotation plays, horizontal scrolling turns on
	/// and the holding card is shown.
	/// </summary>
	public void OpenCardsAlbumBySliding(float delay) {
		if(!cardsAlbumWasOpenedFromButton){
			if(!albumCoverPage.activeSelf) {
				albumCoverPage.SetActive(true);
			}
			//prepare to open
			cardsContainer.SetActive(true);
			
			selectSceneUICntr.ToogleFunctionPushUI(true);
			CardAlbum.cardAlbumIsOpen = true;
			
			ToggleBlackBackgroundVisiblity(true);
			
			Debug.Log("OPEN!!----");
			
			cardsAlbumTweenScaleOut.enabled = false;
			cardsAlbumTweenScaleIn.enabled = false;
			
			cardsContainer.transform.localScale = Vector3.one;

		}
		// SlideBackCardsAlbum removes this handler when the album closes.
		BackButtonListener.OnBackPressed += SlideBackCardsAlbum;

		foreach(Transform item in cardsContainer.transform){
			if(item.name.Contains("HoldingCard")){
				item.gameObject.SetActive(true);
			}
		}
		//moving card album
		TweenParms parms1 = new TweenParms();
		if (cardsAlbumWasOpenedFromButton) {
			FlurryStats.Instance.LogEvent("Card_Album", "Entires", "Map_Button", false);
			cardsContainer.GetComponent<RectTransform> ().anchoredPosition = helperAlbumOutOfScreen.GetComponent<RectTransform> ().anchoredPosition;
		} else {
			// A direct open starts 2488 units further left (-3512 against -1024), so the album
			// slides in from off screen.
			cardsContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-3512f, -671f);
		}
			parms1.Prop("anchoredPosition", new Vector2(-1024f, -671f));
			

		// The button path passes 0.2 s here.
		parms1.Delay (delay);
			parms1.Ease(albumTween2Type);

			parms1.OnComplete(delegate{
				Sounds._Instance.PlayAlbumSwitchPage();
					albumOpen.enabled = true;
					albumOpen.Reset();

				// Turning scrolling on marks the album as open; until then SlideBackCardsAlbum
				// returns at once.
				albumScrollRect.horizontal = true;
				
				cardsContainer.GetComponent<CardAlbum>().TryToggleHoldingCardVisibility(true);
			});
		HOTween.To(cardsContainer.GetComponent<RectTransform>(), albumTween2Duration, parms1);
	}
	
	
	/// <summary>
	/// Fades the dimming backdrops over 0.25 s either to black at alpha 0.7019608 or to
	/// transparent. decreaseBg is a local fixed at true, so the second branch handles every show
	/// request.
	/// </summary>
	public void ToggleBlackBackgroundVisiblity(bool visible){
		bool decreaseBg = true;
		TweenParms parms = new TweenParms();
		
		// A hide that arrives during a fade-in is dropped, so the backdrop finishes appearing and
		// stays up.
		if (!visible && bgIsIncreasing)
			return;
		
		if (!visible) {
			Color finishColor;
			finishColor = Color.black;
			finishColor.a = 0.0f;
			parms.NewProp("color", finishColor);
			
			// Each image is disabled only if no other tween is still running on it, so a fade-in
			// started in the meantime is not cut off.
			parms.OnComplete(delegate() {
				if(!HOTween.IsTweening(blackBg)){
					blackBg.enabled = false;
				}
				if (blackBg2 && !HOTween.IsTweening(blackBg2)) {
					blackBg2.enabled = false;
				}
			});
			
			
			// Both fades share one parms object, so each tween's completion runs the check for
			// both images.
			HOTween.To(blackBg2, 0.25f, parms);
			HOTween.To(blackBg, 0.25f, parms);
		} else if (visible == decreaseBg){
			bgIsIncreasing = true;
			blackBg.enabled = true;
			
			// The fade-in always starts from the current colour with its alpha forced to 0.
			Color normalCol = blackBg.color;
			normalCol.a = 0.0f;
			blackBg.color = normalCol;
			
			Color finishColor;
			finishColor = Color.black;
			finishColor.a = 0.7019608f;
			parms.NewProp("color", finishColor);
			
			// bgIsIncreasing clears only when the main backdrop's fade ends; until then hides are
			// ignored.
			parms.OnComplete(delegate() {
				blackBg.enabled = true;
				bgIsIncreasing = false;
			});
			HOTween.To(blackBg, 0.25f, parms);
			
			// The second backdrop fades in only if it is currently off, reusing the same parms and
			// so the same completion callback.
			if (blackBg2 && !blackBg2.enabled) {
				finishColor.a = 0.7019608f;
				parms.NewProp("color", finishColor);
				
				blackBg2.enabled = true;
				
				blackBg2.color = normalCol;
				
				HOTween.To(blackBg2, 0.25f, parms);
			}
			
			
		}
	}
	
	
	/// <summary>
	/// Closes the album, mostly from the back-button event. It returns while scrolling is off or
	/// while the album's popup panel is showing. Otherwise it unhooks itself, plays the cover-close
	/// rotation and, after the longer of that rotation and the holding card's remaining tween,
	/// moves the album. On the button path the album stays in place and MoveCardsAlbumBackToButton
	/// then shrinks it home; on the direct path it slides to anchored x -3512 and is deactivated.
	/// </summary>
	public void SlideBackCardsAlbum() {
		if (!albumScrollRect.horizontal)
			return;

		if(cardsContainer.GetComponent<CardAlbum>().albumPopUpUI.popupMainPanel.activeSelf){
			return;
		}
		
		BackButtonListener.OnBackPressed -= SlideBackCardsAlbum;

		albumClose.enabled = true;
		albumClose.Reset();
		
		// Scrolling goes off first, so any repeated back press returns at the top.
		albumScrollRect.horizontal = false;
		
		float remainingCardTweenTime = cardsContainer.GetComponent<CardAlbum>().TryToggleHoldingCardVisibility(false);

		TweenParms parms = new TweenParms();


		//returning card back to the middle
		if(cardsAlbumWasOpenedFromButton){
			parms.Prop("localPosition", cardsContainer.transform.localPosition);
			} else {
				helperAlbumOutOfScreen.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-3512f, -671f);;
			parms.Prop("localPosition", helperAlbumOutOfScreen.localPosition);
		}

		parms.Ease(albumTween1Type);
		parms.Delay(albumClose.duration);
		if (remainingCardTweenTime > albumClose.duration)
			parms.Delay (remainingCardTweenTime);
		
		parms.OnComplete(delegate(){
			if(cardsAlbumWasOpenedFromButton){
				Sounds._Instance.PlayWoosh();
			//moving back to the right
			MoveCardsAlbumBackToButton();
			}else{
				
				DisablePushUIElementsAndBackground();
				
				cardsContainer.SetActive(false);
				CardAlbum.cardAlbumIsOpen = false;
			}
			// Cleared just after MoveCardsAlbumBackToButton starts its tween, so by the time that
			// tween completes the flag is false and the album is deactivated.
			cardsAlbumWasOpenedFromButton = false;
		});
		
		HOTween.To(cardsContainer.transform, albumTween1Duration, parms);

	}
	
	
	//only when album was opened from button
	public void MoveCardsAlbumBackToButton(){
		// Hides the holding cards, plays the scale-out and after 0.2 s flies the album to 200
		// right and 100 up of the button's position; the push UI and backdrop are released after
		// albumTween2Duration × 0.5 + 0.2, which is 0.35 s with the defaults.
		foreach(Transform item in cardsContainer.transform){
			if(item.name.Contains("HoldingCard")){
				item.gameObject.SetActive(false);
			}
		}
		
		cardsAlbumTweenScaleOut.enabled = true;
		cardsAlbumTweenScaleIn.enabled = false;
		
		cardsAlbumTweenScaleOut.Reset();
		// Invoke finds the method by its name string, so the name must match the method exactly.
		Invoke("DisablePushUIElementsAndBackground", albumTween2Duration * 0.5f + 0.2f);
		
		TweenParms parms2 = new TweenParms();
		parms2.Prop("localPosition", cardsContainerStartPst + new Vector3(200f, 100f, 0f));
		parms2.Delay(0.2f);
		parms2.Ease(albumTween2Type);
		parms2.OnComplete(delegate(){
			if(!cardsAlbumWasOpenedFromButton){
				cardsContainer.SetActive(false);
			}
			CardAlbum.cardAlbumIsOpen = false;
		});
		
		HOTween.To(cardsContainer.transform, albumTween2Duration, parms2);
	}

	//doane when slide back
	private void DisablePushUIElementsAndBackground() {
		// Reached through Invoke on the button path and straight from the direct close path.
		selectSceneUICntr.ToogleFunctionPushUI(false);
		ToggleBlackBackgroundVisiblity(false);

	}
	
	//change the position of berries and gems counter
	private bool iAmOnLeft;
	/// <summary>
	/// Moves the gems button between the berries counter holder, anchored top-left at x 300, and
	/// the holder's parent, anchored top-right at x -836, keeping its y. iAmOnLeft turns a request
	/// for the current side into a no-op; it starts false, so a first request to move right does
	/// nothing.
	/// </summary>
	private void TryMoveGemsBtn(bool toLeft) {
		if (iAmOnLeft && toLeft || !iAmOnLeft && !toLeft)
			return;


		if (toLeft) {
			iAmOnLeft = true;
			RectTransform rTransform = gemsBtn.GetComponent<RectTransform>();
			rTransform.anchorMin = Vector2.up;
			rTransform.anchorMax = Vector2.up;
			rTransform.anchoredPosition = new Vector2(300f, rTransform.anchoredPosition.y);
			gemsBtn.transform.SetParent(berriesCounterHolder);
		} else {
			iAmOnLeft = false;
			gemsBtn.transform.SetParent(berriesCounterHolder.parent);
			// First sibling puts it back at the start of the parent's child order.
			gemsBtn.transform.SetAsFirstSibling();
			RectTransform rTransform = gemsBtn.GetComponent<RectTransform>();
			rTransform.anchorMin = new Vector2(1f, 1f);
			rTransform.anchorMax = new Vector2(1f, 1f);
			rTransform.anchoredPosition = new Vector2(-836f, rTransform.anchoredPosition.y);
		}
	}

	/// <summary>
	/// Shows or hides the spin-wheel pop-up. Showing ends the map and dress-up duration events and
	/// starts the wheel's, moves the counters into the holder in tutorial state 0, hooks the back
	/// button, tweens the window in 0.4 s from the daily spin button to its rest spot and logs
	/// which spin option is visible. Hiding undoes these, tweens the window back after 0.2 s and
	/// deactivates it once the scale-out ends. Both paths finish with the backdrop toggle.
	/// </summary>
	public void ToggleSpinWindowVisibility(bool visible)
	{
		TweenParms pr = new TweenParms();
		
		if(visible)
		{
			if(Registry.mapDurationActive && !Registry.ignoreMapDurationEnd)
			{
				Registry.ignoreMapDurationEnd = true;
				FlurryStats.Instance.EndTimedEvent("Map_Duration");
			}
			if(Registry.dressupDurationActive)
			{
				FlurryStats.Instance.EndTimedEvent("Dress_Up_Duration");
				Registry.ignoreDressupDurationStart = false;
			}
			logDailySPinEndEvent = true;
			FlurryStats.Instance.LogEvent("Spinning_Wheel_Duration", true);
			
			if (Registry.tutorialState == 0) {
				strawberriesCounterBtn.transform.SetParent(berriesCounterHolder);
				TryMoveGemsBtn(true);
			}
			
			BackButtonListener.OnBackPressed2 += ToggleSpinWindowVisibility;
			
			Sounds._Instance.PlayWheelPopupAudio();
			
			spinCircleCanvas.SetActive(true);
			// Starting from the daily spin button's spot makes the window seem to grow out of it.
			spinCircleCanvas.transform.localPosition = dailySpinBtn.transform.localPosition;
			
			pr.Prop("localPosition", spinCircleCanvasStartPst);
			HOTween.To(spinCircleCanvas.transform, 0.4f, pr);
			
			scaleSpinOn.enabled = true;
			scaleSpinOff.enabled = false;
			
			scaleSpinOn.Reset();
			
			selectSceneUICntr.ToogleFunctionPushUI(true);
			
			// In tutorial state 4 the step start is logged, the fairy's coroutines stop and the
			// tutorial finger pointing at the daily spin button is hidden.
			if (Registry.tutorialState == 4) {
				FlurryStats.Instance.LogEvent("Tutorial", "Step_Start", Registry.TutorialFlurryStates.Spinning_wheel_spin.ToString(), false);
				Fairy.instance.StopAllCoroutines();
				Registry.scene.GetComponent<ShopScene>().HideTutorialFingerToDailySpinAndDisableBtn();
			}
			
			// The active child picks the logged availability: the ad image first, then the gems
			// counter, otherwise free.
			if (spinCircleCanvas.transform.FindChild("spin-btn/ad-img").gameObject.activeSelf) {
				FlurryStats.Instance.LogEvent("Spininng_Wheel", "Availability", "RV_Locked", false);
				FlurryStats.Instance.LogEvent("Videos_Impressions", "Video_Impressions", "Spinning_wheel_spin_again", false);
			} else if (spinCircleCanvas.transform.FindChild("spin-btn-gems-counter").gameObject.activeSelf) {
				FlurryStats.Instance.LogEvent("Spininng_Wheel", "Availability", "Buy_For_Gems", false);
			} else {
				FlurryStats.Instance.LogEvent("Spininng_Wheel", "Availability", "Impression_Free", false);
			}
		}
		else
		{
			if(logDailySPinEndEvent)
			{
				FlurryStats.Instance.EndTimedEvent("Spinning_Wheel_Duration");
			}
			// Cleared so that DisableSpinCircle, invoked later, does not end the event a second
			// time.
			logDailySPinEndEvent = false;
			if(Registry.mapDurationActive && !Registry.ignoreMapDurationStart)
			{
				Registry.ignoreMapDurationStart = true;
				FlurryStats.Instance.LogEvent("Map_Duration", true);
			}
			if(Registry.dressupDurationActive && !Registry.ignoreDressupDurationStart)
			{
				FlurryStats.Instance.LogEvent("Dress_Up_Duration", true);
				Registry.ignoreDressupDurationStart = true;
			}
			
			if (Registry.tutorialState == 0) {
				strawberriesCounterBtn.transform.SetParent(berriesCounterHolder.parent);
				strawberriesCounterBtn.transform.SetAsFirstSibling();
				// Only the parent and sibling order change otherwise, so the berries counter's
				// anchored position is set back to (-278, -97) here.
				strawberriesCounterBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-278f, -97f);
				TryMoveGemsBtn(false);
			}
			
			BackButtonListener.OnBackPressed2 -= ToggleSpinWindowVisibility;
			
			//disabling
			
			pr.Prop("localPosition", dailySpinBtn.transform.localPosition);
			pr.Delay(0.2f);
			
			HOTween.To(spinCircleCanvas.transform, 0.4f, pr);
			
			
			scaleSpinOn.enabled = false;
			scaleSpinOff.enabled = true;
			
			scaleSpinOff.Reset();
			
			// Deactivates the window once the scale-out duration has passed; Invoke finds
			// DisableSpinCircle by name.
			Invoke("DisableSpinCircle", scaleSpinOff.duration);
			
			flyingStrawberriesContainer.SetActive(false);
			
			selectSceneUICntr.ToogleFunctionPushUI(false);


			if (Registry.tutorialState == 4) {
				Registry.scene.GetComponent<ShopScene>().EnableDressup ();
				Fairy.instance.StartCoroutine(Fairy.instance.SayPhraseAfterDelay(Fairy.instance.letsChange, 3f));
			}
		}
		
		ToggleBlackBackgroundVisiblity(visible);
	}

	/// <summary>
	/// Closes the window at once without tweens, but still releases the push UI and fades the
	/// backdrop out.
	/// </summary>
	public void DisableSpinCircleRightNow() {
		DisableSpinCircle();
		flyingStrawberriesContainer.SetActive(false);
		selectSceneUICntr.ToogleFunctionPushUI(false);
		
		ToggleBlackBackgroundVisiblity(false);
	}

	/// <summary>
	/// Ends the wheel's duration event if the hide path has not already done so, resumes the map
	/// and dress-up events, deactivates the window and moves the gems button back to the right.
	/// </summary>
	private void DisableSpinCircle()
	{
		if(logDailySPinEndEvent && !Registry.ignoreMapDurationStart)
		{
			Registry.ignoreMapDurationStart = true;
			FlurryStats.Instance.EndTimedEvent("Spinning_Wheel_Duration");
		}
		logDailySPinEndEvent = false;
		
		if(Registry.mapDurationActive && !Registry.ignoreMapDurationStart)
		{
			Registry.ignoreMapDurationStart = true;
			FlurryStats.Instance.LogEvent("Map_Duration", true);
		}
		if(Registry.dressupDurationActive && !Registry.ignoreDressupDurationStart)
		{
			FlurryStats.Instance.LogEvent("Dress_Up_Duration", true);
			Registry.ignoreDressupDurationStart = true;
		}
		
		spinCircleCanvas.SetActive(false);
		
		TryMoveGemsBtn(false);
	}
	
	public void SpinLotteryCircle()
	{
		spinCntr.DoAutoSpin();
	}

	/// <summary>
	/// Clears each button's listeners before adding one, so calling this again does not stack
	/// handlers. The button positions are captured first, so the ministore pop-up opens from where
	/// each button stood at wake, even after TryMoveGemsBtn has moved the gems button.
	/// </summary>
	private void InitListeners(){
		Vector3 storeBtnPst = storeBtn.transform.localPosition;
		Vector3 strawberriesCounterBtnPst = strawberriesCounterBtn.transform.localPosition;
		Vector3 gemsBtnPst = gemsBtn.transform.localPosition;
		//shopping button
		storeBtn.onClick.RemoveAllListeners();
		storeBtn.onClick.AddListener(()=>{
			// Map click events are logged only in the scene named select.
			if(Application.loadedLevelName == "select"){
				FlurryStats.Instance.LogEvent("Map_Clicks", "General_Clicks", "Store", false);
			}
			ministorePage.ShowPopUp(storeBtnPst);
			
		});
		
		//strawberries counter
		strawberriesCounterBtn.onClick.RemoveAllListeners();
		strawberriesCounterBtn.onClick.AddListener(()=>{
			if(Application.loadedLevelName == "select"){
				FlurryStats.Instance.LogEvent("Map_Clicks", "General_Clicks", "Strawberries_Bar", false);
			}
			ministorePage.ShowPopUp(strawberriesCounterBtnPst);
		});
		
		//gems
		gemsBtn.onClick.RemoveAllListeners();
		gemsBtn.onClick.AddListener(()=>{
			ministorePage.ShowPopUp(gemsBtnPst);
		});
		
		// The sprite is set only here; the click handler swaps the child icons instead.
		soundToggleBtn.GetComponent<Image>().sprite = Settings.musicEnabled ? soundOn : soundOff;
		soundToggleBtn.onClick.RemoveAllListeners();
		soundToggleBtn.onClick.AddListener(()=> {
			Settings.musicEnabled = !Settings.musicEnabled;
			soundToggleBtn.transform.Find("soundOn").gameObject.SetActive(Settings.musicEnabled);
			soundToggleBtn.transform.Find("soundOff").gameObject.SetActive(!Settings.musicEnabled);
		});
	}
}
