/*
 * Runs a 30-slot card album laid out as five pages of six slots, where a saved card ID of 99 marks
 * an empty slot and a card's ID is also the index of the slot it belongs in. Start builds the
 * slots, fills them from CardSaving and spawns one draggable "holding card" per pending temp card.
 * Only the last holding card takes drag events, and it is placed in its slot once dragged close
 * enough. Update drives three things each frame: the held card's movement, the page scroll easing
 * and a seven-second auto-close countdown. OpenAlbum slides the panel in and then shows the
 * holding cards; CloseAlbum and HideAlbum hide the cards and slide the panel out.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class CardAlbum : MonoBehaviour
{

    /// <summary>
    /// Slot indices whose celebration particles were switched on by placing a card;
    /// DisableCardCelebrationParticles turns them off and starts a fresh list.
    /// </summary>
    private List<int> addedCardId = new List<int>();

    public static bool cardAlbumIsOpen = false;

    /// <summary>
    /// Seconds the album stays open after ToggleAutoCloseWithActiveCard(true) arms the timer.
    /// </summary>
    private float durationToClosePopup = 7;
    /// <summary>
    /// Countdown for auto-close, where -1 means disarmed; Update only decrements it while
    /// cardAlbumIsOpen is true.
    /// </summary>
    private float currentTimeToAutoClose = -1;

    /// <summary>
    /// Index of the last holding card tweened in by TryToggleHoldingCardVisibility; the tutorial
    /// finger points at that card's slot.
    /// </summary>
    private int lastCardId = -1;

    public static bool tryShowRatePopUpOnExit = false;

    public SpinUIController spinUICntr;
    public AlbumPopUpUI albumPopUpUI;

    /// <summary>
    /// Index into both m_HoldingCard and the temp-card list, set by StartDragHoldingCard; -1 until
    /// the first drag begins.
    /// </summary>
    private int m_CurrentlyDragging = -1;

    /// <summary>
    /// Becomes true when the slide-in tweens finish and false when hiding, so Update moves the held
    /// card only once it has arrived.
    /// </summary>
    private bool holdingCardFreeToMove = false;
    public Transform holdingCardDestinationPst;
    private Vector3 holdingCardStartPst;

    /// <summary>
    /// Icon Image of each slot by slot index, filled by CreateImages.
    /// </summary>
    Image[] m_Images = new Image[30];

    /// <summary>
    /// The first and second TweenRotation components on "album-cover", so their order on that
    /// object matters; both stay null in the "select" scene.
    /// </summary>
    TweenRotation albumOpen;
    TweenRotation albumClose;

    /// <summary>
    /// Start resets it to false; AllCardsPlaced sets it once no holding cards remain.
    /// </summary>
    public static bool allCardsCollected = false; // used for achievement and popup

    private void Start()
    {
        // Drag code uses this camera to turn mouse screen positions into world positions.
        m_UICamera = FindObjectOfType<CameraUIResize>().camera;

        m_GUIRoot = GameObject.Find("Canvas/Cards");
        if(m_GUIRoot == null)
            m_GUIRoot = gameObject;

        // Template holding card; its parent is hidden so that only the clones made in
        // FindAllHoldingCards appear.
        m_TempCard = m_GUIRoot.transform.Find("HoldingCard/Icon").gameObject;
        m_TempCard.transform.parent.gameObject.SetActive(false);

        // Slot template that CreateImages clones 30 times.
        m_ImageSource = m_GUIRoot.transform.Find("Images/Parent/Image").gameObject;

        m_ScrollObject = m_GUIRoot.transform.Find("Images/Parent").gameObject;

        // Rest position for holding cards; StartDragHoldingCard later overwrites it with the
        // card's position at the start of the drag.
        m_InitHoldCardPosition = holdingCardDestinationPst.GetComponent<RectTransform>().position;

        // Every step below reads CardSaving, so the instance must exist first.
        if (CardSaving.GetInstance() == null)
        {
            CardSaving.CreateInstance();
        }

        // CreateImages must run before InitCards, which writes into m_Images. FindAllHoldingCards
        // then sets m_Page from the last temp card, overriding the page InitCards picked.
        AddListeners();
        CreateImages();
        InitCards();
        FindAllHoldingCards();

        SwitchPage();

        // if has new card from finished level
        if (CardSaving.GetInstance().GetLastTempCard() != 99 && Application.loadedLevelName != "select")
        {
            // A pending card from the finished level opens the album straight away, except in the
            // "select" scene.
            OpenAlbum(0);
        }

        allCardsCollected = false;

        if (spinUICntr != null)
            spinUICntr.SetCardsBtnNotificationMark();


        // In "select" the album starts hidden, and OnEnable refreshes it each time it is shown.
        if (Application.loadedLevelName == "select")
            gameObject.SetActive(false);

        if (Application.loadedLevelName != "select")
        {
            albumOpen = m_GUIRoot.transform.Find("album-cover").GetComponents<TweenRotation>()[0];
            albumClose = m_GUIRoot.transform.Find("album-cover").GetComponents<TweenRotation>()[1];
        }
    }

    /// <summary>
    /// On the first activation this runs before Start, while m_GUIRoot is still null, so EnableCall
    /// does nothing then.
    /// </summary>
    void OnEnable()
    {
        if (Application.loadedLevelName == "select")
            EnableCall();
    }

    void EnableCall()
    {
        // updates page with unseen card
        if (m_GUIRoot != null)
        {
            // Jumps to the page holding the first empty slot; i * 5 / 30f equals i / 6, so slot 13
            // gives 65 / 30 = 2.17, which floors to page 2. If no slot is empty, the page stays as
            // it is.
            int page = m_Page; // current page
            bool foundUnseenCard = false;
            for (int i = 0; i < 30; i++)
            {
                int cardId = CardSaving.GetInstance().GetCardID(i);

                if (cardId == 99 && !foundUnseenCard) // is empty
                {
                    foundUnseenCard = true;
                    page = Mathf.FloorToInt(i * 5 / 30f);
                }
            }

            if (page != m_Page) // new page
            {
                m_Page = page;
                SwitchPage();
            }

            if (spinUICntr != null)
            {
                spinUICntr.ToggleBlackBackgroundVisiblity(true);
            }
        }
    }

    /// <summary>
    /// Called with no argument, as every button and drag handler does, it disarms the auto-close.
    /// Passing true restarts it at durationToClosePopup.
    /// </summary>
    private void ToggleAutoCloseWithActiveCard(bool forceEnable = false)
    {
        if (forceEnable)
        {
            currentTimeToAutoClose = durationToClosePopup;

        } else
        {
            currentTimeToAutoClose = -1;
        }
    }

    void Update()
    {
        if (holdingCardFreeToMove && m_CurrentlyDragging != -1)
        {
            // update position of holding cards
            ProcessDragPosition(m_CurrentlyDragging);
        }

        ProcessPagePosition();

        // The countdown closes the album once it reaches zero and then disarms itself, so it fires
        // only once per arming.
        if (currentTimeToAutoClose != -1 && cardAlbumIsOpen)
        {
            currentTimeToAutoClose -= Time.deltaTime;
            if (currentTimeToAutoClose <= 0)
            {
                CloseAlbum();
                currentTimeToAutoClose = -1;
            }
        }
    }

    /// <summary>
    /// Each button first drops its listeners added at runtime, so calling this again does not stack
    /// duplicate handlers.
    /// </summary>
    void AddListeners()
    {
        Button exitBtn = m_GUIRoot.transform.Find("Exit").GetComponent<Button>();
        exitBtn.onClick.RemoveAllListeners();
        exitBtn.onClick.AddListener(() =>
        {
            CloseAlbum();
        });


        Button nextPage = m_GUIRoot.transform.Find("Pages/NextPage").GetComponent<Button>();
        nextPage.onClick.RemoveAllListeners();


        nextPage.onClick.AddListener(() =>
        {
            ToggleAutoCloseWithActiveCard();
            NextPage();
        });

        Button prevPage = m_GUIRoot.transform.Find("Pages/PrevPage").GetComponent<Button>();
        prevPage.onClick.RemoveAllListeners();
        prevPage.onClick.AddListener(() =>
        {
            ToggleAutoCloseWithActiveCard();
            PrevPage();
        });

        for (int i = 0; i < 5; ++i)
        {
            // Copies the loop variable so that each page button's closure keeps its own page
            // number.
            int tempID = i;
            Button btn = m_GUIRoot.transform.Find("Pages/Page" + (i)).GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                ToggleAutoCloseWithActiveCard();
                SetPage(tempID);
            });
        }

        // LISTEN TO DRAG END
        EventTrigger stopPageEvent = m_ScrollObject.transform.parent.GetComponent<EventTrigger>();

        // When a swipe on the scroll area ends, OnStopSwitchinPage turns the page in the swipe's
        // direction.
        AddEventTrigger(stopPageEvent, () => OnStopSwitchinPage(), EventTriggerType.EndDrag);
    }

    public void CloseAlbum()
    {
        // remove hand slide
        Transform hlpFinger = transform.FindChild("help-finger");

        // Kills the tutorial finger's looping tween as well as hiding it.
        if (hlpFinger && hlpFinger.gameObject.activeSelf)
        {
            hlpFinger.gameObject.SetActive(false);
            HOTween.Kill(hlpFinger.transform);
        }
        cardAlbumIsOpen = false;

        if (tryShowRatePopUpOnExit)
        {
            // The rate popup is scheduled 2.5 seconds after closing, and the flag is cleared so it
            // is scheduled only once.
            Invoke("TryCallRateGame", 2.5f);
            tryShowRatePopUpOnExit = false;
        }

        // With a SpinUIController, that controller performs the slide-out; otherwise HideAlbum
        // animates the album away here.
        if (spinUICntr != null)
        {
            spinUICntr.SetCardsBtnNotificationMark(); // for ipad
            spinUICntr.SlideBackCardsAlbum();
        } else
        {
            // special for ipad
            Sounds._Instance.PlayWoosh();
            HideAlbum();
        }

        if (addedCardId.Count > 0)
            DisableCardCelebrationParticles();


        Sounds._Instance.PlayAlbumSwitchPage();

        // Re-enables the TweenScale on "NextB", if that object exists.
        GameObject clcIndc1 = GameObject.Find("NextB");
        if (clcIndc1)
            clcIndc1.GetComponent<TweenScale>().enabled = true;
    }

    void TryCallRateGame()
    {
        GameObject rateGame = GameObject.Find("rate-page2");
        if (rateGame)
        {
            rateGame.GetComponent<RatePageUI>().TogglePageVisibility(true);
        }
    }

    /// <summary>
    /// Turns off the particles of every slot filled since the last reset, then empties the tracking
    /// list.
    /// </summary>
    private void DisableCardCelebrationParticles()
    {
        for (int i = 0; i < addedCardId.Count; i++)
            m_Images[addedCardId[i]].transform.parent.Find("ParticlesExplosion2").gameObject.SetActive(false);
        addedCardId = new List<int>();

    }

    /// <summary>
    /// Wraps a parameterless action so it ignores the event data, and appends it to the trigger's
    /// entries; each call adds one more entry.
    /// </summary>
    void AddEventTrigger(EventTrigger eventTrigger, UnityEngine.Events.UnityAction action, EventTriggerType type)
    {
        EventTrigger.TriggerEvent e = new EventTrigger.TriggerEvent();
        e.AddListener((eventData) => { action(); });

        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = e, eventID = type };
        eventTrigger.delegates.Add(entry);
    }

    // create Card Slots
    void CreateImages()
    {
        // The two y values are the top and bottom rows of a page. Three columns of 525.333 units
        // make a page 1576 units wide, the same step SwitchPage scrolls by.
        int height = 275;
        int height2 = -255;
        int offsetSize = 3672;
        int piece = 0;
        int rowN = 0;
        bool row = false;

        for (int i = 0; i < 30; i++)
        {
            // After every three slots the row flips, and rowN grows each time the row becomes the
            // bottom one, i.e. once per six slots.
            if (piece == 3)
            {
                piece = 0;
                row = !row;
                if (row)
                    rowN++;
            }

            GameObject clone = (GameObject)Instantiate(m_ImageSource);
            clone.SetActive(true);
            clone.name = "Image" + i;
            clone.transform.SetParent(m_GUIRoot.transform.Find("Images/Parent"));
            // For slot 3, rowN is 1 and the row is the bottom, so x = 0 * 525.333 - 3672 and y =
            // -255. For slot 6 the row is the top again with rowN 1, so x = 3 * 525.333 - 3672 =
            // -2096, the first column of page 1.
            clone.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((i - rowN * 3) * 525.333f - offsetSize, row ? height2 : height);
            clone.GetComponent<RectTransform>().localScale = Vector3.one;

            m_Images[i] = m_GUIRoot.transform.Find("Images/Parent/Image" + i + "/Icon").GetComponent<Image>();

            // One-based number of this slot, captured per iteration for the click handler.
            int levelId = i + 1;
            Button btn = m_Images[i].transform.parent.Find("Empty").GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                ToggleAutoCloseWithActiveCard();

                // Clicks on empty slots only work with tutorialState 0, and with
                // tutorialStateAlbum 0 or the help finger hidden.
                if (Registry.tutorialState == 0)
                    if (Registry.tutorialStateAlbum == 0 || !transform.FindChild("help-finger").gameObject.activeSelf) {
                        EmptyCardSlotClick(btn, levelId);
                    }
            });

            // Each slot takes its page's colour, m_Colors[i / 6], darkened by 0.05 per channel at
            // alpha 0.8, so m_Colors needs at least five entries.
            m_Images[i].transform.parent.Find("Empty").GetComponent<Image>().color = new Color(m_Colors[i / 6].r - 0.05f, m_Colors[i / 6].g - 0.05f, m_Colors[i / 6].b - 0.05f, 0.8f);

            piece++;
        }
    }

    private List<GameObject> m_HoldingCard = new List<GameObject>();

    // find other Card
    public void FindAllHoldingCards()
    {
        // Rebuilds every holding card from the saved temp-card list, destroying earlier clones
        // first.
        int cardCount = CardSaving.GetInstance().GetTempCardLength();

        if (m_HoldingCard.Count > 0)
        {
            for (int i = 0; i < m_HoldingCard.Count; ++i)
            {
                Destroy(m_HoldingCard[i]);
            }

            m_HoldingCard.Clear();
        }

        int cardId = 99;
        for (int i = 0; i < cardCount; i++)
        {
            // Entries of 99 are skipped; each remaining ID is both a sprite number and the target
            // slot index.
            cardId = CardSaving.GetInstance().GetTempCardID(i);
            if (cardId != 99)
            {
                GameObject clone = (GameObject)Instantiate(m_TempCard.transform.parent.gameObject);
                clone.transform.SetParent(m_GUIRoot.transform);
                clone.GetComponent<RectTransform>().anchoredPosition3D = m_TempCard.transform.parent.GetComponent<RectTransform>().anchoredPosition3D;
                clone.transform.localScale = Vector3.one;

                clone.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<SpriteRenderer>("Textures/CardAlbum/Card" + cardId).sprite;
                clone.transform.Find("Icon").GetComponent<Image>().SetNativeSize();

                m_HoldingCard.Add(clone);

                // Child 1 carries the drag triggers. tempindex is the temp-card index i, which the
                // drag handlers pass to GetTempCardID and ReleaseTempCard. Every trigger starts
                // disabled.
                EventTrigger stopPageEvent = m_HoldingCard[i].transform.GetChild(1).GetComponent<EventTrigger>();
                int tempindex = i;
                AddEventTrigger(stopPageEvent, () => StartDragHoldingCard(tempindex), EventTriggerType.BeginDrag);
                AddEventTrigger(stopPageEvent, () => DragHoldingCard(tempindex), EventTriggerType.Drag);
                AddEventTrigger(stopPageEvent, () => StopDragHoldingCard(tempindex), EventTriggerType.EndDrag);
                stopPageEvent.enabled = false;
            }
        }

        // Shows the page of the last temp ID read. If that ID is 99 the result is 16, which
        // SwitchPage clamps to 4.
        m_Page = Mathf.FloorToInt((cardId) * 5 / 30f);
        SwitchPage();

        // Only the last card in the list can be dragged, so cards are placed one at a time from
        // the end.
        if (m_HoldingCard.Count > 0)
        {
            m_HoldingCard[m_HoldingCard.Count - 1].transform.GetChild(1).GetComponent<EventTrigger>().enabled = true;
        }
    }

    public float TryToggleHoldingCardVisibility(bool setActive)
    {

        // separate from the first method when spinUI called this the first time
        if (setActive)
        {

            // Opening ends any running map or dress-up duration events and starts the album
            // duration event; closing does the reverse, and the ignore flags keep each event from
            // restarting twice.
            if (Registry.mapDurationActive && !Registry.ignoreMapDurationEnd)
            {
                FlurryStats.Instance.EndTimedEvent("Map_Duration");
                Registry.ignoreMapDurationEnd = true;
            }

            if (Registry.dressupDurationActive)
            {
                FlurryStats.Instance.EndTimedEvent("Dress_Up_Duration");
                Registry.ignoreDressupDurationStart = false;
            }

            FlurryStats.Instance.LogEvent("Card_Album_Duration", true); // start

        }
        else
        {
            FlurryStats.Instance.EndTimedEvent("Card_Album_Duration"); // end

            if (Registry.mapDurationActive && !Registry.ignoreMapDurationStart)
            {
                Registry.ignoreMapDurationStart = true;
                FlurryStats.Instance.LogEvent("Map_Duration", true);
            }

            if (Registry.dressupDurationActive && !Registry.ignoreDressupDurationStart)
            {
                FlurryStats.Instance.LogEvent("Dress_Up_Duration", true);
                Registry.ignoreDressupDurationStart = true;
            }

        }


        // With no holding cards there is nothing to animate, and the returned 0 adds no delay to
        // HideAlbum.
        if (m_HoldingCard.Count == 0)
        {
            return 0;
        }

        // Also returned to HideAlbum, which waits this long for the cards.
        float animationTime = 0.2f;
        for (int i = 0; i < m_HoldingCard.Count; ++i)
        {
            if (m_HoldingCard[i] != null)
            {
                TweenParms tweenTime = new TweenParms();
                tweenTime.Ease(EaseType.EaseInOutSine);
                if (setActive)
                {
                    m_HoldingCard[i].SetActive(setActive);
                    // When the tween ends, drag processing starts pulling the held card toward the
                    // un-offset destination.
                    tweenTime.OnComplete(() =>
                    {
                        holdingCardFreeToMove = true;
                        m_DragTargetPosition = holdingCardDestinationPst.position;
                    });

                    // Cards fan out to the left of the destination: card 0 sits at +150 on x, card
                    // 2 at +110.
                    tweenTime.Prop("position", holdingCardDestinationPst.GetComponent<RectTransform>().position + new Vector3(150 - 20 * i, 0, 0));
                    lastCardId = i;
                }
                else
                {
                    holdingCardFreeToMove = false;
                    // Hiding drops each card 500 units below where it is now.
                    tweenTime.Prop("position", m_HoldingCard[i].transform.position - Vector3.up * 500);
                }

                HOTween.To(m_HoldingCard[i].transform, animationTime, tweenTime);
            }
        }

        // In the album tutorial a finger repeatedly slides from beside the cards to the slot of
        // the last card, starting after one second and taking two seconds per loop.
        if (setActive && Registry.tutorialStateAlbum == 1)
        {

            Transform hlpFinger = transform.FindChild("help-finger");

            if (hlpFinger)
            {
                hlpFinger.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);

                hlpFinger.gameObject.SetActive(true);
                hlpFinger.transform.position = holdingCardDestinationPst.GetComponent<RectTransform>().position + new Vector3(200, 0);
                hlpFinger.SetAsLastSibling();

                TweenParms tmb = new TweenParms();
                tmb.Loops(9999, LoopType.Restart);
                tmb.Delay(1f);

                GameObject obj = GetFirstEmptySlotObject(lastCardId);
                if (obj) {
                    Debug.Log(obj.transform.position);
                    tmb.Prop("position", obj.transform.position + new Vector3(30, 0));
                    HOTween.To(hlpFinger.transform, 2f, tmb);
                } else {
                    Debug.Log("CANT FIND");
                }

            }

        }

        return animationTime;
    }

    /// <summary>
    /// Runs once after each placement; when the last holding card is gone it plays the completion
    /// effect and arms auto-close.
    /// </summary>
    IEnumerator AllCardsPlaced()
    {
        if (m_HoldingCard.Count == 0)
        {
            allCardsCollected = true;
            m_GUIRoot.transform.Find("GameObject/ParticlesExplosion2").gameObject.SetActive(true);
            Sounds._Instance.PlayHappydAudio();

            ToggleAutoCloseWithActiveCard(true);
        }

        yield return null;
    }

    /// <summary>
    /// Each frame, moves the dragged card toward m_DragTargetPosition. Once m_Apply is set, the
    /// target becomes the slot, and the card is placed when it comes within 10 units.
    /// </summary>
    private void ProcessDragPosition(int index)
    {
        if (index >= m_HoldingCard.Count)
            return;

#region Position update
        if (m_HoldingCard[index] != null && m_HoldingCard[index].activeSelf)
        {
            m_HoldingCard[index].transform.position = Vector3.MoveTowards(m_HoldingCard[index].transform.position, m_DragTargetPosition, GetSpeed(m_HoldingCard[index].transform.position, m_DragTargetPosition));
        }
#endregion
        if (m_Apply)
        {
            m_DragTargetPosition = m_TargetObject.transform.position;
            if (Vector3.Distance(m_HoldingCard[index].transform.position, m_DragTargetPosition) < 10.0f)
            {
                // Placing a card ends the album tutorial and removes the finger.
                Registry.tutorialStateAlbum = 0;

                Transform hlpFinger = transform.FindChild("help-finger");

                if (hlpFinger)
                {
                    HOTween.Kill(hlpFinger);
                    hlpFinger.gameObject.SetActive(false);
                }

            int emptySlotID = GetFirstEmptySlotID();

            // Clears the card's trigger entries so it takes no more events before it is destroyed.
            m_HoldingCard[index].transform.GetChild(1).GetComponent<EventTrigger>().delegates.Clear();
            m_Apply = false;
            // Copies the held card's sprite into the slot and saves the card's ID under that slot
            // index.
            m_Images[emptySlotID].sprite = m_HoldingCard[index].transform.GetChild(0).GetComponent<Image>().sprite;
            m_Images[emptySlotID].SetNativeSize();

            CardSaving.GetInstance().SetCardID(emptySlotID, CardSaving.GetInstance().GetTempCardID(m_CurrentlyDragging));
            
            Destroy(m_HoldingCard[index]);


                // Because only the last card's trigger is enabled, the card being placed is always
                // the last list entry.
                m_HoldingCard.RemoveAt(m_HoldingCard.Count - 1);

                // after all is done, we set next card to be draggable
                if (m_HoldingCard.Count > 0)
                {
                    m_HoldingCard[m_HoldingCard.Count - 1].transform.GetChild(1).GetComponent<EventTrigger>().enabled = true;
                }

                StartCoroutine(AllCardsPlaced());

                // reset
                m_DragTargetPosition = m_InitHoldCardPosition;

                m_TargetObject.GetComponent<Image>().color = m_InitColor;
                m_Images[emptySlotID].transform.parent.Find("Background").gameObject.SetActive(true);
                m_Images[emptySlotID].transform.parent.Find("Empty").gameObject.SetActive(false);
                m_Images[emptySlotID].transform.parent.Find("Icon").GetComponent<Image>().color = Color.white;



                GameObject particlesEffect = m_Images[emptySlotID].transform.parent.Find("ParticlesExplosion2").gameObject;

                // Turning the particles off before on replays them even when they are still
                // active.
                if (particlesEffect.activeSelf)
                {
                    particlesEffect.SetActive(false);
                }

                particlesEffect.SetActive(true);

                addedCardId.Add(emptySlotID);

                m_TargetObject.transform.Find("Selected").gameObject.SetActive(false);

        
                Sounds._Instance.PlayHappydAudio();
                Sounds._Instance.PlayButtonPressedAudio();
                // Removes the placed card from the saved temp list, once the slot has been
                // written.
                CardSaving.GetInstance().ReleaseTempCard(m_CurrentlyDragging);
            }
        }
    }

    /// <summary>
    /// Eases the page strip toward m_ScrollPosition and snaps it exactly once it is within 10
    /// units.
    /// </summary>
    private void ProcessPagePosition()
    {
        if (m_SwitchingPage)
        {
            Vector3 from = m_ScrollObject.GetComponent<RectTransform>().anchoredPosition3D;
            m_ScrollObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.MoveTowards(from, m_ScrollPosition, GetSpeed(from, m_ScrollPosition));

            if (Vector3.Distance(from, m_ScrollPosition) < 10.0f)
            {
                m_ScrollObject.GetComponent<RectTransform>().anchoredPosition3D = m_ScrollPosition;
                m_SwitchingPage = false;
            }
        }
    }

    // get speed for dragging
    private float GetSpeed(Vector3 t, Vector3 t2)
    {
        // Each frame the step is ten times the remaining distance times deltaTime, but at least 80
        // units per second. At 0.016 s per frame, 500 units away gives 80 per frame, while 5 units
        // away gives the minimum of 1.28.
        float hypotenuse = Vector3.Distance(t, t2) * Time.deltaTime * 10;

        float v = Mathf.Clamp(hypotenuse, 80.0f * Time.deltaTime, float.MaxValue);
        return v;

    }

    /// <summary>
    /// The single place that applies m_Page: it clamps the page to 0..4, highlights that page's
    /// indicator, sets the scroll target and the background colour.
    /// </summary>
    void SwitchPage()
    {
        for (int i = 0; i < 5; ++i)
        {
            m_GUIRoot.transform.Find("Pages/Page" + i + "/Page" + i).gameObject.SetActive(false);
        }

        m_Page = Mathf.Clamp(m_Page, 0, 4);

        m_GUIRoot.transform.Find("Pages/Page" + m_Page + "/Page" + m_Page).gameObject.SetActive(true);

        // Page 0 rests at x 3152, page 2 at 0 and page 4 at -3152, one 1576-unit page width apart.
        m_ScrollPosition = new Vector3(3152 - m_Page * 1576, 0);

        m_GUIRoot.transform.Find("Color").GetComponent<Image>().color = m_Colors[m_Page];

        // force switch
        m_SwitchingPage = true;
    }

    /// <summary>
    /// Even empty slots load a sprite, using ID 99. Filled slots hide "Empty", while empty slots
    /// hide "Background" instead.
    /// </summary>
    void InitCards()
    {
        bool foundUnseenCard = false;
        for (int i = 0; i < 30; i++)
        {
            int cardId = CardSaving.GetInstance().GetCardID(i);

            m_Images[i].sprite = Resources.Load<SpriteRenderer>("Textures/CardAlbum/Card" + cardId).sprite;
            m_Images[i].SetNativeSize();

            if (cardId != 99)
            {
                m_Images[i].color = Color.white;
                m_Images[i].transform.parent.Find("Empty").gameObject.SetActive(false);

            } else
                {
                m_Images[i].transform.parent.Find("Background").gameObject.SetActive(false);

            }

            // Same first-empty-slot page rule as EnableCall; Start later overrides it in
            // FindAllHoldingCards.
            if (cardId == 99 && !foundUnseenCard) // is empty
            {
                foundUnseenCard = true;
                m_Page = Mathf.FloorToInt(i * 5 / 30f);
            }
        }
    }

    /// <summary>
    /// The target slot's colour, saved by GetFirstEmptySlotObject and restored after placement.
    /// </summary>
    private Color m_InitColor;
    private GameObject m_TargetObject;

    /// <summary>
    /// Returns the slot whose index equals the temp card's ID, for customIndex or for the card
    /// being dragged when customIndex is -1. It also records that slot's colour.
    /// </summary>
    private GameObject GetFirstEmptySlotObject(int customIndex = -1)
    {
        int emptySlotID = CardSaving.GetInstance().GetTempCardID(customIndex == -1 ? m_CurrentlyDragging : customIndex);

        m_InitColor = m_GUIRoot.transform.Find("Images/Parent/Image" + emptySlotID).GetComponent<Image>().color;
        return m_GUIRoot.transform.Find("Images/Parent/Image" + emptySlotID).gameObject;
    }

    private int GetFirstEmptySlotID()
    {
        return CardSaving.GetInstance().GetTempCardID(m_CurrentlyDragging);
    }

    /// <summary>
    /// Compares where the swipe left the strip with the current page's rest x. On page 1, with rest
    /// x 1576, a release at 1400 goes to the next page. An exact match stays put.
    /// </summary>
    public void OnStopSwitchinPage()
    {
        float pos = m_ScrollObject.GetComponent<RectTransform>().anchoredPosition3D.x;

        if (pos < 3152 - m_Page * 1576)
        {
            NextPage();
        }
        else if (pos > 3152 - m_Page * 1576)
        {
            PrevPage();
        }
    }

    public void NextPage()
    {
        Sounds._Instance.PlayAlbumSwitchPage();
        m_Page++;
        m_Page = Mathf.Clamp(m_Page, 0, 4);
        SwitchPage();
    }

    public void PrevPage()
    {
        Sounds._Instance.PlayAlbumSwitchPage();
        m_Page--;
        m_Page = Mathf.Clamp(m_Page, 0, 4);
        SwitchPage();
    }

    /// <summary>
    /// Any ID is accepted here because SwitchPage clamps it.
    /// </summary>
    public void SetPage(int ID, bool sound = true)
    {
        if (sound)
        {
            Sounds._Instance.PlayAlbumSwitchPage();
            Sounds._Instance.PlayAlbumSwitchPageButton();
        }
        m_Page = ID;
        SwitchPage();
    }

    /// <summary>
    /// Page colours indexed 0..4, used for the background and the slot tints.
    /// </summary>
    public Color[] m_Colors;

    /// <summary>
    /// Set when a drag comes close enough to the slot; ProcessDragPosition then completes the
    /// placement.
    /// </summary>
    private bool m_Apply = false;
    private Vector3 m_DragTargetPosition = Vector3.zero;
    private Vector3 m_InitHoldCardPosition = Vector3.zero;


    /// <summary>
    /// Offset from the card to the grab point, so the card does not jump under the pointer.
    /// </summary>
    private Vector3 m_MouseStartPosition = Vector3.zero;
    private bool m_Dragging = false;

    public void StartDragHoldingCard(int index)
    {
        ToggleAutoCloseWithActiveCard();

        m_CurrentlyDragging = index;

        // Turns silently to the page of the card's slot, since each page holds six slots.
        int colorID = GetFirstEmptySlotID() / 6;
        SetPage(colorID, false);

        m_TargetObject = GetFirstEmptySlotObject();
        m_TargetObject.transform.Find("Selected").gameObject.SetActive(true);

        m_Dragging = true;
        Vector3 iconWorldPos = m_HoldingCard[index].GetComponent<RectTransform>().position;
        Vector3 mouseWorldPos = m_UICamera.ScreenToWorldPoint(Input.mousePosition);
        m_MouseStartPosition = mouseWorldPos - iconWorldPos;

        // The drag's start point, used both for the snap test and as the return point.
        m_InitHoldCardPosition = iconWorldPos;

    }

    public void DragHoldingCard(int index)
    {
        if (m_Dragging)
        {
            Vector3 mousePos = m_UICamera.ScreenToWorldPoint(Input.mousePosition);
            m_DragTargetPosition = mousePos - m_MouseStartPosition;

            // Snaps once the remaining distance to the slot is under half the distance travelled
            // from the start. With 300 units travelled and 100 left, 400 < 600 passes; with 200
            // travelled and 200 left, 800 < 400 fails. m_Dragging then turns off, so later drag
            // events are ignored.
            if (Vector3.Distance(m_TargetObject.transform.position, m_HoldingCard[m_CurrentlyDragging].transform.position) * 4 < Vector3.Distance(m_HoldingCard[m_CurrentlyDragging].transform.position, m_InitHoldCardPosition) * 2)
            {
                m_Apply = true;
                m_Dragging = false;
            }
        }
    }

    public void StopDragHoldingCard(int index)
    {
        // Same test on release: passing sends the card into its slot, failing sends it back to the
        // start.
        if (Vector3.Distance(m_TargetObject.transform.position, m_HoldingCard[m_CurrentlyDragging].transform.position) * 4 < Vector3.Distance(m_HoldingCard[m_CurrentlyDragging].transform.position, m_InitHoldCardPosition) * 2)
        {
            m_Apply = true;
        }
        else
        {
            // return back
            m_DragTargetPosition = m_InitHoldCardPosition;

        }

        m_Dragging = false;

        m_TargetObject.transform.Find("Selected").gameObject.SetActive(false);
    }

    GameObject m_GUIRoot = null;
    GameObject m_TempCard = null;
    GameObject m_ScrollObject = null;
    GameObject m_ImageSource = null;

    Camera m_UICamera = null;

    public int m_Page = 0;
    Vector3 m_ScrollPosition = Vector3.zero;
    bool m_SwitchingPage = false;

    /// <summary>
    /// levelId is the one-based slot number. If that slot's card is already waiting in the bag, the
    /// slot's particles replay as a hint and no popup opens.
    /// </summary>
    void EmptyCardSlotClick(Button btn, int levelId)
    {
        List<int> cardInBag = CardSaving.GetInstance().GetAllTempCardIDs();

        if (cardInBag.Contains(levelId - 1))
        {
            GameObject particlesEffect = m_Images[levelId - 1].transform.parent.Find("ParticlesExplosion2").gameObject;

            if (particlesEffect.activeSelf)
            {
                particlesEffect.SetActive(false);
            }

            particlesEffect.SetActive(true);

            return;
        }


        if (albumPopUpUI == null)
            albumPopUpUI = transform.Find("album?-popup").GetComponent<AlbumPopUpUI>();

        // find the level that rewards this card
        for (int i = 0; i < 100; i++)
        {
            // Scans levels 1 to 100 for one whose reward string has a second space-separated token
            // starting with "card" and a number after its fifth character that equals the slot
            // number; levelId then becomes that level. The default "A crys_999" never matches.
            string testLevelCard = Settings.getGameData("level_" + (i + 1) + "_finish_full_stars_berries_and_item_rewards", "A crys_999");
            string checkTestLevelCard = testLevelCard.Split(' ')[1];

            if (checkTestLevelCard.Substring(0, 4) == "card")
            {
                if (int.Parse(checkTestLevelCard.Substring(5)) == levelId)
                {
                    levelId = i + 1;
                    break;
                }
            }
        }
        
        // If no level matched, the popup receives the slot number itself.
        albumPopUpUI.ShowPopUp(btn.transform.position, levelId);
    }

    public void OpenAlbum(float delay)
    {
        m_GUIRoot.transform.Find("album-cover").gameObject.SetActive(true);
        RectTransform outRTransform = m_GUIRoot.transform.parent.Find("card-album-out-screen-pst").GetComponent<RectTransform>();

        // Moves the off-screen marker to x -2380 and places the panel there before tweening it to
        // 0 over 0.8 seconds.
        outRTransform.anchoredPosition = new Vector2(-2380, 0);
        GetComponent<RectTransform>().anchoredPosition = outRTransform.anchoredPosition;


        cardAlbumIsOpen = true;

        TweenParms rotationSlide = new TweenParms();
        rotationSlide.Prop("anchoredPosition", new Vector2(0, 0));
        rotationSlide.Delay(delay);
        rotationSlide.Ease(EaseType.EaseInSine);
        // The cover rotation and the holding cards start only once the slide has finished.
        rotationSlide.OnComplete(() =>
        {
            albumOpen.enabled = true;
            albumOpen.Reset();


            TryToggleHoldingCardVisibility(true);
        });

        HOTween.To(GetComponent<RectTransform>(), 0.8f, rotationSlide);
    }

    // album hide / show magic
    public void HideAlbum()
    {
        // Starts the cover's closing rotation and moves the holding cards away before the panel
        // slides out.
        albumClose.enabled = true;
        albumClose.Reset();

        // try hide cards with animation--------
        float cardAnimLength = TryToggleHoldingCardVisibility(false);

        // -----------------------------hide album
        TweenParms rotationSlide = new TweenParms();
        RectTransform outRTransform =
            m_GUIRoot.transform.parent.Find("card-album-out-screen-pst").GetComponent<RectTransform>();
        rotationSlide.Prop("localPosition", outRTransform.localPosition);
        rotationSlide.Ease(EaseType.EaseInSine);
        rotationSlide.Delay(albumClose.duration);
        //delay for cards to finish animation
        rotationSlide.Delay(cardAnimLength);

        // actually set card album panel to inactive
        rotationSlide.OnComplete(() =>
        {
            gameObject.SetActive(false);

            FinishUI.ignoreAllButtons = false;
        });
        HOTween.To(GetComponent<RectTransform>(), 0.6f, rotationSlide);

        // Re-enables the VCButtonBase on "NextB", if that object exists.
        GameObject clcIndc1 = GameObject.Find("NextB");

        if (clcIndc1)
            clcIndc1.GetComponent<VCButtonBase>().enabled = true;
    }
}
