/*
 * Shows a reward envelope on the CameraUI canvas, lets the player tap it open, then collects the
 * reward. OpenEnvelopeAfterLvl or OpenCard fill the envelope and set the static popUpState to 1. A
 * tap in Update then calls TryShowCard, which runs the Open clip and sets state 2, and
 * EnvelopeShrink moves the state to 3 once shrinking begins. The next tap sets 4 and runs
 * IEnumeratorHideCard, whose HideCard closes the canvas, resets the state to 0 and hands control
 * to the album, the level map or FinishUI. currentOutcomeType and outcomeName carry the reward
 * kind from the opening call to the hiding steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class CardOpening : MonoBehaviour 
{
	public CardAlbum cardsContainer;
	Transform envelope;
	
	TweenRotation mailRotationPingPong;
	TweenRotation mailRotationSpinOnStart;
	private GameObject popupsCntr;
	
	public GameObject rateGamePrefab;
	
	private bool dontOpenAlbum;

    public bool m_SecondOpen;

    /// <summary>
    /// Four-letter reward prefix taken from the outcome string (card, berr or crys); TryShowCard
    /// and HideCard branch on it.
    /// </summary>
    private string currentOutcomeType = "card";
    /// <summary>
    /// Name of the child under Mail that holds the reward; IEnumeratorHideCard scales it and
    /// HideCard deactivates it.
    /// </summary>
    private string outcomeName = "CardSprite";

    public GameObject m_CardCanvas;
	public SpriteRenderer m_CardSprite;
	static Dictionary<string, int> gk = null;
	static Dictionary<string, int> gl = null;
		
	void Start ()
	{
        popupsCntr = GameObject.Find("CanvasLotteryPopUps");
        m_SecondOpen = true;
        // Kept across scene loads; OnLevelWasLoaded destroys it when the select scene loads.
        DontDestroyOnLoad(this.gameObject);
        m_CardCanvas = this.transform.Find("CameraUI").gameObject;
		// Relies on component order on Mail: the first TweenRotation is the ping-pong, the second
		// the spin that TryShowCard also reads by index 1.
		mailRotationPingPong = (m_CardCanvas.transform.Find("Mail").GetComponents<TweenRotation>())[0];
		mailRotationSpinOnStart = (m_CardCanvas.transform.Find("Mail").GetComponents<TweenRotation>())[1];
		envelope = m_CardCanvas.transform.Find("Mail/Envelope");
	}
	
	/// <summary>
	/// Creates a new rate page from the prefab on every call and returns what TogglePageVisibility
	/// reports.
	/// </summary>
	public bool TryShowRateGame()
	{
		GameObject gameObj = Instantiate(rateGamePrefab) as GameObject;
		return gameObj.GetComponentInChildren<RatePageUI>().TogglePageVisibility(true);
	}
	
	/// <summary>
	/// Schedules TryShowRateGame after delay seconds but returns RatePageUI.CanIShowRate() right
	/// away; Invoke discards the delayed call's own result.
	/// </summary>
	public bool TryShowRateGameAfterDelay(int delay)
	{
		Invoke("TryShowRateGame", delay);
		return RatePageUI.CanIShowRate();
	}
	
	void Update () 
	{
		if (m_CardCanvas.activeSelf)
		{
			// touchCount above zero is true on every frame a finger rests, not only the first.
			if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
			{
				// State 1 opens the envelope; state 3, set by EnvelopeShrink, starts hiding and
				// moves to 4 at once so further taps do nothing until HideCard sets 0.
				switch (popUpState)
				{
					case 1: TryShowCard(); break;
					case 3: popUpState = 4; StartCoroutine(IEnumeratorHideCard()); break;
				}
			}
		}
	}

    void OnLevelWasLoaded(int level)
    {
        // m_SecondOpen is set true in Start, so a started object is destroyed on the next load of
        // the select scene.
        if (Application.loadedLevelName == "select" && m_SecondOpen) { Destroy(this.gameObject); }
    }
	
	/// <summary>
	/// Shared with EnvelopeShrink: 0 idle, 1 envelope shown, 2 opening, 3 shrinking, 4 hiding.
	/// </summary>
	public static int popUpState = 0;
    public void OpenEnvelopeAfterLvl(string outcome)
    {
        int newCardIndex = 0;
        // The outcome is read as a four-letter type, one separator character, then a number from
        // index 5; a string shorter than five characters makes Substring throw.
        currentOutcomeType = outcome.Substring(0, 4);
        dontOpenAlbum = false;

        switch (currentOutcomeType)
        {
            case "card":
                // Card numbers are one-based: for card_07, Substring(5) is 07, parsed to 7, stored
                // as 6, so Card6 is loaded below.
                newCardIndex = int.Parse(outcome.Substring(5));
                    newCardIndex -= 1;
                    outcomeName = "CardSprite";
                break;
            case "berr":
                outcomeName = "outcome-strawberries";
                // For berr the number is only shown as text; no Berry icons are toggled.
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/amount-lbl").GetComponent<Text>().text = outcome.Substring(5);
                break;
            case "crys":
                outcomeName = "outcome-gems";
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/amount-lbl").GetComponent<Text>().text = outcome.Substring(5);
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry1").gameObject.SetActive(false);
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry2").gameObject.SetActive(false);
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry3").gameObject.SetActive(false);
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry4").gameObject.SetActive(false);
                m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry5").gameObject.SetActive(false);

                // After hiding all five, one Berry icon is shown per unit: crys_3 shows Berry1 to
                // Berry3, and any value above five shows all five.
                int berriesCount = int.Parse(outcome.Substring(5));

                if (berriesCount >= 1) { m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry1").gameObject.SetActive(true); }
                if (berriesCount >= 2) { m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry2").gameObject.SetActive(true); }
                if (berriesCount >= 3) { m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry3").gameObject.SetActive(true); }
                if (berriesCount >= 4) { m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry4").gameObject.SetActive(true); }
                if (berriesCount >= 5) { m_CardCanvas.transform.Find("Mail/" + outcomeName + "/Berry5").gameObject.SetActive(true); }
                break;
        }
        
		Sounds._Instance.PlayEnvelopeZoomInAudio();
		popUpState = 1;
		if (popupsCntr != null) { popupsCntr.GetComponent<PopUpsController>().ToggleBackgroundVisibility(false); }
		// Restarts the Mail zoom tween from its start; OpenCard does not do this.
		m_CardCanvas.transform.Find("Mail").GetComponents<TweenScale>()[0].enabled = true;
		m_CardCanvas.transform.Find("Mail").GetComponents<TweenScale>()[0].Reset();
		// Playing with time 0 and speed 0 holds the Open clip on its first frame; TryShowCard sets
		// speed 1 to run it.
		envelope.animation["Open"].time = 0;
		envelope.animation["Open"].speed = 0;
		envelope.animation.Play();
		
		EnableMailRotationPinPong();

		// While this spin tween stays enabled, TryShowCard ignores taps.
		mailRotationSpinOnStart.enabled = true;
		mailRotationSpinOnStart.Reset();

        if (currentOutcomeType == "card")
        {
            if (m_CardSprite == null) { m_CardSprite = m_CardCanvas.transform.Find("Mail/CardSprite/Sprite/Sprite").GetComponent<SpriteRenderer>(); }
            m_CardSprite.sprite = Resources.Load<SpriteRenderer>("Textures/CardAlbum/Card" + newCardIndex).sprite;
        }
        else 
        {             
            // Non-card rewards hide the card child; TryShowCard activates the matching outcome
            // child instead.
            m_CardCanvas.transform.Find("Mail/CardSprite").gameObject.SetActive(false);
            Debug.Log("Disable card sprite");
        }

		m_CardCanvas.SetActive(true);
	}

	public void OpenCard(int cardindex, bool _dontOpenAlbum = false) 
	{
        // AddTempCard refuses a card already placed or already held, and then nothing is shown.
        if (!CardSaving.GetInstance().AddTempCard(cardindex)) { return;}
        currentOutcomeType = "card";
        outcomeName = "CardSprite";
		// Read in HideCard to choose the next level instead of the album.
		dontOpenAlbum = _dontOpenAlbum;
		
		Sounds._Instance.PlayEnvelopeZoomInAudio();
		popUpState = 1;
		if (popupsCntr != null) { popupsCntr.GetComponent<PopUpsController>().ToggleBackgroundVisibility(false); }
		envelope.animation["Open"].time = 0;
		envelope.animation["Open"].speed = 0;
		envelope.animation.Play();
		
		EnableMailRotationPinPong();
		
		if (m_CardSprite == null)
			m_CardSprite = m_CardCanvas.transform.Find("Mail/CardSprite/Sprite/Sprite").GetComponent<SpriteRenderer>();
		// Unlike OpenEnvelopeAfterLvl, the index is used as given, without subtracting one.
		m_CardSprite.sprite = Resources.Load<SpriteRenderer>("Textures/CardAlbum/Card" + cardindex).sprite;
		m_CardCanvas.SetActive(true);
	}
	
	void EnableMailRotationPinPong()
	{
		mailRotationPingPong.enabled = true;
		mailRotationPingPong.Reset();
	}
	
	public void TryShowCard()
	{
		// Ignores the tap while the spin tween is enabled; popUpState then stays 1, so a later tap
		// tries again.
		if (!m_CardCanvas.transform.Find("Mail").GetComponents<TweenRotation>()[1].enabled)
		{
			Sounds._Instance.PlayButtonPressedAudio();
			popUpState = 2;
			Sounds._Instance.PlayEnvelopeOpenAudio();
			Sounds._Instance.PlayPonyCardOutAudio();
			envelope.animation.Play();
			// Lets the Open clip run from the first frame where the opening call held it.
			envelope.animation["Open"].speed = 1;

            switch (currentOutcomeType)
            {
                case "card":
                    m_CardCanvas.transform.Find("Mail/CardSprite").gameObject.SetActive(true);
                    break;
                case "berr":
                    m_CardCanvas.transform.Find("Mail/outcome-strawberries").gameObject.SetActive(true);
                    break;
                case "crys":
                    m_CardCanvas.transform.Find("Mail/outcome-gems").gameObject.SetActive(true);
                    break;
            }

            m_CardCanvas.transform.Find("Text").GetComponent<Text>().text = "tap to collect";
            // EnvelopeShrink waits 1.5 seconds, then shrinks the envelope and moves popUpState
            // from 2 to 3, which arms the collecting tap.
            m_CardCanvas.transform.Find("Mail/Envelope").GetComponent<EnvelopeShrink>().Shrink(true);
        }
	}
	
	IEnumerator IEnumeratorHideCard()
	{
		Sounds._Instance.PlayButtonPressedAudio();
	 	// Starts the second TweenScale on the reward object before the 0.9 second wait.
	 	m_CardCanvas.transform.Find("Mail/" + outcomeName).GetComponents<TweenScale>()[1].enabled = true;
		m_CardCanvas.transform.Find("Mail/" + outcomeName).GetComponents<TweenScale>()[1].Reset();

		yield return new WaitForSeconds(0.9f);
		TryHideCard();
	}

	private void TryHideCard()
	{
		// HideCard runs only once the Open clip time has passed one second; otherwise nothing
		// changes and popUpState stays 4.
		if (envelope.animation["Open"].time > 1)
		{
			// Stops coroutines before HideCard so the CallFinishCoinFX coroutine that HideCard may
			// start is not cancelled.
			StopAllCoroutines();
			HideCard();
			FinishUI.ignoreInput = false;
		}	
	}
	
	void HideCard()
	{
		m_CardCanvas.transform.Find("Mail/" + outcomeName).gameObject.SetActive(false);
		m_CardCanvas.SetActive(false);
		envelope.animation.Stop();
		
		// If an album is assigned, it is slid open and asked to find its held cards.
		if (cardsContainer)
		{
			cardsContainer.spinUICntr.OpenCardsAlbumBySliding(0);
			cardsContainer.FindAllHoldingCards();
		}
		
		popUpState = 0;
		m_CardCanvas.transform.Find("Text").gameObject.SetActive(true);
		
		// Found by name at hide time, not taken from the popupsCntr cached in Start.
		GameObject popUpCntr = GameObject.Find("CanvasLotteryPopUps");
		if (popUpCntr)
		{
			popUpCntr.GetComponent<PopUpsController>().ToggleBackgroundVisibility(true);
		}
		
		GameObject panelCntr = GameObject.Find("CanvasCardAlbumInLevels");
		// Card rewards go to the album or next level only when CanvasCardAlbumInLevels exists;
		// every other case, a card without that object included, takes the FinishUI branch.
		if (panelCntr && currentOutcomeType == "card")
		{
			// Set by OpenCard; OpenEnvelopeAfterLvl always clears it, so level rewards open the
			// album.
			if (dontOpenAlbum) 
			{
				LevelSelection.instance.TryPinPonyToNextLevelAndLoad(0.1f, false);
				GameObject.Find("FinishUI").GetComponent<FinishUI>().SlideMapOutOfScreen(1.2f);
                LevelSelection.instance.GetComponent<Canvas>().enabled = true;
            }
			else
			{
                panelCntr.GetComponent<Canvas>().enabled = true;
				panelCntr.transform.Find("Cards").gameObject.SetActive(true);

                // The album entry is logged only outside the select scene.
                if(Application.loadedLevelName != "select")
                    FlurryStats.Instance.LogEvent("Card_Album", "Entires", "Level_Finish_PopUp_Envelope", false); 
			}
		}
		else
		{
			GameObject panelCntr2 = GameObject.Find("FinishUI");
			// For strawberries, berriesFor3Stars is added to earnedCoins and zeroed so it counts
			// once; the coin effect follows after 0.5 seconds.
			if (panelCntr2 && currentOutcomeType == "berr")
			{
				panelCntr2.GetComponent<FinishUI>().earnedCoins += FinishUI.berriesFor3Stars;
				FinishUI.berriesFor3Stars = 0;
				StartCoroutine(CallFinishCoinFX(panelCntr2.GetComponent<FinishUI>()));
			}
			
			FinishUI.ignoreAllButtons = false;
		}
	}

	IEnumerator CallFinishCoinFX(FinishUI finishCntr)
	{
		yield return new WaitForSeconds(0.5f);
		 finishCntr.PlayBonusAudio();
		 finishCntr.CoinFX();	
	}
}
