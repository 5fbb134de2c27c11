/*
 * A Unity UI prize wheel that the player either drags or starts with a spin button, then tweens
 * with HOTween onto a prize picked by configured weights. Pointer down and up only switch tracking
 * on and off. FixedUpdate does the actual drag rotation and records the per-step deltas. On
 * release, CalcSpin uses their average for the spin direction and their count for the spin length.
 * When the wheel settles, SpinFinished grants the prize in elementToSpin and unlocks the close
 * button again. The checkInput and circleIsSpinning flags gate every entry point. When no free
 * spin is left (bonusDay 0), the button instead unlocks a spin through a rewarded ad or a gem
 * payment.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Holoville.HOTween;


public class ShopSpinCircle : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    /// <summary>
    /// Overwritten with the chosen prize's angle at every spin, so 225 only holds until the first
    /// spin.
    /// </summary>
    public float angleToSpin = 225f;
    /// <summary>
    /// Last pointer position relative to circleCenter, in screen pixels. FixedUpdate compares it
    /// with the current position so that frames without movement are skipped.
    /// </summary>
    Vector3 mousePstBefore = Vector3.zero;
    /// <summary>
    /// Holds up to the 10 most recent per-step rotation deltas. The sign of their average picks the
    /// spin direction, and their count adds extra turns.
    /// </summary>
    List<float> dragSpeedStack = new List<float>();
    /// <summary>
    /// Eight slots set 45 degrees apart. Each angle is the wheel z rotation the spin lands on, and
    /// the index order matches lotteryElementsProbabilities. Two slots read the same surprise chest
    /// key, so they get equal weights and together double that prize's chance.
    /// </summary>
    public SpinLotteryElement[] lotteryElements = new SpinLotteryElement[8]
    {
        new SpinLotteryElement (){
            type = SpinLotteryElement.ElementType.Dressup,
            probabilityNameInPlist = "dailySpinProbability_DressUp"
        },
        new SpinLotteryElement () {
            angle = 45f,
            type = SpinLotteryElement.ElementType.Strawberies100,
            probabilityNameInPlist = "dailySpinProbability_Strawberies_100"
        },
        new SpinLotteryElement () {
            angle = 90f,
            type = SpinLotteryElement.ElementType.SurpiseChest,
            probabilityNameInPlist = "dailySpinProbability_SurpriseChest"
        },
        new SpinLotteryElement (){
            angle = 135f,
            type = SpinLotteryElement.ElementType.Strawberies200,
            probabilityNameInPlist = "dailySpinProbability_Strawberies_200"
        },
        new SpinLotteryElement (){
            angle = 180f,
            type = SpinLotteryElement.ElementType.SurpiseChest,
            probabilityNameInPlist = "dailySpinProbability_SurpriseChest"
        },
        new SpinLotteryElement (){
            angle = 225f,
            probabilityNameInPlist = "dailySpinProbability_Strawberies_10"
        },
        new SpinLotteryElement (){
            angle = 270f,
            type = SpinLotteryElement.ElementType.MegaPrize,
            probabilityNameInPlist = "dailySpinProbability_MegaPrize"
        },
        new SpinLotteryElement (){
            angle = 315f,
            type = SpinLotteryElement.ElementType.Diamonds,
            probabilityNameInPlist = "dailySpinProbability_Diamonds"
        } };
    /// <summary>
    /// Chosen at the start of each spin by GetRandomElement and read by SpinFinished to decide the
    /// reward.
    /// </summary>
    public SpinLotteryElement elementToSpin;
    public GameObject flyStrawberries;
    public GameObject flyGems;
    public Button closeButton;
    public MenuElementController strawberiesCounter;
    public PopUpsController treasureCntr;
    public DressUpCategoriesRemake dressUpCntr;
    public SpinUIController spinCntr;
    public ShopScene shopScene;
    public Animator spinBtnAnimator;
    public Text megaPrizeText;
    public Text diamondsPrizeText;
    public Image dressupItem;
    /// <summary>
    /// Shown in the dressup slot when SetDressupWinItem finds no unowned dressup to offer.
    /// </summary>
    public Sprite berryImgIfNoMoreDressupLeft;

    // randomanoe collectable dressup
    int winCatId = -1;
    /// <summary>
    /// Both ids are -1 when no dressup is available. They are picked before the spin, so the item
    /// on the wheel is the one that gets awarded.
    /// </summary>
    int winElId = -1;

    /// <summary>
    /// Computed once in Awake and never updated. Every pointer position is taken relative to it.
    /// </summary>
    Vector3 circleCenter;
    public bool checkInput;
    float spinStart;
    /// <summary>
    /// True from CalcSpin until the end of SpinFinished. While it is set, drags and button spins
    /// are ignored.
    /// </summary>
    bool circleIsSpinning = false;

    /// <summary>
    /// Raw weights read by LoadProbabilitiesFromPlist. They need not add up to 1.
    /// </summary>
    float[] lotteryElementsProbabilities;
    /// <summary>
    /// Only ever added to, so it is correct only because Start loads the weights once.
    /// </summary>
    float sumOfAllSpinCircleElementsProbabilities;
    string rvLocation = "dailySpin";
    int dailySpin_MegaPrizeAmount;
    int dailySpin_DiamondsAmount;
    GameObject spinHelpFinger;
    /// <summary>
    /// Wheel z rotation at the previous FixedUpdate, used to measure how far it turned.
    /// </summary>
    float rotationZBefore = 0;
    public float wheelAudioInterval = 10;
    /// <summary>
    /// Degrees turned since the last tick sound. With wheelAudioInterval 10, a 25 degree step plays
    /// one tick and keeps 15, so the next step ticks again.
    /// </summary>
    float myCurrentTempRotation = 0;
    public Transform camTransform;
    /// <summary>
    /// Set when a paid spin is unlocked. The next CalcSpin reads it and clears it to choose which
    /// analytics event to log.
    /// </summary>
    bool unlockWithGems;
    bool unlockWithRV;

    // Spin Circle Celebration effects
    public Image[] circleLight; // gradinat
    public Image[] activeWinLight; // fx 
    public GameObject celebrationEffects;
    /// <summary>
    /// Lets OnEnable fade the lights out only when they were actually turned on.
    /// </summary>
    bool celebrationActive;

    void Awake() {
        circleCenter = RectTransformUtility.WorldToScreenPoint(null, transform.position);
    }

    void Start () 
    {   
        // Weights must be loaded before any spin can call GetRandomElement. Both prize amounts
        // fall back to 20000, and int.Parse throws on non-numeric data.
        LoadProbabilitiesFromPlist();
        dailySpin_MegaPrizeAmount = int.Parse(Settings.getGameData("dailySpin_MegaPrizeAmount", "20000"));
        megaPrizeText.text = dailySpin_MegaPrizeAmount.ToString();

        dailySpin_DiamondsAmount = int.Parse(Settings.getGameData("dailySpin_DiamondsAmount", "20000"));
        diamondsPrizeText.text = dailySpin_DiamondsAmount.ToString();
        // Picked before the first spin so the wheel shows the exact dressup it will award.
        SetDressupWinItem();
        // Tutorial: closing is blocked and a help finger points at the wheel. spinHelpFinger is
        // only looked up here.
        if (Registry.tutorialState == (int) TutorialState.Shop_Hair_Dialog_1 ) {
            closeButton.interactable = false;
            spinHelpFinger = transform.parent.FindChild("finger-holder").gameObject;
            spinHelpFinger.SetActive(true);
        }

        // Spin Using GEMS if you don't have RV
        Transform gemsSpin = transform.parent.FindChild("spin-btn-gems-counter");
        GameObject rvbtn = transform.parent.FindChild("spin-btn/ad-img").gameObject;
        // If the ad button is showing but no ad is loaded, it is swapped for the gem-priced spin
        // button.
        if(rvbtn.activeSelf && PSDKSetup.Instance.RewardedAds.IsAdReady() == false)
        {
            rvbtn.SetActive(false);
            gemsSpin.gameObject.SetActive(true);
            gemsSpin.FindChild("txt-spin-gems-price").GetComponent<Text>().text = Registry.spinPriceGems.ToString();
        }
    }

    /// <summary>
    /// Rolls the next dressup prize and shows it in the wheel slot. A returned black colour is
    /// treated as no tint and replaced with white, which stops the sprite from rendering black.
    /// SetNativeSize resizes the slot to whichever sprite ends up shown.
    /// </summary>
    void SetDressupWinItem() {
        GenerateRandomDressupFromProbabilities (out winCatId, out winElId);
        if (winElId >= 0 && winCatId >= 0) {
            Sprite winDressupSprite = null;
            Color winDressupSpriteColor = Color.black;
            bool winDressupSpriteShouldGoOnTop = true;
            winDressupSprite = DressUpCategoriesRemake.MakeDressupSprite(winCatId, winElId, out winDressupSpriteColor, out winDressupSpriteShouldGoOnTop);
            if (winDressupSprite) {
                dressupItem.sprite = winDressupSprite;
                if(winDressupSpriteColor == Color.black) {
                    winDressupSpriteColor = Color.white;
                }
                dressupItem.color = winDressupSpriteColor;
            }
            Debug.Log( "Dressup ok, " + winCatId + " " + winElId);
        }
        else { // Berries to Dressup
            dressupItem.sprite = berryImgIfNoMoreDressupLeft;
            dressupItem.color = Color.white;
        }
        dressupItem.SetNativeSize();
    }

    /// <summary>
    /// Weighted pick among every unowned dressup of the active pony. Each item weighs 1/price in
    /// berries, so cheaper items win more often. For example, unowned items priced b100 and g5,
    /// with 100 berries per gem, weigh 0.01 and 0.002, so the first wins about 83% of the time.
    /// Both ids stay -1 when everything is owned.
    /// </summary>
    public static void GenerateRandomDressupFromProbabilities (out int _winCatId, out int _winElId) {
        _winCatId = -1;
        _winElId = -1;
        float totalWeight = 0;

        int totalCategories = ShopConstants.m_CategoriesCount;
        int startFromCategory = 0;

        // tutorial
        if (Registry.tutorialState == (int) TutorialState.Shop_Hair_Dialog_1) {
            startFromCategory = 1;
            totalCategories = startFromCategory+1;
            _winCatId = startFromCategory;

            PonyShopCategory category = DressUpManagerRemake.GetInstance().GetCategoryData(CharacterSelection.activePonyId, startFromCategory);
            category.m_Owned[1] = false;
            _winElId = 1;

            return;
            // END OF TUTORIAL
        }

        // One row per category and one weight per item. Owned items keep weight 0, so they add
        // nothing to the running total.
        float[][] weights = new float[totalCategories][];

        // knowing total weight we can randomly [0 to total weight] select an index of collectable dressup
        // but to do so we need weights of each dressup first
        for(int i=startFromCategory; i<totalCategories; i++) {
            PonyShopCategory thePonyShopCategory = DressUpManagerRemake.GetInstance().GetCategoryData(CharacterSelection.activePonyId, i);

            weights[i] = new float[thePonyShopCategory.m_Owned.Length];
            for(int j=0; j<thePonyShopCategory.m_Owned.Length; j++) {
                float currentDressupWeight = 0;
                if(! thePonyShopCategory.m_Owned[j]) {
                    // The stored value is a one-letter currency prefix followed by an integer
                    // price. 'g' means gems and is converted to berries; any other letter is taken
                    // as berries.
                    string data = Settings.getGameData("Shop_Category_" + i + "_Item_" + j, "b0");
                    int price = int.Parse ( data.Substring(1) );
                    char priceType = data[0];
                    switch(priceType) {
                        case 'g':
                            price = price * Registry.oneGemForStylingContainsBerries;
                            break;
                    }
                    currentDressupWeight = 1.0f / (float) price;
                }
                totalWeight += currentDressupWeight;
                weights[i][j] = currentDressupWeight;
            }
        }

        // select randomly from [0 to total weight] -> sequentially select dressup from first non-zero weight
        if(totalWeight > 0) {
            // The running total is walked until it reaches randomPick. With weights 0.01 and 0.002
            // and a pick of 0.011, the first item brings the total to 0.01, which is too low, and
            // the second brings it to 0.012, so the second item is chosen.
            float randomPick = UnityEngine.Random.Range (0, totalWeight);
            float currentWeight = 0;
            bool found = false;
            for(int i=0; i<weights.Length; i++) {
                if(weights[i] != null) {
                    for(int j=0; j<weights[i].Length; j++) {
                        currentWeight += weights[i][j];
                        if(currentWeight >= randomPick) {
                            _winCatId = i;
                            _winElId = j;
                            found = true;
                            break;
                        }
                    }
                }
                if(found) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reads one weight per slot from game data. A missing key gives weight 0, so that slot is
    /// almost never picked.
    /// </summary>
    void LoadProbabilitiesFromPlist()
    {
        lotteryElementsProbabilities = new float[lotteryElements.Length];
        for (int i = 0; i < lotteryElements.Length; i++) 
        {
            float prbb = float.Parse(Settings.getGameData(lotteryElements[i].probabilityNameInPlist, "0"));
            sumOfAllSpinCircleElementsProbabilities += prbb;
            lotteryElementsProbabilities[i] = prbb;
        }
    }

    /// <summary>
    /// Two jobs run here. The first plays a tick every wheelAudioInterval degrees of turning, from
    /// a drag or a tween. The second makes the wheel follow the pointer while checkInput is set.
    /// </summary>
    void FixedUpdate() 
    {
        //sound
        if(transform.localEulerAngles.z != rotationZBefore){
            // DeltaAngle handles the wrap-around, so a move from 359 to 1 counts as 2 degrees
            // rather than 358.
            myCurrentTempRotation += Mathf.Abs( Mathf.DeltaAngle( transform.localEulerAngles.z,rotationZBefore) );
            if (myCurrentTempRotation >= wheelAudioInterval){
                Sounds._Instance.PlayWheelSpinAudio();
                myCurrentTempRotation -= wheelAudioInterval;
            }
            
            rotationZBefore = transform.localEulerAngles.z;
        }

        if (checkInput)
        {
            Vector3 tempVct = Input.mousePosition - circleCenter;
            // Skipping unmoved frames keeps zero deltas out of dragSpeedStack.
            if (tempVct == mousePstBefore)
            {
                return;
            }
            CalcRotateDirection(tempVct);
            mousePstBefore = tempVct;
        }
    }

    public float changeRot = 0.1f;
    //function that caclulates rotation direction and speed
    void CalcRotateDirection( Vector3 currMousePst ){
        // mousePstBefore is changed in place here, but FixedUpdate overwrites it right after this
        // call.
        mousePstBefore += camTransform.position - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, camTransform.position.z);
        currMousePst += camTransform.position - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, camTransform.position.z);
        Vector3 angleBetween =  mousePstBefore - currMousePst;

        Vector3 prediction1 = new Vector3(-mousePstBefore.y, mousePstBefore.x, angleBetween.z);
        Vector3 prediction2 = new Vector3(mousePstBefore.y, -mousePstBefore.x, angleBetween.z);
        float angle1 = Vector3.Angle(prediction2, angleBetween);
            float angle2 = Vector3.Angle(prediction1, angleBetween);

        Vector3 newAngle = transform.localEulerAngles;
            
            if (angle1 < angle2) {
                newAngle.z += (90 - angle1) * changeRot;
            } else {
                newAngle.z -= (90 - angle2) * changeRot;
            }

        // Old rotation minus new, so the sign is opposite to the turn. Going from 100 to 106
        // records -6.
        float dlt = transform.localEulerAngles.z - newAngle.z; 
        dragSpeedStack.Add (dlt); // maintain into account number of "dragSpeed" measurements 

        if (dragSpeedStack.Count > 10) {
            dragSpeedStack.RemoveAt (0); // maintain into account number of "dragSpeed" measurements 
        }
            transform.localEulerAngles = newAngle;
    }

    public void OnPointerDown(PointerEventData data) {
        TryStartDrag();
    }
    public void OnPointerUp(PointerEventData data) {
        TryStopDragAndStartSpin();
    }
    /// <summary>
    /// Ignored while already dragging or spinning, and when no free spin is left. The old deltas
    /// are dropped so only this drag counts.
    /// </summary>
    void TryStartDrag() {
        if (checkInput || circleIsSpinning || ShopScene.bonusDay == 0) {
            return;
        }
        // spinHelpFinger must already exist for any state other than Nothing_Opened.
        if (Registry.tutorialState != (int) TutorialState.Nothing_Opened) {
            spinHelpFinger.SetActive(false);
        }
        checkInput = true;
        mousePstBefore = Input.mousePosition- circleCenter;
        spinStart = Time.time;
        dragSpeedStack = new List<float>();
    }
    /// <summary>
    /// Averages the recorded deltas. For example, -6, -4 and -5 give -5, which leads to CalcSpin(3,
    /// -5). An average of 0, as from a drag without movement, starts no spin and leaves the wheel
    /// where it was dropped.
    /// </summary>
    void TryStopDragAndStartSpin() {
        if (!checkInput || circleIsSpinning || ShopScene.bonusDay == 0) {
            return;
        }
        checkInput = false;
        float flyCount = 1;
        float totalMovement = 0;
        foreach (float f in dragSpeedStack) {
            totalMovement += f;
        }
        if(dragSpeedStack.Count > 0) {
            totalMovement /= dragSpeedStack.Count ;
        }
        if (totalMovement != 0) {
            CalcSpin (dragSpeedStack.Count,totalMovement );
        }
    }

    /// <summary>
    /// Spin button. When no free spin is left, it only unlocks one: it shows a rewarded ad if the
    /// ad button is visible and an ad is ready, otherwise it charges gems, or opens the store if
    /// there are not enough gems. Unlocking goes through shopScene.EnableDailySpinAfterAd and does
    /// not spin.
    /// </summary>
    public void DoAutoSpin() {
        if (circleIsSpinning || checkInput) {
            return;
        }
        if(ShopScene.bonusDay == 0) {
            Transform gemsSpin = transform.parent.FindChild("spin-btn-gems-counter");
            if(transform.parent.FindChild("spin-btn/ad-img").gameObject.activeSelf && PSDKSetup.Instance.RewardedAds.IsAdReady() ) {
                FlurryStats.Instance.LogEvent("Spininng_Wheel", "Clicks", "Wheel_RV");
                FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", "Spinning_wheel_spin_again");
                FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Spinning_wheel_spin_again");
                PSDKSetup.Instance.RewardedAds.Show(rvLocation);
            } else if(gemsSpin.gameObject.activeSelf || PSDKSetup.Instance.RewardedAds.IsAdReady() == false) {
                FlurryStats.Instance.LogEvent("Spininng_Wheel", "Spin_After_Unlocking", "With_Gems");
                Debug.Log("I WILL TRY TO USE GEMS FOR SPIN");
                if(Registry.totalGems >= Registry.spinPriceGems) {
                    unlockWithGems = true;
                    ParticleSystem ps = transform.parent.FindChild("ParticlesExplosionUI").GetComponent<ParticleSystem>();
                    ps.Stop();
                    ps.Clear();
                    ps.Play();
                    ps.gameObject.SetActive(true);

                    Registry.totalGems -= Registry.spinPriceGems;
                    // The gem label's Awake is called again after the gem total changes.
                    GameObject.Find("gems-lbl").GetComponent<MenuElementController>().Awake(); 
                    
                    Sounds._Instance.PlayHappydAudio();

                    shopScene.EnableDailySpinAfterAd(0.1f);
                    gemsSpin.gameObject.SetActive(false);
                } else {
                    MinistorePageUI.instance.ShowPopUp(Vector3.zero);
                }
            }
            return;
        }
        if (spinHelpFinger && spinHelpFinger.activeSelf) {
            spinHelpFinger.SetActive(false);
        }

        // Direction is -1 or 1, and rndLoop is 0 to 5. CalcSpin divides rndLoop by 3 in integer
        // math, so 3 to 5 adds one extra turn.
        int direction = UnityEngine.Random.Range (0, 2) == 0 ? -1 : 1;
        int rndLoop = UnityEngine.Random.Range (0, 6);

        CalcSpin (rndLoop,direction );
    }

    /// <summary>
    /// Same cumulative walk as the dressup pick, over the slot weights. With weights 10, 20 and a
    /// pick of 25, the second slot is chosen. In the tutorial it always returns the first slot.
    /// </summary>
    SpinLotteryElement GetRandomElement () {
        if(Registry.tutorialState == (int) TutorialState.Shop_Hair_Dialog_1) {
            return lotteryElements[0];
        }

        float randomModulo = UnityEngine.Random.Range (0f, sumOfAllSpinCircleElementsProbabilities);
        float tempMod = 0;
        for (int i = 0; i < lotteryElementsProbabilities.Length; i++) 
        {
            tempMod += lotteryElementsProbabilities [i];
            if (randomModulo <= tempMod) 
            {
                return lotteryElements [i];
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a target far past the prize angle in the drag direction, tweens there with one second
    /// per added turn, then settles back by the random overshoot. Example: z is 100, the prize is
    /// at 90, the drag is negative, the overshoot is 10 and the count is 10. The target goes 90,
    /// 450, 810, plus 10 gives 820, plus 3 * 360 gives 1900, over 6 s. Afterwards z reads 100, and
    /// 100 - 10 settles on 90. The callers shown never pass a speed of 0.
    /// </summary>
    void CalcSpin (int countDragSpeedStack, float dragSpeed) {
        if(unlockWithGems) {
        } else if(unlockWithRV) {
            FlurryStats.Instance.LogEvent("Spininng_Wheel", "Spin_After_Unlocking", "With_RV");
        } else {
            FlurryStats.Instance.LogEvent("Spininng_Wheel", "Clicks", "Wheel_Free");
        }
        unlockWithGems = false;
        unlockWithRV = false;

        if(flyStrawberries) {
            flyStrawberries.SetActive(false);
        }
        if(Registry.tutorialState != (int) TutorialState.Nothing_Opened) {
            FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", ""+Registry.TutorialFlurryStates.Spinning_wheel_spin);
        }
        elementToSpin = GetRandomElement ();
        angleToSpin = elementToSpin.angle;

        float speedCoefToRoundTime = 1f;
        
        float myAngleToSpin = elementToSpin.angle; // this is always result
        TweenParms parms = new TweenParms ();
        circleIsSpinning = true;
        // The spin button animation is frozen at a fixed scale until SpinFinished sets its speed
        // back to 1.
        spinBtnAnimator.speed = 0;
        spinBtnAnimator.transform.localScale = new Vector3(0.38f,0.38f,0.38f) ;
        closeButton.interactable = false;

        // A whole number from 5 to 14. The settle tween takes the same number of degrees back off.
        int randomDeltaSpin = UnityEngine.Random.Range(5,15); 

        //if fast rotation speed & overspin optimization for mobile
        if (dragSpeed < 0 ) {
            // Adds turns until the target is more than 450 degrees ahead of the current rotation.
            // Each added turn adds one second to the tween.
            while (transform.localEulerAngles.z + 450f >= myAngleToSpin) {
                speedCoefToRoundTime++;
                myAngleToSpin+=360f;
            }
            myAngleToSpin += randomDeltaSpin;
            speedCoefToRoundTime += countDragSpeedStack/3 ;
            myAngleToSpin += 360 * ( countDragSpeedStack / 3 );

        } else if (dragSpeed > 0) {
            // Mirror of the branch above for the other direction: the target goes negative, at
            // least 450 degrees behind.
            while (transform.localEulerAngles.z - 450f <= myAngleToSpin) {
                speedCoefToRoundTime++;
                myAngleToSpin-=360f;
            }
            myAngleToSpin -= randomDeltaSpin;
            speedCoefToRoundTime+= countDragSpeedStack/3;
            myAngleToSpin -= 360 * ( countDragSpeedStack / 3 );

        }

        // Runs when the long tween ends. localEulerAngles then reads back in the 0 to 360 range,
        // so stepping back by the overshoot lands exactly on the prize angle. The sign of the
        // target tells which way to step.
        parms.OnComplete(() => {
            float a = 0f;
            if (myAngleToSpin >= 0) {
                a = transform.localEulerAngles.z - randomDeltaSpin;
            } else {
                a = transform.localEulerAngles.z + randomDeltaSpin;
            }
            Debug.Log("transform.localEulerAngles.z = " + transform.localEulerAngles.z + " randomDeltaSpin = " + randomDeltaSpin);
            Vector3 myfinalAngleToSpin = new Vector3(0f,0f,a);
            parms = new TweenParms ();
            parms.Prop("localEulerAngles",myfinalAngleToSpin);
            parms.OnComplete (() => { 
                Sounds._Instance.PlayWheelParticlesAudio();
                Sounds._Instance.PlayWheelScoreAudio();
                ToggleCelebration(true);
                StartCoroutine(SpinFinished());
            });
            HOTween.To(transform,0.7f,parms );
        }); 
        parms.Prop("localEulerAngles",new Vector3(0f,0f,myAngleToSpin));

        // Both the OnComplete callback and Prop were set on parms before this call. The duration
        // in seconds equals speedCoefToRoundTime.
        HOTween.To (transform, speedCoefToRoundTime, parms);

    }

    /// <summary>
    /// Fades every light image to opaque white when turning on, or to transparent white when
    /// turning off, over 0.3 s in both cases.
    /// </summary>
    void ToggleCelebration(bool active) {
        celebrationActive = active;
        float animationTiming = active ? .3f : .3f;
        Color tempColor = Color.white;
        if(!active) {
            tempColor.a = 0;
        }
        TweenParms tweenParms = new TweenParms ();
        tweenParms.Prop("color", tempColor);

        for(int i=0; i<circleLight.Length; i++) {
            HOTween.To(circleLight[i], animationTiming, tweenParms);
        }
        for(int i=0; i<activeWinLight.Length; i++) {
            HOTween.To(activeWinLight[i], animationTiming, tweenParms);
        }

        celebrationEffects.SetActive(active);
    }

    void OnEnable() {
        if(celebrationActive) {
            ToggleCelebration(false);
        }
        // Subscribed while enabled and removed in OnDisable, so a closed shop does not react to
        // ads. Removed first, as OnEnable runs again after each spin.
        PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
        PSDKRewardedAds.AdDidClose += HandleAdDidClose;
    }

    void OnDisable() {
        PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
    }

    /// <summary>
    /// Only an ad closed for this wheel's location with a reward unlocks a spin. unlockWithRV makes
    /// the next CalcSpin log the ad event.
    /// </summary>
    void HandleAdDidClose(string location, bool shoudlReward) {
        if(shoudlReward && location == rvLocation) {
            FlurryStats.Instance.LogEvent("Video_Completed_Watch", "Video_Completed_Watch", "Spinning_wheel_spin_again");

            Debug.LogWarning("Ad did closed on location: " + rvLocation);
            shopScene.EnableDailySpinAfterAd(0.1f);
            unlockWithRV = true;
            Sounds._Instance.PlayHappydAudio();
        }
    }

    /// <summary>
    /// Grants the prize by type, waiting for the counters and particles where needed. It then hands
    /// the spin state back to shopScene and clears circleIsSpinning. In the tutorial it also closes
    /// the popup.
    /// </summary>
    IEnumerator SpinFinished() {
        // Calling OnEnable later fades the celebration lights back out once the counters have
        // finished.
        Invoke("OnEnable",MenuElementController.timeToAdd+0.3f);
        if (elementToSpin.type == SpinLotteryElement.ElementType.SurpiseChest) {
            yield return new WaitForSeconds(MenuElementController.timeToAdd + 0.6f);
            treasureCntr.EnablePopUpWind (PopUpsController.PopUpType.TreasureChest,-1, 0, false);
        } else if (elementToSpin.type == SpinLotteryElement.ElementType.Dressup) {
            // The dressup picked before the spin is saved as owned. Half a second later a new one
            // is rolled, so the wheel again shows an unowned item.
            if(winElId >= 0 && winCatId >= 0) { // winning dressup
                yield return new WaitForSeconds(MenuElementController.timeToAdd + 0.6f);
                Debug.Log("winCatId " + winCatId + "; winElId " + winElId);
                dressUpCntr.SaveData(CharacterSelection.activePonyId, winCatId, winElId, true, false);
                Invoke("SetDressupWinItem",0.5f);
                if(Registry.tutorialState != (int) TutorialState.Shop_Hair_Dialog_1) {
                    treasureCntr.SetAndShowNewDressUpPopup(winCatId, winElId); // for dressup display special popup
                } else { // TUTORIAL
                    // Tutorial: the slot graphic is hidden and a copy is moved to the tutorial
                    // canvas. The copy rises to (0,100,0) and grows from 4x to 10x over one
                    // second, and a help finger then points at the item.
                    GameObject tutorialDressupItemWithBg = transform.FindChild("pieces/piece-green/bg").gameObject;
                    tutorialDressupItemWithBg.SetActive(false);
                    tutorialDressupItemWithBg = Instantiate(tutorialDressupItemWithBg.gameObject, tutorialDressupItemWithBg.transform.position, tutorialDressupItemWithBg.transform.rotation) as GameObject;
                    tutorialDressupItemWithBg.transform.SetParent( GameObject.Find("CanvasTutorial").transform );
                    tutorialDressupItemWithBg.SetActive(true);
                    TweenPosition pstTweener = tutorialDressupItemWithBg.gameObject.AddComponent<TweenPosition>();
                    TweenScale scaleTweener = tutorialDressupItemWithBg.gameObject.AddComponent<TweenScale>();
                    pstTweener.from = tutorialDressupItemWithBg.transform.localPosition;
                    pstTweener.to = new Vector3(0,100, 0);
                    pstTweener.duration = 1;

                    Debug.Log("tutorialDressupItemWithBg.transform.localScale: "+ tutorialDressupItemWithBg.transform.localScale);
                    scaleTweener.from = new Vector3(4, 4, 4);
                    scaleTweener.to = new Vector3(10, 10, 10);
                    scaleTweener.duration = 1;
                    Debug.Log("scaleTweener.from: " + scaleTweener.from);

                    dressUpCntr.StartCoroutine(dressUpCntr.EnableHelpFingerOnTutoriaItem(winCatId, winElId, 2.5f, tutorialDressupItemWithBg.gameObject));
                    dressUpCntr.DisableCategoryButtons(winCatId, winElId, false);
                }
            } else { // dressup is already won need to give strawberries
                flyStrawberries.gameObject.SetActive(true);
                strawberiesCounter.AddToCounterInTime(100, -1, true);
                StartCoroutine(TryCallRateGame());
            }
        } else if (elementToSpin.type == SpinLotteryElement.ElementType.Diamonds) {
            yield return new WaitForSeconds(0.1f);
            GameObject gems_lbl = GameObject.Find("gems-lbl");
            flyGems.gameObject.SetActive(true);
            if(gems_lbl != null) {
                gems_lbl.GetComponent<MenuElementController>().AddToCounterInTime(dailySpin_DiamondsAmount, -1, true);
            }
            StartCoroutine(TryCallRateGame());
        } else { // For strawberries + mega:
            yield return new WaitForSeconds(0.1f);
            SpinLotteryElement.ElementType[] availableTypesForStrawberries = new SpinLotteryElement.ElementType[4]{
                SpinLotteryElement.ElementType.Strawberies10, 
                SpinLotteryElement.ElementType.Strawberies100, 
                SpinLotteryElement.ElementType.Strawberies200, 
                SpinLotteryElement.ElementType.MegaPrize
            };
            // The index into this array chooses the amount. A type not listed gives -1, so nothing
            // is granted, but the rate page still follows.
            int indexOfStrawberies = Array.IndexOf(availableTypesForStrawberries, elementToSpin.type);
            if(indexOfStrawberies >= 0) { 
                flyStrawberries.gameObject.SetActive(true);

                int amountOfStrawberies = 0;
                switch (indexOfStrawberies) { 
                    case 0: 
                        amountOfStrawberies = 10;
                        break;
                    case 1:
                        amountOfStrawberies = 100; 
                        break;
                    case 2:
                        amountOfStrawberies = 200;
                        break;
                    case 3:
                        amountOfStrawberies = dailySpin_MegaPrizeAmount;
                        break;
                }
                strawberiesCounter.AddToCounterInTime(amountOfStrawberies, -1, true);
            }
            StartCoroutine(TryCallRateGame());
        }
        // The wait only happens outside the tutorial: two physics steps for a dressup, or 3 s for
        // the particles.
        if (Registry.tutorialState == (int) TutorialState.Nothing_Opened) { // wait till animations are finished
            if(elementToSpin.type == SpinLotteryElement.ElementType.Dressup){
                yield return new WaitForSeconds(Time.fixedDeltaTime*2);
            } else {
                yield return new WaitForSeconds(3f); // wait till strawberies/dimondes particles get to UI
            }
        }
        shopScene.ToggleFreeDailySpin(false, true);
        circleIsSpinning = false;
        spinBtnAnimator.speed = 1;
        if(Registry.tutorialState == (int) TutorialState.Shop_Hair_Dialog_1) {
            closeButton.onClick.Invoke(); // close current popup
        }
        closeButton.interactable = true;
    }

    /// <summary>
    /// Shows the rate page 3 s after a berry or diamond reward, finding it by object name. It is
    /// not started for chests or for an awarded dressup.
    /// </summary>
    IEnumerator TryCallRateGame() {
        yield return new WaitForSeconds(3f); // wait till strawberies/dimondes particles get to UI
        GameObject.Find("rate-page2").GetComponent<RatePageUI>().TogglePageVisibility(true);
    }

}
