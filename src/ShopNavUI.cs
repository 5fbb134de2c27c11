/*
 * Drives the arrow buttons and the toggle button that move the active pony left or right. A press
 * runs MoveLeft or MoveRight, which move the pony through its PonyCtrl, grow the opposite arrow
 * with its TweenScale, and switch the lives display and the map animators; the pressed arrow
 * shrinks to zero. ReactivateNavigationIcons then scales the toggle button's child images to match
 * the pony's m_Dir. The static ignoreBtn and the Registry analytics flags are shared by all
 * instances.
 */
using UnityEngine;

public class ShopNavUI : MonoBehaviour
{
    public ButtonType type;

    /// <summary>
    /// Static, so setting it blocks MoveToSector on every instance at once.
    /// </summary>
    public static bool ignoreBtn = false;

    // Reference Events
    public MainMenuUI mainMenuCntr;
    /// <summary>
    /// Found by scene object name in Awake when not assigned; every move and icon update reads the
    /// active pony through it.
    /// </summary>
    CharacterSelection charSelect;

    // Popup sector Tween
    public TweenScale rightBtnTween;
    public TweenScale leftBtnTween;
    /// <summary>
    /// Starts as this object's own TweenScale; ToggleMoveToSector repoints it at the left or right
    /// arrow's tween before shrinking that arrow.
    /// </summary>
    public TweenScale myTween;

    // Popup sector Objects
    public GameObject leftBtn;
    public GameObject rightBtn;
    public GameObject toggleBtn;

    //sparks sound
    public AudioSource mapSparksAudio;

    //Init Objects
    void Awake()
    {
        if (!charSelect)
            charSelect = GameObject.Find("CharacterSelection").GetComponent<CharacterSelection>();

        if (!mainMenuCntr)
            mainMenuCntr = GameObject.Find("MainMenuUI").GetComponent<MainMenuUI>();

        if (leftBtn)
            leftBtnTween = leftBtn.GetComponent<TweenScale>();
        if (rightBtn)
            rightBtnTween = rightBtn.GetComponent<TweenScale>();
        myTween = GetComponent<TweenScale>();

        // In the beginning tutorial state the right arrow deactivates itself as soon as it wakes.
        if (Registry.tutorialState == (int)Registry.TutotrialStates.BeginningState && type == ButtonType.arrowRight)
            gameObject.SetActive(false);
    }

    //Func
    void Start()
    {
        ReactivateNavigationIcons(MoveDirection.Left);
    }

    public void ToggleMoveToSector()
    {
        // Outside the beginning tutorial state the button stops taking presses after the first
        // one.
        if (Registry.tutorialState != (int)Registry.TutotrialStates.BeginningState)
            GetComponent<UnityEngine.UI.Button>().enabled = false;

        // Check the direction of the pony
        PonyCtrl activeCtrl = charSelect.GetActivePony().GetComponent<PonyCtrl>();
        MoveDirection dir = activeCtrl.m_Dir;

        // Follows the pony's current facing: Left runs MoveLeft and shrinks the left arrow;
        // anything else runs MoveRight and shrinks the right arrow.
        if (dir == MoveDirection.Left)
        {
            myTween = leftBtnTween;
            MoveLeft();
        }
        else
        {
            myTween = rightBtnTween;
            MoveRight();
        }

        ReactivateNavigationIcons(MoveDirection.Left);



        // Start scaling
        myTween.from = new Vector3((dir == MoveDirection.Left) ? -1 : 1, 1, 1);
        myTween.to = Vector3.zero;
        myTween.enabled = true;
        myTween.Reset();
    }

    void ReactivateNavigationIcons(MoveDirection forcedir)
    {
        // Check the direction of the pony
        PonyCtrl activeCtrl = charSelect.GetActivePony().GetComponent<PonyCtrl>();
        MoveDirection dir = activeCtrl.m_Dir;
        Transform tMark = toggleBtn.transform.Find("img1");
        Transform tEmark = toggleBtn.transform.Find("img2");
        Transform tHasNew = toggleBtn.transform.Find("mark-new-dress");

        if (tMark != null && tEmark != null && tHasNew != null)
        {
            // Every call in this class passes Left, so the icons follow m_Dir. With the pony
            // facing Right, img1 and the new-dress mark grow from zero while img2 shrinks; facing
            // Left does the reverse.
            if (forcedir == MoveDirection.Left)
            {

                Scale(tHasNew, (activeCtrl.m_Dir == MoveDirection.Right));
                Scale(tMark, (activeCtrl.m_Dir == MoveDirection.Right));
                Scale(tEmark, (activeCtrl.m_Dir == MoveDirection.Left));
            }
            else
            {

                Scale(tHasNew, (forcedir == MoveDirection.Right));
                Scale(tMark, (forcedir == MoveDirection.Right));
                Scale(tEmark, (forcedir == MoveDirection.Left));

            }
        }
    }

    /// <summary>
    /// Restarts the child's TweenScale between zero and one; t must carry a TweenScale, or the null
    /// result throws.
    /// </summary>
    public void Scale(Transform t, bool up)
    {
        TweenScale ts = t.GetComponent<TweenScale>();
        ts.from = (up ? Vector3.zero : Vector3.one);
        ts.to = (up ? Vector3.one : Vector3.zero);
        ts.Reset();
        ts.enabled = true;
    }

    public void MoveToSector()
    {
        // A tween that is already running, or the shared ignoreBtn flag, drops repeated presses.
        if (myTween.enabled || ignoreBtn)
            return;


        // Check the direction
        myTween.from = new Vector3((type == ButtonType.arrowLeft) ? -1 : 1, 1, 1);
        myTween.to = Vector3.zero;
        myTween.enabled = true;
        myTween.Reset();

        // Disable component
        Invoke("Disable", 0.3f);

        switch (type)
        {
            case ButtonType.arrowLeft:
                MoveLeft();
                break;
            case ButtonType.arrowRight:
                MoveRight();
                break;
        }
        ReactivateNavigationIcons(MoveDirection.Left);
    }

    /* audio sound of sparks */
    void ToggleMapSparksAudio()
    {
        // check if map is shown after it became visible
        // and check if it was the initial time of activation
        // (to avoid flurry spamming)
        if(leftBtn && leftBtn.activeSelf) 
        {
            // Starts the timed Map_Duration event only once, guarded by a Registry flag shared by
            // all instances.
            if(!Registry.ignoreMapDurationStart) 
            {
                FlurryStats.Instance.LogEvent("Map_Duration", true);
                Registry.ignoreMapDurationStart = true;
            }
            Registry.mapDurationActive = true;
        }
            
        
        if (mapSparksAudio)
            mapSparksAudio.enabled = !mapSparksAudio.enabled;
    }

    void Disable()
    {
        // Disable component
        gameObject.SetActive(false);
    }

    void MoveLeft()
    {
        // we should only do this when we really go to the select scene
        LevelSelection.instance.EnableMapAnimators(false);

        //signal animation if in map already
        GameObject.Find("fairy-holder").GetComponent<Animator>().SetBool("dressup", true);

        // Move pony
        charSelect.GetActivePony().GetComponent<PonyCtrl>().ToLeft();

        // Appear RIGHT
        rightBtnTween.from = Vector3.zero;
        rightBtnTween.to = Vector3.one;
        rightBtnTween.Reset();
        rightBtnTween.enabled = true;

        // Runs one second after a left move, against two seconds after a right move.
        Invoke("ToggleMapSparksAudio", 1.0f);

        rightBtn.SetActive(true);

        LivesController.SlowShow(false);

        if (Application.loadedLevelName == "select")
        {
            FlurryStats.Instance.LogEvent("Map_Clicks", "General_Clicks", "Left_Arrow", false);
        }

        //for analytics
        if (!Registry.ignoreMapDurationEnd)
        {
            Registry.ignoreMapDurationEnd = true;
            FlurryStats.Instance.EndTimedEvent("Map_Duration");
        }
        Registry.mapDurationActive = false;
    }
    void MoveRight()
    {

        // we should only do this when we really go to the select scene
        LevelSelection.instance.EnableMapAnimators(true);

        // Past the beginning tutorial state this logs the scroll-right step and enables the
        // tutorial map; only in the beginning state does it reactivate the left arrow.
        if (Registry.tutorialState != (int)Registry.TutotrialStates.BeginningState)
        {

            FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", Registry.TutorialFlurryStates.Scroll_Right.ToString(), false);

            Registry.scene.GetComponent<ShopScene>().EnableTutorialMap();
            GameObject.Find("ShopController").GetComponent<DressUpCategoriesRemake>().DisableTutorialButotnsIgnore(1);
        }
        else
        {
            leftBtn.SetActive(true);
        }

        //signal animation if in map already
        GameObject.Find("fairy-holder").GetComponent<Animator>().SetBool("dressup", false);

        // Move pony
        charSelect.GetActivePony().GetComponent<PonyCtrl>().ToRight();

        // Appear LEFT
        leftBtnTween.from = Vector3.zero;
        leftBtnTween.to = new Vector3(-1f, 1f, 1f);
        leftBtnTween.Reset();
        leftBtnTween.enabled = true;

        LivesController.SlowShow(true);

        Invoke("ToggleMapSparksAudio", 2.0f);

        if (Application.loadedLevelName == "select")
        {
            FlurryStats.Instance.LogEvent("Map_Clicks", "General_Clicks", "Right_Arrow", false);
        }
    }

    /// <summary>
    /// Chooses which way MoveToSector sends the pony and the sign of the shrink tween's starting
    /// scale.
    /// </summary>
    public enum ButtonType
    {
        arrowLeft,
        arrowRight,
    }
}
