/*
 * Keeps a map pin and its two child images inside a horizontal band of the level-select map, and
 * scrolls the map to the current level or starts that level when the pin is tapped. Update
 * compares the pin's x against bounds that follow the parent's offset. When the pin leaves the
 * band, both images are detached onto the grandparent and rotated sideways. When it returns past a
 * small margin, they are reattached and straightened. outWasAtMin holds this state, and
 * ScrollMapToPin branches on it. TryMovePinHorizontal restarts a looping up-and-down bob tween
 * whenever the pin crosses yToStartMoveOnXAxis.
 */
using UnityEngine;

public class PonyPin : MonoBehaviour
{
    /// <summary>
    /// 0 means the images are attached to the pin. 1 means they were detached at the min bound and
    /// 2 means at the max bound; any non-zero value also makes ScrollMapToPin scroll the map
    /// instead of loading a level.
    /// </summary>
    public int outWasAtMin;
    private GameObject pinBorderImg; 
    private GameObject pinPonyImg; 

    private TweenRotation tweenOutScreen;
    private Vector3 scrollableContentPstOnStart;

    public GameObject scrollableContent;
    public UnityEngine.UI.ScrollRect myScrollRect;

    private float startBtnX;

    private float minX = -6670;
    private float maxX = -5520;

    public static PonyPin instance;
    float numb1 = 6093; //the x pst of pony when we load the scene
    /// <summary>
    /// Tracks which side of yToStartMoveOnXAxis the bob tween was last started on: true means
    /// below, false means at or above.
    /// </summary>
    private bool pinMovOnY;
    /// <summary>
    /// Id of the running bob tween, so it can be killed before a new one is started.
    /// </summary>
    private string myTweener;

    public float amplitudePinBackInside = 0.2f;

    private float yToStartMoveOnXAxis = 380;

    public float deltaXFocusLevel = 5;

    public float minLocalPstX
    {
        get
        {
            // Shifts the fixed bound by how far the parent has moved from numb1. For example, a
            // parent at x 6593 is 500 past numb1, which gives -6670 - 500 = -7170.
            return minX - (transform.parent.localPosition.x - numb1);
        }
    }

    public float maxLocalPstX
    {
        get
        {
            return maxX - (transform.parent.localPosition.x - numb1);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The pin-img child also carries the TweenRotation that swings the images sideways, cached
        // below as tweenOutScreen.
        pinBorderImg = transform.FindChild("pin-img").gameObject;
        pinPonyImg = transform.FindChild("pin-head").gameObject;

        if (Application.loadedLevelName == "select")
        {
            PonyPin.instance = this;

            // Forcing bypasses the pinMovOnY check, so the bob starts on the first frame whichever
            // side of the threshold the pin is on.
            this.TryMovePinHorizontal(true);

            if (Registry.tutorialState != 0)
            {
                Transform tut1 = pinBorderImg.transform.FindChild("3d_sprite");
                Transform tut2 = pinPonyImg.transform.FindChild("3d_sprite");
                tut1.gameObject.SetActive(false);
                tut2.gameObject.SetActive(false);
            }
        }

        tweenOutScreen = pinBorderImg.GetComponent<TweenRotation>();
        // Stored so ScrollMapToPin can build its target from it; the x is overwritten there before
        // use.
        scrollableContentPstOnStart = scrollableContent.transform.localPosition;

        // x of the first level button, the reference point that each level's x is measured against
        // when scrolling.
        startBtnX = scrollableContent.transform.Find("level-buttons").transform.GetChild(0).transform.localPosition.x;
    }

    public void TryMovePinHorizontal(bool force = false)
    {
        if (transform.localPosition.y >= yToStartMoveOnXAxis)
        {
            // Only the first frame after crossing upward, or a forced call, restarts the tween;
            // otherwise the running bob is kept.
            if (pinMovOnY || force)
            {
                if (myTweener != null)
                {
                    Holoville.HOTween.HOTween.Kill(myTweener);
                    Debug.Log("TWEEN KILL" + Holoville.HOTween.HOTween.Kill(myTweener));
                }

                Holoville.HOTween.TweenParms hp = new Holoville.HOTween.TweenParms();
                // The target is the current position plus 25 on y, so restarting also rebases the
                // bob on wherever the pin is now.
                hp.Prop("localPosition", transform.localPosition + (new Vector3(0, 25, 0)));
                hp.Ease(Holoville.HOTween.EaseType.EaseInBack);
                hp.Loops(-1, Holoville.HOTween.LoopType.Yoyo);
                myTweener = Holoville.HOTween.HOTween.To(transform, 0.75f, hp).id;
                pinMovOnY = false;
                Debug.Log("DONE");
            }
        }

        // With force, exactly one of the two branches starts a tween, because y is either at or
        // above the threshold or below it.
        if (!pinMovOnY || force)
        {
            if (transform.localPosition.y < yToStartMoveOnXAxis)
            {
                pinMovOnY = true;

                if (myTweener != null)
                {
                    Holoville.HOTween.HOTween.Kill(myTweener);
                    Debug.Log("TWEEN KILL" + Holoville.HOTween.HOTween.Kill(myTweener));
                }

                Holoville.HOTween.TweenParms hp = new Holoville.HOTween.TweenParms();
                hp.Prop("localPosition", transform.localPosition + (new Vector3(0, 25, 0)));
                hp.Ease(Holoville.HOTween.EaseType.EaseInBack);
                hp.Loops(-1, Holoville.HOTween.LoopType.Yoyo);
                myTweener = Holoville.HOTween.HOTween.To(transform, 0.75f, hp).id;
            }
        }
    }

    void Update()
    {
        if (outWasAtMin == 0)
        {
            Vector3 newPst = transform.localPosition;
            newPst.x = Mathf.Clamp(transform.localPosition.x, minLocalPstX, maxLocalPstX);

            // The position differs from its clamp only when the pin is outside [min, max].
            if (newPst != transform.localPosition)
            {
                // Parenting to the pin's parent lets newPst, a local position in that space, be
                // applied directly. Reparenting to the grandparent then keeps that world position,
                // so the images stay pinned to the edge while the pin moves on.
                pinPonyImg.transform.SetParent(transform.parent); //set parent from global
                pinPonyImg.transform.localPosition = newPst; //set its global
                pinPonyImg.transform.SetParent(transform.parent.parent); //take parent back but now with its new local pst

                pinBorderImg.transform.SetParent(transform.parent); //set parent from global
                pinBorderImg.transform.localPosition = newPst; //set its global
                pinBorderImg.transform.SetParent(transform.parent.parent); //take parent back but now with its new local pst

                Vector3 v3 = pinPonyImg.transform.localPosition;

                // Rotating starts from the current angle, so an unfinished rotation continues
                // without a jump.
                tweenOutScreen.from = tweenOutScreen.transform.localEulerAngles;

                if (newPst.x == minLocalPstX)
                {
                    tweenOutScreen.to = new Vector3(0, 0, -90);
                    outWasAtMin = 1;
                }

                if (newPst.x == maxLocalPstX)
                {
                    tweenOutScreen.to = new Vector3(0, 0, 90);
                    outWasAtMin = 2;
                }

                tweenOutScreen.enabled = true;
                tweenOutScreen.Reset();

                // Puts the pony image back where it was before the rotation tween was reset.
                pinPonyImg.transform.localPosition = v3;
            }
        }
        else
        {
            Vector3 newPst = transform.localPosition;
            // The pin must come back inside the band by amplitudePinBackInside before the images
            // reattach. This keeps the state from flipping every frame right at a bound; for
            // example, with a min of -6670 and 0.2, the pin has to reach -6669.8.
            newPst.x = Mathf.Clamp(transform.localPosition.x, minLocalPstX + amplitudePinBackInside, maxLocalPstX - amplitudePinBackInside);

            if (transform.localPosition.x == newPst.x)
            {
                // The images keep their world positions when reparented, and are then zeroed onto
                // the pin.
                pinPonyImg.transform.SetParent(transform);
                pinBorderImg.transform.SetParent(transform);

                pinPonyImg.transform.localPosition = Vector3.zero;
                outWasAtMin = 0;

                tweenOutScreen.from = tweenOutScreen.transform.localEulerAngles;
                tweenOutScreen.to = new Vector3(0, 0, 0);

                tweenOutScreen.enabled = true;
                tweenOutScreen.Reset();

                pinBorderImg.transform.localPosition = Vector3.zero;
            }
        }
    }

	public void ScrollMapToPin()
    {
        if (outWasAtMin == 0)
        {
            // A stored coroutine means a level load is already under way, so repeated taps do not
            // start a second one.
            if (transform.parent.parent.parent.parent.GetComponent<LevelSelection>().levelCoroutine == null)
            {
                if (Registry.tutorialState == 0 || Registry.tutorialState == 7)
                {
                    int levelToSendFlurry = Registry.currentLevel;
                    if (Registry.tutorialState == 7)
                        levelToSendFlurry = 3;
                    transform.parent.parent.parent.parent.GetComponent<LevelSelection>().levelCoroutine = transform.parent.parent.parent.parent.GetComponent<LevelSelection>().StartCoroutine(transform.parent.parent.parent.parent.GetComponent<LevelSelection>().LoadLevel(levelToSendFlurry, 0f, false));
                }
            }
        }
        else
        {
            if (!LevelSelection.instance.myScrollRect.enabled)
                return;
            scrollableContentPstOnStart.x = 14200;

            int index = Registry.currentLevel;
            // -1 means no temporary level is set, and the current level is used.
            if(Registry.tempCurrentLevelForChestsInMap != -1)
            {
                index = Registry.tempCurrentLevelForChestsInMap;
            }

            index = Mathf.Clamp(index, 1, 100);

            // The scene must contain an object named lvl followed by the clamped index.
            Transform t = GameObject.Find("lvl" + index).transform;
            // Deceleration is kept low while the tween runs and restored to 0.135 when the tween's
            // step completes.
            myScrollRect.decelerationRate = 0.005f;
            Holoville.HOTween.TweenParms hp = new Holoville.HOTween.TweenParms();
            hp.OnStepComplete(delegate() { myScrollRect.decelerationRate = 0.135f; });
            // Moves the content so the chosen level lands where the first button sits, plus
            // deltaXFocusLevel. For example, 14200 + (100 - 2100 + 5) = 12205 for a first button
            // at x 100 and a level at 2100.
            Vector3 targetLocalPst = scrollableContentPstOnStart + new Vector3(startBtnX - t.localPosition.x + deltaXFocusLevel, 0, 0);
            targetLocalPst.x = Mathf.Clamp(targetLocalPst.x, -13793, 13793);
            hp.Prop("localPosition", targetLocalPst);
            Holoville.HOTween.HOTween.To(scrollableContent.transform, 0.5f, hp);
        }
    }


}
