/*
 * Runs the reward pop-up: a treasure chest that is spun in, opened by a tap, shows one prize
 * (strawberries, gems, a dressup item or a collection card), credits it and closes.
 * EnablePopUpWind picks or receives the prize through SetWhatIWin/SetBoxOutcome, resets the
 * outcome objects and starts the chest animation. Taps reach OnClickTapToOpen from Update or from
 * the UI, and it moves the shared popupState from 0 (closed) to 1 (opened) to 2 (shown) to 3
 * (collected). When m_rvChestPopupDoAfter is set, the chest is a rewarded-video chest: the first
 * tap plays an ad, HandleRwardedAdDidClose credits the prize, and the callback runs once when the
 * pop-up ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class PopUpsController : MonoBehaviour 
{
	public DressUpCategoriesRemake dressUpCntr;
	public CardOpening 				cardOpening;
	public Text 					tapToOpenText;
	public Image 					dressUpImage;
	public GameObject 				cardsContainer;
	public MenuElementController 	strawberiesCounter;
	public MenuElementController 	gemsCounter;
	/// <summary>
	/// Indexes 0–2 hold the relative weights for strawberries, dressup and collection card. Indexes
	/// 3 and 4 hold the strawberry min and max, which are multiplied by 10 when the amount is
	/// rolled.
	/// </summary>
	private readonly float[] 		plistTreasureBoxData = new float[5];
	public SpinUIController 		spinCntr;
	public GameObject 				panelPopUp;
	public GameObject 				panelDressUpPopUp;
	public GameObject 				mainMenuCanvas;
	public GameObject 				tresureChestBox;
	public GameObject 				envelopeCardHolderToDisable;
	public GameObject 				treasureGroup;
	public GameObject 				envelopeGroup;

	/// <summary>
	/// The outcome object currently being animated. SetBoxOutcome or UpdateType sets it, and every
	/// tween in OnClickTapToOpen moves it.
	/// </summary>
	private GameObject 		myOutcome;
	public PopUpType 		myPopupPanelType;

	public GameObject 	strawberriesOutcome;
	public GameObject 	envelopeOutcome;
	public GameObject 	dressupOutcome;
	public GameObject 	collectionCardTreasureOutcome;
	public GameObject 	gemsOutcome;
	public Text 		strawberriesAmountLbl;
	public Text 		gemsAmountLbl;

	public Vector3 		envelopeOutcomeStartPst;
	public Vector3 		treasureEnvelopeStartPst;
	public Vector3 		treasureDressUpStartPst;
	private Vector3 	treasureStrawberyStrtPst;
	private Vector3 	treasureGemsStrtPst;
	/// <summary>
	/// While true, Update ignores screen taps. It is raised during each tween and cleared by the
	/// tween completions, so one press cannot advance several states.
	/// </summary>
	private bool ignorePopUpInput = true;

	private Image 		dressUpPopUpBlackBg;

	public float 		dressupOutcomeSpriteScaling = 0.1f;

	/// <summary>
	/// popupUp and popupDown are vertical offsets in local units. They are added to the outcome
	/// position when it rises out of the chest and when it drops back.
	/// </summary>
	public float 		popupUp = 5.1f;
	public float 		popupDown = -6.2f;
	public float 		scaleUp = 2f;

	public bool popupWasFromMinimap;

	/// <summary>
	/// A non-null value marks the current pop-up as a rewarded-video chest. It also stops
	/// SetBoxOutcome from crediting the prize up front, because HandleRwardedAdDidClose credits it
	/// only after a rewarded view.
	/// </summary>
	private Action m_rvChestPopupDoAfter;

	/// <summary>
	/// These hold the dressup prize rolled for the chest. ClosePopupWind saves that item only when
	/// both are non-negative.
	/// </summary>
	private int winCatId = -1;
	private int winElId = -1;

	private void Start()
	{
		// Setup for the camera and banner view
		Canvas tmpCanvas = GetComponent<Canvas>();

		// The camera is assigned only when the canvas object carries no Camera component. If the
		// banner preference is 1 (also the default when unset), the UI camera viewport starts at
		// LevelSelection.camValue.
		if(tmpCanvas.GetComponent<Camera>() == null)
		{
			Camera tmpCam = GameObject.Find("UICamera").GetComponent<Camera>();
			tmpCam.rect = new Rect(0,PlayerPrefs.GetInt("banner-on", 1) == 1 ? LevelSelection.camValue : 0, 1, 1);
			tmpCanvas.worldCamera = tmpCam;
		}

		// The weights are read as floats and default to 0, so a missing key removes that reward
		// from the roll in SetWhatIWin.
		plistTreasureBoxData[0] = float.Parse(Settings.getGameData("surpriseChestProbability_Strawberies","0"));
		plistTreasureBoxData[1] = float.Parse(Settings.getGameData("surpriseChestProbability_DressUp","0"));
		plistTreasureBoxData[2] = float.Parse(Settings.getGameData("surpriseChestProbability_CollectionCard","0"));

		// With the defaults 1 and 10, Unity's integer Random.Range excludes the upper bound. That
		// gives 1–9, so the amount is 10–90 strawberries.
		plistTreasureBoxData[3] = int.Parse(Settings.getGameData("surpriseChestProbability_StrawberiesMinAmount_Multiply_10","1"));
		plistTreasureBoxData[4] = int.Parse(Settings.getGameData("surpriseChestProbability_StrawberiesMaxAmount_Multiply_10","10"));

		// These are the resting positions of every outcome object. EnablePopUpWind restores them
		// each time, because OnClickTapToOpen moves the outcomes relative to their current
		// position.
		envelopeOutcomeStartPst = envelopeOutcome.transform.localPosition;
		treasureStrawberyStrtPst = strawberriesOutcome.transform.localPosition;
		treasureGemsStrtPst = gemsOutcome.transform.localPosition;
		treasureDressUpStartPst = dressupOutcome.transform.localPosition;
		treasureEnvelopeStartPst = collectionCardTreasureOutcome.transform.localPosition;

		dressUpPopUpBlackBg = panelDressUpPopUp.transform.Find("black-bg").GetComponent<Image>();
	}

	private void Update()
	{
		if(!ignorePopUpInput)
		{
			// Any mouse press or touch counts as a tap, wherever it lands on screen.
			if((Input.GetMouseButtonDown(0) || Input.touchCount > 0))
			{

				OnClickTapToOpen();
			}
		}
	}

	private void UpdateType(PopUpType newType)
	{
		// Switches on the field myPopupPanelType, not on the parameter, so callers set the field
		// first. For chests, SetBoxOutcome has already replaced TreasureChest with the concrete
		// prize type.
		switch(myPopupPanelType)
		{
		case PopUpType.Envelope:
				envelopeGroup.SetActive(true);
				treasureGroup.SetActive(false);
				myOutcome = envelopeOutcome;
				myOutcome.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
		break;

		default:
				treasureGroup.SetActive(true);
			envelopeGroup.SetActive(false);
			// The treasure outcome starts at zero scale and grows to full size in the popupState 0
			// tween.
			myOutcome.transform.localScale = Vector3.zero;
		break;
		}
	}

	/// <summary>
	/// Находит случайным образом победителя среди способов получения награды.
	/// </summary>
	private void SetWhatIWin()
	{
		// This is a weighted roll over a cumulative sum. For example, with weights 0.5, 0.3 and
		// 0.2 and a roll of 0.65, the sums are 0.5 (below the roll) and then 0.8 (at or above it),
		// so index 1, dressup, wins.
		float fMaximalValue = plistTreasureBoxData[0] + plistTreasureBoxData[1] + plistTreasureBoxData[2];

		float fMyWinProbability = UnityEngine.Random.Range(0, fMaximalValue);

		float fIterator = 0;

		for(int i = 0; i < 3; i ++)
		{
			fIterator+= plistTreasureBoxData[i];
			if(fIterator >= fMyWinProbability)
			{
				SetBoxOutcome(i);
				return;
			}
		}
	}

	/// <summary>
	/// Генерирует выигрыш
	/// </summary>
	/// <param name="winId">Выигрыш (Клубника, Платье, Коллекционная карта, Драгоценность)</param>
	private void SetBoxOutcome(int winId, int customAmount = 0)
	{
		// winId 0–3 means strawberries, dressup, card and gems. customAmount overrides the rolled
		// strawberry count and is the gem count itself.
		switch (winId)
		{
			// Strawberries
			case 0:
				// The prize is credited here only for normal chests. For rewarded-video chests the
				// label text is parsed and credited later in HandleRwardedAdDidClose.
				int strawberriesAmount = customAmount == 0 ? UnityEngine.Random.Range((int)plistTreasureBoxData[3], (int)plistTreasureBoxData[4]) * 10 : customAmount;
				if (m_rvChestPopupDoAfter == null)
				{
					Registry.totalStrawberies += strawberriesAmount;
				}
				strawberriesAmountLbl.text = strawberriesAmount.ToString();
				myPopupPanelType = PopUpType.TreasureChestStrawberries;
				myOutcome = strawberriesOutcome;
				strawberriesOutcome.SetActive(true);
				gemsOutcome.SetActive(false);
				dressupOutcome.SetActive(false);
				collectionCardTreasureOutcome.SetActive(false);
				break;
			// Dressup
			case 1:
				// The generator reports negative ids when it produces no dressup. In that case the
				// code falls through to a strawberry prize, which is credited at once.
				ShopSpinCircle.GenerateRandomDressupFromProbabilities(out winCatId, out winElId);
				if(winCatId >= 0 && winElId >= 0)
				{
					myPopupPanelType = PopUpType.TreasureChestDressup;
					myOutcome = dressupOutcome;
					strawberriesOutcome.SetActive(false);
					gemsOutcome.SetActive(false);
					dressupOutcome.SetActive(true);
					collectionCardTreasureOutcome.SetActive(false);

					// Set the dressupOutcome sprite
					Sprite tmpSprite = null;
					Color tmpColor = Color.black;
					bool shouldUseWhiteMask = true;
					tmpSprite = DressUpCategoriesRemake.MakeDressupSprite(winCatId, winElId, out tmpColor, out shouldUseWhiteMask);
					if(tmpSprite)
					{
						myOutcome.GetComponent<Image>().sprite = tmpSprite;
						// Black returned from MakeDressupSprite is treated as "no tint", so the
						// image is shown in white instead.
						if(tmpColor == Color.black)
							tmpColor = Color.white;
						myOutcome.GetComponent<Image>().color = tmpColor;
						myOutcome.GetComponent<Image>().SetNativeSize();
						// The parent is scaled, not the image, because SetNativeSize has just
						// given the image the sprite's pixel size.
						myOutcome.transform.parent.localScale = Vector3.one * dressupOutcomeSpriteScaling;
					}
				}
				else
				{
					// Give other previous types of rewards
					strawberriesAmount = UnityEngine.Random.Range((int)plistTreasureBoxData[3], (int)plistTreasureBoxData[4]) * 10;
					Registry.totalStrawberies += strawberriesAmount;
					strawberriesAmountLbl.text = strawberriesAmount.ToString();
					myPopupPanelType = PopUpType.TreasureChestStrawberries;
					myOutcome = strawberriesOutcome;
					strawberriesOutcome.SetActive(true);
					gemsOutcome.SetActive(false);
					dressupOutcome.SetActive(false);
					collectionCardTreasureOutcome.SetActive(false);
				}
				break;
			// Collectible card
			case 2:
				// A result of -1 means no card is available, and the reward becomes strawberries
				// instead.
				int cardId = CardSaving.GetInstance().RandomCardId();
				if(cardId != -1)
				{
					myPopupPanelType = PopUpType.TreasureChestCollectionCard;
					myOutcome = collectionCardTreasureOutcome;
					strawberriesOutcome.SetActive(false);
					gemsOutcome.SetActive(false);
					dressupOutcome.SetActive(false);
					collectionCardTreasureOutcome.SetActive(true);
					CardAlbum.tryShowRatePopUpOnExit = true;
				}
				else
				{
					// Give other previous types of rewards
					strawberriesAmount = UnityEngine.Random.Range((int)plistTreasureBoxData[3], (int)plistTreasureBoxData[4]) * 10;
					Registry.totalStrawberies += strawberriesAmount;
					strawberriesAmountLbl.text = strawberriesAmount.ToString();
					myPopupPanelType = PopUpType.TreasureChestStrawberries;
					myOutcome = strawberriesOutcome;
					strawberriesOutcome.SetActive(true);
					gemsOutcome.SetActive(false);
					dressupOutcome.SetActive(false);
					collectionCardTreasureOutcome.SetActive(false);
				}
				break;
			// Gems
			case 3:

				// Gems come only from customAmount. If it is 0, this branch shows and credits zero
				// gems.
				int gemsValue = customAmount;
				GameObject gemsOutcome_ = this.gemsOutcome;
				// Включаем/выключаем драгоценности по одной, в соответствии со значением gemsValue.
				gemsOutcome_.transform.FindChild("Berry1").gameObject.SetActive(false);
				gemsOutcome_.transform.FindChild("Berry2").gameObject.SetActive(false);
				gemsOutcome_.transform.FindChild("Berry3").gameObject.SetActive(false);
				gemsOutcome_.transform.FindChild("Berry4").gameObject.SetActive(false);
				gemsOutcome_.transform.FindChild("Berry5").gameObject.SetActive(false);
				// Berry1–Berry5 are switched on one per gem up to five. For example, a value of 10
				// shows all five while the label reads 10.
				if(gemsValue >= 1)
					gemsOutcome_.transform.FindChild("Berry1").gameObject.SetActive(true);
				if(gemsValue >= 2)
					gemsOutcome_.transform.FindChild("Berry2").gameObject.SetActive(true);
				if(gemsValue >= 3)
					gemsOutcome_.transform.FindChild("Berry3").gameObject.SetActive(true);
				if(gemsValue >= 4)
					gemsOutcome_.transform.FindChild("Berry4").gameObject.SetActive(true);
				if(gemsValue >= 5)
					gemsOutcome_.transform.FindChild("Berry5").gameObject.SetActive(true);
				if (m_rvChestPopupDoAfter == null)
				{
					Registry.totalGems += gemsValue;
				}
				gemsAmountLbl.text = gemsValue.ToString();
				myPopupPanelType = PopUpType.TreasureChestGems;
				myOutcome = gemsOutcome;
				gemsOutcome.SetActive(true);
				strawberriesOutcome.SetActive(false);
				dressupOutcome.SetActive(false);
				collectionCardTreasureOutcome.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Показывает попап сундука с наградой, открываемого за просмотр рекламы.
	/// </summary>
	/// <param name="doAfter">Called when the popup is done. You can use it to save rewards for example.</param>
	public void EnableRVChestPopup(Action doAfter)
	{
        // The weight table is static and built once, then shared by every instance. Later calls
        // reuse the values read the first time.
        if (rvChestProbabilities == null)
        {
            rvChestProbabilities = new Dictionary<string, float>();
            rvChestProbabilities.Add("Gems10", float.Parse(Settings.getGameData("rvSurpriseChests_Probability_Gems10", "0.05")));
            rvChestProbabilities.Add("Gems5", float.Parse(Settings.getGameData("rvSurpriseChests_Probability_Gems5", "0.15")));
            rvChestProbabilities.Add("Berries50", float.Parse(Settings.getGameData("rvSurpriseChests_Probability_Berries50", "0.25")));
            rvChestProbabilities.Add("Berries150", float.Parse(Settings.getGameData("rvSurpriseChests_Probability_Berries150", "0.25")));
            rvChestProbabilities.Add("Berries25", float.Parse(Settings.getGameData("rvSurpriseChests_Probability_Berries25", "0.3")));
        }
        float totalPercent = 0;
        foreach (KeyValuePair<string, float> percentPair in rvChestProbabilities)
        {
            totalPercent += percentPair.Value;
        }
        // This uses the same cumulative-weight roll as SetWhatIWin, walking the dictionary entries
        // in enumeration order. If every weight is 0, the first enumerated entry wins.
        float fMyWinProbability = UnityEngine.Random.Range(0, totalPercent);
        float fIterator = 0;
        int rvChestMode = 0;
        int rvChestAmount = 0;
        foreach (KeyValuePair<string, float> percentPair in rvChestProbabilities)
        {
            fIterator += percentPair.Value;
            if (fIterator >= fMyWinProbability)
            {
                // The prize is parsed from the key name. For example, "Gems10" gives mode 3 with
                // 10 gems, and "Berries150" gives mode 0 with 150 strawberries.
                if (percentPair.Key.Contains("Gems"))
                {
                    rvChestMode = 3;
                    rvChestAmount = int.Parse(percentPair.Key.Replace("Gems", string.Empty));
                }
                else
                {
                    rvChestMode = 0;
                    rvChestAmount = int.Parse(percentPair.Key.Replace("Berries", string.Empty));
                }
                // The callback is stored before EnablePopUpWind so that SetBoxOutcome and the UI
                // setup see the pop-up as a rewarded-video chest.
                m_rvChestPopupDoAfter = doAfter;
                EnablePopUpWind(PopUpsController.PopUpType.TreasureChest, rvChestMode, rvChestAmount, true);
                break;
            }
        }
	}

    private static Dictionary<string, float> rvChestProbabilities = null;

	private bool rvChestAdvIsPlaying = false;
	private bool m_adClosed = false;
	/// <summary>
	/// This is scheduled 7 seconds after a rewarded-video chest opens. If no ad is playing by then,
	/// the chest is dismissed as though the ad closed without a reward. A tap that starts the ad
	/// cancels it.
	/// </summary>
	private void AutoCloseRvChestPopup()
	{
        if (!PSDKSetup.Instance.RewardedAds.IsAdPlaying())
        {
            HandleRwardedAdDidClose(string.Empty, false);
        }
	}

	/// <summary>
	/// customWinId selects a fixed prize for SetBoxOutcome, and -1 means roll one. minimapSender
	/// only ever sets popupWasFromMinimap to true here, which keeps ClosePopupWind from closing the
	/// spin window.
	/// </summary>
	public void EnablePopUpWind(PopUpType popUpType, int customWinId = -1, int customBerriesAmount = 0, bool minimapSender = false)
	{
		if(minimapSender)
			popupWasFromMinimap = true;

		Sounds._Instance.PlayEnvelopeZoomInAudio();
		myPopupPanelType = popUpType;

		// Decide what to give
		if(popUpType == PopUpType.TreasureChest)
		{
			if(customWinId < 0)
				SetWhatIWin();
			else
				SetBoxOutcome(customWinId, customBerriesAmount);
		}

		// The prize must be decided before this call, because UpdateType reads the
		// myPopupPanelType and myOutcome that SetBoxOutcome sets.
		UpdateType(popUpType);
		envelopeOutcome.transform.localPosition = envelopeOutcomeStartPst;
		strawberriesOutcome.transform.localPosition = treasureStrawberyStrtPst;
		gemsOutcome.transform.localPosition = treasureGemsStrtPst;
		dressupOutcome.transform.localPosition = treasureDressUpStartPst;
		collectionCardTreasureOutcome.transform.localPosition = treasureEnvelopeStartPst;
		nowClose = false;

        if (m_rvChestPopupDoAfter == null)
        {
            // Disable rv-chest stuff:
            tapToOpenText.gameObject.SetActive(true);
            panelPopUp.transform.FindChild("tap-to-open-free").gameObject.SetActive(false);
		    panelPopUp.transform.FindChild("x-btn").gameObject.SetActive(false);
		    tresureChestBox.transform.FindChild("rv-for-free-icon").gameObject.SetActive(false);

		    tapToOpenText.text = "tap to open";
        }
        else
        {
            // m_adClosed stays false until a rewarded view is reported, and state 0 taps only
            // start the ad while it is false.
            m_adClosed = false;
            tapToOpenText.gameObject.SetActive(false);
            panelPopUp.transform.FindChild("tap-to-open-free").gameObject.SetActive(true);
            panelPopUp.transform.FindChild("x-btn").gameObject.SetActive(true);
            // Listeners are cleared first so that reopening the pop-up does not stack extra close
            // handlers on the x button.
            panelPopUp.transform.FindChild("x-btn").GetComponent<Button>().onClick.RemoveAllListeners();
            panelPopUp.transform.FindChild("x-btn").GetComponent<Button>().onClick.AddListener(() => { HandleRwardedAdDidClose(string.Empty, false); });
            tresureChestBox.transform.FindChild("rv-for-free-icon").gameObject.SetActive(true);
            // The handler unsubscribes itself in HandleRwardedAdDidClose, so each rewarded-video
            // chest adds exactly one subscription.
            PSDKRewardedAds.AdDidClose += HandleRwardedAdDidClose;
            Invoke("AutoCloseRvChestPopup", 7.0f);
        }

		// Setting time and speed to 0 holds the "Open" clip on its first frame, showing a closed
		// chest. OnClickTapToOpen restores speed 1 to play it.
		tresureChestBox.animation["Open"].time = 0;
		tresureChestBox.animation["Open"].speed = 0;
		tresureChestBox.animation.Play();
		tresureChestBox.SetActive(true);

		// Components are addressed by inspector order. TweenScale 0 is the entry scale and 1 is
		// the exit scale that RemoveChest starts, and both TweenRotation tweens restart from their
		// beginning.
		tresureChestBox.GetComponents<TweenScale>()[0].enabled = true;
		tresureChestBox.GetComponents<TweenScale>()[1].enabled = false;
		tresureChestBox.GetComponents<TweenRotation>()[0].Reset();
		tresureChestBox.GetComponents<TweenRotation>()[0].enabled = true;
		tresureChestBox.GetComponents<TweenRotation>()[1].Reset();
		tresureChestBox.GetComponents<TweenRotation>()[1].enabled = true;

		popupState = 0;
		ignorePopUpInput = false;
		envelopeCardHolderToDisable.SetActive(true);
		panelPopUp.SetActive(true);
		// Hides the level-selection canvas behind the pop-up. ClosePopupWind and the ad-dismiss
		// path show it again.
		ToggleBackgroundVisibility(false);
	}


	private int _catId;
	private int _itemId;

	/// <summary>
	/// Sets the category data and previews the dressup to be used in new popup and shows teh popup.
	/// </summary>
	/// <param name="categoryId">Category identifier.</param>
	/// <param name="itemID">Item I.</param>
	public void SetAndShowNewDressUpPopup(int categoryId, int itemID)
	{
		myPopupPanelType = PopUpType.TreasureChestDressup;

		// Make sure we get a different prize if there is one.
		ShopSpinCircle.GenerateRandomDressupFromProbabilities(out winCatId, out winElId);
		
		_catId = categoryId;
		_itemId = itemID;

		Sprite tmpSprite = null;
		Color tmpColor = Color.black;
		bool shouldUseWhiteMask = true;
		tmpSprite = DressUpCategoriesRemake.MakeDressupSprite(categoryId, itemID, out tmpColor, out shouldUseWhiteMask);
		if(tmpSprite)
		{
			dressUpImage.sprite = tmpSprite;
			if(tmpColor == Color.black)
				tmpColor = Color.white;
			dressUpImage.color = tmpColor;
			dressUpImage.SetNativeSize();
		}
		
		ToggleDressUpWindVisibility(true);
	}
	
	public void ToggleDressUpWindVisibility(bool show)
	{
		Holoville.HOTween.TweenParms bgTweenParms = new Holoville.HOTween.TweenParms();
		TweenScale[] panelDressUpScaleTweens = panelDressUpPopUp.transform.Find("pupup-wind").GetComponents<TweenScale>();
		
		if(show)
		{
			// Subscribing this method to the back button lets back close the window. The
			// subscription is removed again on hide.
			BackButtonListener.OnBackPressed2 += ToggleDressUpWindVisibility;
			
			panelDressUpPopUp.SetActive(true);
			panelDressUpScaleTweens[0].enabled = true;
			panelDressUpScaleTweens[0].Reset();
			
			dressUpPopUpBlackBg.enabled = true;
			
			Color tmpCol = dressUpPopUpBlackBg.color;
			tmpCol.a = 0;
			dressUpPopUpBlackBg.color = tmpCol;
			
			Color tmpCol1 = Color.black;
			// The background fades from transparent to black at alpha 100/255 (about 0.39) over
			// 0.25 seconds.
			tmpCol1.a = 100/255f;
			bgTweenParms.NewProp("color", tmpCol1);
			HOTween.To(dressUpPopUpBlackBg, 0.25f, bgTweenParms);
		}
		else
		{
			BackButtonListener.OnBackPressed2 -= ToggleDressUpWindVisibility;
			
			panelDressUpPopUp.transform.Find("pupup-wind").GetComponents<TweenScale>()[1].enabled = true;
			panelDressUpPopUp.transform.Find("pupup-wind").GetComponents<TweenScale>()[1].Reset();
			
			// The panel is deactivated only after the exit scale tween has run for its full
			// duration, so the shrink animation stays visible.
			Invoke ("DeactivateDressUpPopUp", panelDressUpPopUp.transform.Find("pupup-wind").GetComponents<TweenScale>()[1].duration);
			
			Color tmpCol1 = Color.black;
			tmpCol1.a = 0;
			bgTweenParms.NewProp("color", tmpCol1);
			// The image is disabled only once the fade to transparent completes, so it no longer
			// covers the screen afterwards.
			bgTweenParms.OnComplete(() => { dressUpPopUpBlackBg.enabled = false; });
			HOTween.To(dressUpPopUpBlackBg, 0.25f, bgTweenParms);
		}
	}
	
	private void DeactivateDressUpPopUp()
	{
		panelDressUpPopUp.SetActive(false);
		// The rate page is offered one second after the dressup window is gone.
		Invoke("TryCallRateGame", 1.0f);
	}
	
	private void TryCallRateGame()
	{
		GameObject RatePage_ = GameObject.Find("rate-page2");
		
		if(RatePage_)
		{
			// Only a rate page that is already active can be found by name. Otherwise nothing
			// happens.
			RatePage_.GetComponent<RatePageUI>().TogglePageVisibility(true);
		}
	}
	
	/// <summary>
	/// Toggles the background visibility.
	/// </summary>
	/// <param name='show'>
	/// Show.
	/// </param>
	public void ToggleBackgroundVisibility(bool show)
	{
		// Returns early when mainMenuCanvas is assigned, or when no LevelSelection exists, so the
		// level map is changed only outside the main menu.
		if(mainMenuCanvas)
			return;
		if(!LevelSelection.instance)
			return;


		if(!show)
		{
			LevelSelection.instance.GetComponent<Canvas>().enabled = false;
		}
		else if(myPopupPanelType != PopUpType.TreasureChestCollectionCard)
		{
			LevelSelection.instance.TryPinPonyToNextLevelAndLoad(0.1f, false);
			UnityEngine.GameObject.Find("FinishUI").GetComponent<FinishUI>().SlideMapOutOfScreen(1.2f);
			LevelSelection.instance.GetComponent<Canvas>().enabled = true;
		}
	}

	public void ClosePanel(GameObject sender)
	{
		// An open dressup window is closed first. Only without one is the sender panel hidden and
		// the map restored.
		if(panelDressUpPopUp.activeSelf)
		{
			ToggleDressUpWindVisibility(false);
		}
		else
		{
			ToggleBackgroundVisibility(true);
			sender.SetActive(false);
		}
	}

	public void TryNewDecoration()
	{
		// Applies the shown item to the pony, then closes both the dressup window and the spin
		// wheel.
		dressUpCntr.DressUpItemClick(false, _catId, _itemId, null);
		ToggleDressUpWindVisibility(false);
		spinCntr.DisableSpinCircleRightNow();
	}

	private bool nowClose = false;
	private int popupState;
	/// <summary>
	/// This is the pop-up state machine. State 0 opens the chest, or starts the ad for
	/// rewarded-video chests. State 1 drops the prize and schedules auto-close. State 2 collects on
	/// a tap. State 3 ignores further calls.
	/// </summary>
	public void OnClickTapToOpen()
	{
		if(popupState == 1)
		{
			popupState = 2;
			ignorePopUpInput = true;
			float popupShowDuration = 0.5f;
			TweenParms envelopeAnimParms = new TweenParms();
			
			// The outcome drops by popupDown (-6.2) from where the rise left it, while the next
			// tween doubles its scale.
			envelopeAnimParms.Prop("localPosition", myOutcome.transform.localPosition + new Vector3(0, popupDown, 0));
			HOTween.To(myOutcome.transform, popupShowDuration, envelopeAnimParms);
			
			envelopeAnimParms.Prop("localScale", myOutcome.transform.localScale * 2);
			envelopeAnimParms.OnComplete(() =>
			{
				ignorePopUpInput = false;
				if(myPopupPanelType == PopUpType.TreasureChestCollectionCard)
				{
					// A collection card closes as soon as its animation ends. That path does not
					// enter state 3 or run the rewarded-video callback.
					StopAllCoroutines();
					ClosePopupWind();
				}
			});
			HOTween.To(myOutcome.transform, popupShowDuration, envelopeAnimParms);
			
			
			// If nothing is tapped, the pop-up closes after 5 seconds, or after 7.5 seconds for
			// rewarded-video chests.
			float delay = popupShowDuration + 4.5f;
			if (m_rvChestPopupDoAfter != null)
				delay = popupShowDuration + 7.0f;

			StartCoroutine(ClosePopupWindow(delay));
			tresureChestBox.GetComponents<TweenScale>()[0].enabled = false;
			envelopeCardHolderToDisable.SetActive(false);
			if (myPopupPanelType != PopUpType.TreasureChestCollectionCard)
				tapToOpenText.text = "tap to collect";
		}
		else if(popupState == 0)
		{
            if (m_rvChestPopupDoAfter != null)
            {
                // Until a rewarded view is reported, a tap only starts the ad, once. The
                // selected-object check keeps the x button from starting it.
                if (!m_adClosed)
                {
                    // Make sure the user pressed on the center of the box and not on some other button !
                    if (EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.name != "x-btn")
                    {
                        if (!rvChestAdvIsPlaying)
                        {
                            CancelInvoke("AutoCloseRvChestPopup");
                            PSDKSetup.Instance.RewardedAds.Show("rvTreasureChest");
                            rvChestAdvIsPlaying = true;
                        }
                    }
                    return;
                }
                // Change button text to: "Tap to collect"
                panelPopUp.transform.FindChild("tap-to-open-free").GetChild(0).gameObject.SetActive(false);
                panelPopUp.transform.FindChild("tap-to-open-free").GetComponent<Text>().text = "Tap to collect";
                panelPopUp.transform.FindChild("x-btn").gameObject.SetActive(false);
            }
			// Turning the chest 180 degrees and disabling the second rotation tween stops the idle
			// spin so it opens facing the player.
			popupState = 1;
			tresureChestBox.transform.localEulerAngles = new Vector3(0,180,0);
			tresureChestBox.GetComponents<TweenRotation>()[1].enabled = false;
			ignorePopUpInput = true;
			tresureChestBox.animation["Open"].speed = 1;
			tresureChestBox.animation.Play();
			
			Sounds._Instance.PlayTreasureChestOpenAudio();
			
			float popupShowDuration = 0.5f;
			TweenParms envelopeAnimParms = new TweenParms();
			// A dressup prize rises twice as high. With the defaults that is 5.1 × 2 = 10.2.
			float myPopupUp = popupUp;
			if(myPopupPanelType == PopUpType.TreasureChestDressup)
				myPopupUp *= scaleUp;
			envelopeAnimParms.Prop("localPosition", myOutcome.transform.localPosition + new Vector3(0, myPopupUp, 0));
			envelopeAnimParms.OnComplete(() =>
			{
				ignorePopUpInput = false;
			});
			HOTween.To(myOutcome.transform, popupShowDuration, envelopeAnimParms);
			if(myPopupPanelType == PopUpType.Envelope)
				Debug.Log(myOutcome.name +" should get to "+(myOutcome.transform.localPosition + new Vector3(0, popupUp, 0)) + " from " + myOutcome.transform.localPosition);


			// Target scales per prize type; an envelope keeps its current scale.
			Vector3 scale = myOutcome.transform.localScale;
			switch(myPopupPanelType)
			{
				case PopUpType.TreasureChestStrawberries :
				case PopUpType.TreasureChestGems :
					scale = Vector3.one;
					break;
				case PopUpType.TreasureChestDressup :
					scale = new Vector3(0.6f, 0.6f, 0.6f);
					break;
				case PopUpType.TreasureChestCollectionCard :
					scale = new Vector3(2,2,2);
					break;
			}

			// These are added after the position tween has already started, so the second
			// HOTween.To also carries position while scaling. Its completion schedules state 1
			// automatically 0.5 seconds later.
			envelopeAnimParms.Prop("localScale", scale);
			if(myPopupPanelType != PopUpType.TreasureChestCollectionCard)
				tapToOpenText.text = "tap to collect";

			nowClose = true;

			envelopeAnimParms.OnComplete(() =>
			                    {
				Invoke("OnClickTapToOpen", 0.5f);
			});

			// Starts the chest's exit shrink 0.5 seconds after opening, while the prize is still
			// rising.
			Invoke ("RemoveChest", 0.5f);

			HOTween.To(myOutcome.transform, popupShowDuration, envelopeAnimParms);

           
		}
		else if(popupState == 2)
		{
			popupState = 3;
			// Stops the pending ClosePopupWindow coroutine so the pop-up closes only once.
			StopAllCoroutines();
			if(myPopupPanelType != PopUpType.TreasureChestCollectionCard)
				ClosePopupWind();

			if(myPopupPanelType != PopUpType.TreasureChestStrawberries)
				Sounds._Instance.PlayCollectiblesCollectedAudio();
			else
			{
				Sounds._Instance.PlayWheelScoreAudio();
				Sounds._Instance.PlayWheelParticlesAudio();

			}

			// The rate page is offered only after normal strawberry chests.
			if(myPopupPanelType == PopUpType.TreasureChestStrawberries && m_rvChestPopupDoAfter == null)
				Invoke("TryCallRateGame", 1.0f);

            // The callback is cleared right after it runs, so the coroutine and the ad handler
            // cannot run it a second time.
            if (m_rvChestPopupDoAfter != null)
            {
                m_rvChestPopupDoAfter();
                m_rvChestPopupDoAfter = null;
            }
		}
	}

    private void HandleRwardedAdDidClose(string location, bool shouldReward)
    {
		rvChestAdvIsPlaying = false;
		PSDKRewardedAds.AdDidClose -= HandleRwardedAdDidClose;
        // Only a rewarded view of this chest's placement credits the prize. Any other close
        // dismisses the pop-up and runs the callback.
        if (shouldReward && location == "rvTreasureChest")
        {
			m_adClosed = true;
            // Save before OnClickTapToOpen();
            if (myPopupPanelType == PopUpType.TreasureChestGems)
            {
                // The amount is read back from the label that SetBoxOutcome filled, because it
                // skipped crediting while the callback was set.
                Registry.totalGems += int.Parse(gemsAmountLbl.text);
            }
            if (myPopupPanelType == PopUpType.TreasureChestStrawberries)
            {
                Registry.totalStrawberies += int.Parse(strawberriesAmountLbl.text);
            }
            // With m_adClosed now true, this call goes past the ad branch of state 0 and opens the
            // chest.
            OnClickTapToOpen();
        }
        else
        {
            panelPopUp.SetActive(false);
            ToggleBackgroundVisibility(true);
            ignorePopUpInput = true;
            if (m_rvChestPopupDoAfter != null)
            {
                m_rvChestPopupDoAfter();
                m_rvChestPopupDoAfter = null;
            }
        }
    }
	public void RemoveChest()
	{
		tresureChestBox.GetComponents<TweenScale>()[1].Reset();
		tresureChestBox.GetComponents<TweenScale>()[1].enabled = true;
	}
	
	/// <summary>
	/// This is the auto-close started in state 1. It runs the rewarded-video callback before
	/// closing, which is a no-op if a tap already collected.
	/// </summary>
	IEnumerator ClosePopupWindow(float delay)
	{
		yield return new WaitForSeconds(delay);

        if (m_rvChestPopupDoAfter != null)
        {
            m_rvChestPopupDoAfter();
            m_rvChestPopupDoAfter = null;
        }
		ClosePopupWind();
	}

    /// <summary>
    /// Hides the panel, then hands each prize type to its destination: the card view, the dressup
    /// save or the animated counters.
    /// </summary>
    private void ClosePopupWind()
    {
        panelPopUp.SetActive(false);
        ToggleBackgroundVisibility(true);
        ignorePopUpInput = true;

            switch (myPopupPanelType)
            {
                case PopUpType.Envelope:
                    if (!popupWasFromMinimap)
                        spinCntr.ToggleSpinWindowVisibility(false);
                    break;
                case PopUpType.TreasureChestCollectionCard:
                    // Draws a card id here with its own call, separate from the check made in
                    // SetBoxOutcome. A negative id opens no card.
                    int cardId = CardSaving.GetInstance().RandomCardId();
                    if (cardId >= 0)
                    {
                        if (!cardOpening)
                        {
                            // When no CardOpening is assigned, it is found by name and the card is
                            // opened with true.
                            cardOpening = GameObject.Find("CanvasCards").GetComponent<CardOpening>();
                            cardOpening.OpenCard(cardId, true);
                        }
                        else
                        {
                            cardOpening.OpenCard(cardId, false);
                        }

                        if (spinCntr && !popupWasFromMinimap)
                            spinCntr.ToggleSpinWindowVisibility(false);
                    }
                    break;
                case PopUpType.TreasureChestDressup:
                    if (winElId >= 0 && winCatId >= 0)
                    {
                        if (dressUpCntr)
                        {
                            dressUpCntr.SaveData(CharacterSelection.activePonyId, winCatId, winElId, true, true);
                            SetAndShowNewDressUpPopup(winCatId, winElId);
                        }
                        else
                        {
                            // Without a dressup controller, ownership is written straight into the
                            // pony's category data and no preview is shown.
                            PonyShopCategory cat = DressUpManagerRemake.GetInstance().GetCategoryData(CharacterSelection.activePonyId, winCatId);
                            cat.m_Owned[winElId] = true;
                            DressUpManagerRemake.GetInstance().SetCategoryData(CharacterSelection.activePonyId, winCatId, cat);
                        }
                    }
                    break;
                case PopUpType.TreasureChestStrawberries:
                    if (strawberiesCounter)
                    {
                        // The counters animate from the label values. Strawberries pass -1 as the
                        // time argument and gems pass 0.5.
                        strawberiesCounter.AddToCounterInTime(int.Parse(strawberriesAmountLbl.text), -1, false);
                    }
                    break;
                case PopUpType.TreasureChestGems:
                    if (gemsCounter)
                    {
                        gemsCounter.AddToCounterInTime(int.Parse(gemsAmountLbl.text), 0.5f, false);
                    }
                    break;
            }
    }

	/// <summary>
	/// TreasureChest is the generic request value. SetBoxOutcome replaces it with one of the
	/// concrete TreasureChest types before the pop-up is shown.
	/// </summary>
	public enum PopUpType
	{
		TreasureChest,
		Envelope,
		TreasureChestStrawberries,
		TreasureChestDressup,
		TreasureChestCollectionCard,
		TreasureChestGems
	}
}
