using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A script that controls/manages the dress up process.
/// </summary>
public class DressUpCategoriesRemake : MonoBehaviour
{
	/// <summary>
	/// Represents the dress up category names.
	/// </summary>
	public enum DressupCategoriesNames
	{
		Colored_manes_and_tails,
		Wings,
		Necklaces,
		Horseshoes,
		Colored_horns,
		Body_colors
	}

	/// <summary>
	/// Indicates what type of currency is being used for the item price ('g' for gems, 'b' for strawberies, 'v' for videos).
	/// </summary>
	private char priceType = 'b';
	/// <summary>
	/// The true if reset rv values.
	/// </summary>
	private bool resetRvValues = false;
	/// <summary>
	/// The pony the player is dressing up.
	/// </summary>
	GameObject ponytemp;
	public EaseType slideEaseTypeEnable; // Ease type of larger/smaller item scale effect, when player enables item category.
	public EaseType slideEaseTypeDisable; // Same as slideEaseTypeEnable, but when player is disabling category
	private bool buy;
	int categoryID;
	int itemID;
	GameObject button;
	int ponyID;
	int price;
	PonyShopCategory cat;
	/// <summary>
	/// The help finger. Used only in tutorial version while applying PonyType element.
	/// </summary>
	Transform tutorialHelpFinger;
	/// <summary>
	/// The rv location ID. Used only in PSDK library to know from where video was called.
	/// </summary>
	private string rvLocation = "dressUpItemPurchase";

	public float slideOutTime = 1.0f, slideInTime = 1.5f; // GUI slide in/out time.
	public float slideOutDelay = 0.2f;

	public GameObject[] m_CategoryButtons; // A list of ALL category buttons. They must be organized according to their ID.
	public ItemList[] m_ItemButtons; // A list of ALL items in all categories. They must be organized according to their ID.

	private int lastCatId = -1; // Indicates last selected category's ID.
	private bool itsMy1stTime = true;
	public GameObject m_EffectObject; // Shine particle effect.
	public GameObject m_EffectSlideObject; // Smaller item ease effect object.

	public GameObject m_TempEffect; // Works with different types of effects. Placed in pony's dressup place.
	GameObject m_ShopBackground;
	private GameObject m_GUIRoot, m_ItemContainer, m_CategoryContainer, m_Button, m_ActiveOutline;

	int m_LastActivePony = -1;

	/// <summary>
	/// State variables and Singletons.
	/// </summary>

	bool m_DeactivateButtons = false; // Block input if an animation is still playing.
	public static bool nowDressupEnabled = false;

	private CharacterSelection m_CharacterSelection;
	private static List<Text> allPrices = new List<Text>();
	/// <summary>
	/// Helps buy full dress up set. Unused value for now.
	/// </summary>
	private static bool plsBuyFullDressup  = false;

	/// <summary>
	/// GUI positions. Used for screen aspect compability.
	/// </summary>
	private Vector2 startPst_m_CategoryContainer;
	private Vector2 startPst_m_ItemContainer;
	private Vector2 startPst_m_ShopBackground;

    /// <summary>
    /// Moves GUI elements vertically.
    /// </summary>
    /// <param name="value">Value.</param>
    public void AddHeight(int value)
    {
        float a = 340; // reference height
        float b = value;
        // The containers are centred around half the height above the 340 reference. For example,
        // value 540 gives 0.5*200+340-768 = -328.
        float h = 0.5f * (b - a) + a - 768f;
        RectTransform rt = null;

        rt = m_ItemContainer.GetComponent<RectTransform>();
        rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, h, rt.anchoredPosition3D.z);
        rt = m_CategoryContainer.GetComponent<RectTransform>();
        rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, h, rt.anchoredPosition3D.z);
        rt = m_ShopBackground.GetComponent<RectTransform>();
        rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, h, rt.anchoredPosition3D.z);
    }

    /// <summary>
    /// Watch video on dress up item ad video play.
    /// </summary>
    private void OnEnable()
    {
        PSDKRewardedAds.AdDidClose += HandleAdDidClose;
    }

    /// <summary>
    /// Watch video on dress up item ad video play.
    /// </summary>
    private void OnDisable()
    {
        PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
    }

    /// <summary>
    /// Raises the video dres up item ad did close event.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="shouldReward">If set to <c>true</c> should reward.</param>
    private void HandleAdDidClose(string location, bool shouldReward)
    {
        // Rewarded-ad close events from every location arrive here; only a completed video started
        // by this screen's own location may grant the item, otherwise another screen's reward
        // would dress the pony.
        if (!shouldReward || location != rvLocation) return;

        FlurryStats.Instance.LogEvent(
            "Video_Completed_Watch",
            "Video_Completed_Watch",
            "Dreesup_" + Enum.GetName(typeof(DressupCategoriesNames), categoryID),
            false);
        
        Sounds._Instance.PlayHappydAudio();
        // Continues the purchase held back in DressUpItemClick, using the category, item, button
        // and price fields stored before the video started, so those fields must not change while
        // the ad is showing.
        DressUpItemClickContinue();
    }

    // Use this for initialization
    void Start()
    {
        // A parent is present only when this object is the dress-up UI set up in the scene; it is
        // detached further down, so later loads of this object take the pony-visual branches
        // instead.
        if (transform.parent != null) // Is our dress up base UI object exists?
        {
            resetRvValues = true;
			FindGUIElements();
			m_CharacterSelection = GameObject.Find ("CharacterSelection").GetComponent<CharacterSelection>();
			
			// Create buttons and add event listeners for the buttons.
			m_ItemButtons = new ItemList[m_CategoryButtons.Length];
			// The list is static and would keep Text references from an earlier instance, so it is
			// cleared before buttons add to it again.
			allPrices = new List<Text>();

			for (int i = 0; i < m_CategoryButtons.Length; i++)
			{
				CreateCategoryButtons(i);
			}
			
			for (int i = 0; i < m_ItemButtons.Length; i++)
			{
				m_ItemButtons[i].EnableButtons(false);
			}
			
			// This must run after the buttons exist, because CreateManager reads the item count of
			// every category from m_ItemButtons.
			CreateManager(); // Create singleton and load all saved variables.
			AddCategoryListeners();
			
			//Keep the main holder disabled until level 0 is completed
			if (Registry.tutorialState == 0)
			{
				Enable(false);
			}

            LoadAllDefaultValues();
            ShowCategory(0, false);

            // Detached so the object can outlive the scene when it is kept with DontDestroyOnLoad;
            // OnLevelWasLoaded also depends on having no parent.
            transform.parent = null;
            CheckForNewDress();
        }
        else if(Application.loadedLevel == 0)
        {
            ponytemp = GameObject.Find("Pony").transform.GetChild(0).gameObject;
            StartCoroutine(LateStart(ponytemp));
        }

        if (Application.loadedLevel == 1)
        {
            DontDestroyOnLoad(this.gameObject);
        }
        // resetRvValues is true only for the first LoadPrices calls made during this Start, so
        // video items are reset to not owned once per session setup.
        resetRvValues = false;
    }

    /// <summary>
    /// Simplifies work with splash screen (or loading screen swith). Asks all dressup items from DressUpManager.
    /// </summary>
    /// <returns>The start.</returns>
    /// <param name="p">P.</param>
    IEnumerator LateStart(GameObject p)
    {
        // Waits one physics step so that the pony hierarchy exists before materials and meshes are
        // changed.
        yield return new WaitForFixedUpdate(); // Wait until all things are done being procedurally created.

        DressUpManagerRemake.CreateInstance(); // Create singleton and load all saved variables.
        // Change all selected dress up items to their last selected states.
        for (int i = 0; i < ShopConstants.m_CategoriesCount; ++i)
        {
            // The saved choices of pony 0 are always applied, whichever pony is active.
            ChangeObject(i, DressUpManagerRemake.GetInstance().GetSelectedItem(0, i), p, false);
        }
    }

    /// <summary>
    /// If player is exiting this scee before using DressUp menu we need to clear this PonyVisual object.
    /// </summary>
    /// <param name="level"></param>
    private void OnLevelWasLoaded(int level)
    {
        // In the "select" scene the detached copy is destroyed; in any other scene except 0 the
        // saved dress-up is put on "pony1_prefab" again.
        if (Application.loadedLevelName == "select" && transform.parent == null)
        {
            Destroy(gameObject);
        }
        else if (transform.parent == null && Application.loadedLevel != 0)
        {
            if (DressUpManagerRemake.GetInstance() == null)
            {
                CreateManager();
            }
            GameObject p = GameObject.Find("pony1_prefab");
            for (int i = 0; i < ShopConstants.m_CategoriesCount; ++i)
            {
                ChangeObject(i, DressUpManagerRemake.GetInstance().GetSelectedItem(0, i), p, false);
            }
        }
    }

    /// <summary>
    /// Checks if player hasn't used any saved strawberries/gems. This starts New Dress Badge on Dress Up button to notify player. Used only when player is not in DressUpScene. 
    /// </summary>
    public void CheckForNewDress()
    {
        bool hasNewDress = false; // can player use recently collected strawberies/gems?
        for (int i = 0; i < m_CategoryButtons.Length; ++i)
        {
            for (int y = 0; y < m_ItemButtons[i].m_Buttons.Count; y++)
            {
                int price = GetPrice(i, y); // Item price.

                // GetPrice has just set priceType for item (i, y), so this switch checks that
                // item's own currency. One affordable or video item is enough to show the badge.
                switch (priceType)
                {
                    case 'g':
                        if (Registry.totalGems >= price) hasNewDress = true;
                        break;
                    case 'b':
                        if (Registry.totalStrawberies >= price) hasNewDress = true;
                        break;
                    case 'v':
                        hasNewDress = true;
                        break;
                }
            }
        }

        if (m_GUIRoot.transform.Find("Nav-collection-btn/mark-new-dress"))
            m_GUIRoot.transform.Find("Nav-collection-btn/mark-new-dress").gameObject.SetActive(hasNewDress); // Add/remove New Dress Badge.
    }

    /// <summary>
    /// Lowers the dressup interface in small devices (this MUST be used for splashscreen). In standard devices this function has no effect, as DressUp containers has adaptive positions - by itself.
    /// </summary>
    /// <param name="lowerBy">Lower by.</param>
    public void LowerDressupBy(float lowerBy)
	{
        if (!m_CategoryContainer)
		{
			m_ItemContainer = GameObject.Find ("ScrollRect").gameObject;
			m_CategoryContainer = GameObject.Find("DressUpCategories").gameObject;
			m_ShopBackground = GameObject.Find ("DressUpBackground").gameObject;
		}
		
		m_CategoryContainer.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, lowerBy);
		m_ItemContainer.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, lowerBy);
		m_ShopBackground.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, lowerBy);
		
		SelectSceneUI.instance.horizontalStartPsts[0] -= new Vector2(0, lowerBy);
		SelectSceneUI.instance.horizontalStartPsts[1] -= new Vector2(0, lowerBy);
		SelectSceneUI.instance.horizontalStartPsts[2] -= new Vector2(0, lowerBy);
	}

    /// <summary>
    /// Creates the manager - gets all Pony dress up lists.
    /// </summary>
    private void CreateManager()
    {
        // The array length is ShopConstants.m_CategoriesCount, and it is read by index from
        // m_ItemButtons, so there must be at least that many category buttons.
        int[] itemCount = new int[ShopConstants.m_CategoriesCount]; // Create a list of item count (how many item categories do ponies have).

        for (int i = 0; i < itemCount.Length; i++)
            itemCount[i] = m_ItemButtons[i].m_Buttons.Count; // Fill each item category item count.

        DressUpManagerRemake.CreateInstance(itemCount); // Create new dressup list manager.
    }

    public void Enable(bool value)
    {
        float slideTime = (value) ? slideInTime : slideOutTime;

        // Create GUI smaller/larger effect.
        if (value || CardAlbum.cardAlbumIsOpen)
        {
            CancelInvoke("Disable");
            m_CategoryContainer.SetActive(true);
            m_ItemContainer.SetActive(true);
            m_ShopBackground.SetActive(true);
            ShowCategory(0, true);

            UpdatePricesColor();
            if (CardAlbum.cardAlbumIsOpen)
                return;
        }
        else
        {
            // The panels are switched off only after twice the slide-out time, which leaves room
            // for the delayed slide tween to finish.
            Invoke("Disable", slideTime * 2.0f);
        }
        nowDressupEnabled = value;

        Sounds._Instance.PlayAlbumSwitchPage();
        TweenParms parms = new TweenParms();
        
        if (!value)
            parms.Delay(slideOutDelay);

        // Any running slide on these transforms is killed first, so quick enable and disable calls
        // do not fight over anchoredPosition.
        HOTween.Kill(m_ItemContainer.GetComponent<RectTransform>());
        HOTween.Kill(m_CategoryContainer.GetComponent<RectTransform>());
        HOTween.Kill(m_ShopBackground.GetComponent<RectTransform>());

        parms.Ease((value) ? slideEaseTypeEnable : slideEaseTypeDisable);

        Vector2 pst = startPst_m_ItemContainer;
        pst.y = m_ItemContainer.GetComponent<RectTransform>().anchoredPosition.y;
        // Hiding slides every panel 600 units to the left of its start position; y keeps its
        // current value so AddHeight and LowerDressupBy offsets are kept.
        pst.x += (value) ? 0 : -600;
        parms.Prop("anchoredPosition", pst);
        HOTween.To(m_ItemContainer.GetComponent<RectTransform>(), slideTime, parms);

        pst = startPst_m_CategoryContainer;
        pst.x += (value) ? 0 : -600;
        pst.y = m_CategoryContainer.GetComponent<RectTransform>().anchoredPosition.y;
        parms.Prop("anchoredPosition", pst);
        HOTween.To(m_CategoryContainer.GetComponent<RectTransform>(), slideTime, parms);

        pst = startPst_m_ShopBackground;
        pst.x += (value) ? 0 : -600;
        pst.y = m_ShopBackground.GetComponent<RectTransform>().anchoredPosition.y;
        parms.Prop("anchoredPosition", pst);
        HOTween.To(m_ShopBackground.GetComponent<RectTransform>(), slideTime, parms);
    }

    private void Disable()
    {
        if (m_CategoryContainer)
            m_CategoryContainer.SetActive(false);

        if (m_ItemContainer)
            m_ItemContainer.SetActive(false);

        if (m_ShopBackground)
            m_ShopBackground.SetActive(false);
    }

    private void FindGUIElements()
    {
        m_GUIRoot = GameObject.Find("Canvas");
        m_ItemContainer = m_GUIRoot.transform.Find("ScrollRect").gameObject;
        m_CategoryContainer = m_GUIRoot.transform.Find("DressUpCategories").gameObject;
        m_ShopBackground = m_GUIRoot.transform.Find("DressUpBackground").gameObject;
        m_Button = m_ItemContainer.transform.GetChild(0).GetChild(0).gameObject;

        startPst_m_CategoryContainer = m_CategoryContainer.GetComponent<RectTransform>().anchoredPosition;
        startPst_m_ItemContainer = m_ItemContainer.GetComponent<RectTransform>().anchoredPosition;
        startPst_m_ShopBackground = m_ShopBackground.GetComponent<RectTransform>().anchoredPosition;
    }

    private void AddCategoryListeners()
    {
        for (int i = 0; i < m_CategoryButtons.Length; i++)
        {
            // A copy of the loop variable is taken so that each listener keeps its own category
            // index and not the final value of i.
            int TempCategory = i;

            Button button = m_CategoryButtons[i].GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate { ShowCategory(TempCategory); }); 
        }
    }

    /// <summary>
    /// Gets color from string, which is stored in values.plist file.
    /// </summary>
    /// <returns>The plist colot.</returns>
    /// <param name="s">S.</param>
    private static Color GetPlistColot(string s)
    {
        // The value is expected to be three floats split by single spaces, for example "1.0 0.5
        // 0.5". Fewer parts or text that is not a number throws, and float.Parse follows the
        // current culture.
        string colorStr = Settings.getGameData(s, "1.0 1.0 1.0"); // Get color from global Plist
        // Extract color from string. Split by whitespaces.
        string[] words = colorStr.Split(' ');
        Color ret = Color.white;

        ret.r = float.Parse(words[0]);
        ret.g = float.Parse(words[1]);
        ret.b = float.Parse(words[2]);

        return ret;
    }

    /// <summary>
    /// Creates the category buttons.
    /// </summary>
    /// <param name="categoryID">Category I.</param>
    private void CreateCategoryButtons(int categoryID)
    {
        bool moreFiles = true;
        int j = 0;
        int ponyID = CharacterSelection.activePonyId; // Set current pony
        Vector3 buttonPos = m_Button.GetComponent<RectTransform>().anchoredPosition; // First initial button position.
        m_ItemButtons[categoryID] = new ItemList();

        while (moreFiles)
        {
            Sprite texture = null;
            Color col = Color.black;

            // moreFiles is set false when a resource is found with a black colour; that item's
            // button is still made, and the loop stops after it.
            texture = MakeDressupSprite(categoryID, j, out col, out moreFiles);

            // A null sprite ends the list: items are numbered without gaps, so the first missing
            // resource sets how many items the category has.
            if (texture == null)
            {
                moreFiles = false;
                return;
            }

            GameObject newButton = (GameObject)Instantiate(m_Button);
            newButton.SetActive(true);
            newButton.transform.SetParent(m_ItemContainer.transform.GetChild(0).transform, false);
            newButton.name = "cat_" + categoryID + "_item_" + j;
            newButton.GetComponent<RectTransform>().localScale = Vector3.one;
            newButton.GetComponent<RectTransform>().anchoredPosition = buttonPos - (new Vector3(0, ShopConstants.m_ItemButtonHeight * j, 0));
            
            Image iconImg = newButton.transform.Find("Icon").GetComponent<Image>();
            iconImg.sprite = texture;
            iconImg.SetNativeSize();
            // Black is read as "no tint", so an item whose real colour is black would show
            // untinted.
            if (col != Color.black)
            {
                iconImg.color = col;
            }

            Button button = newButton.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            // The item index is copied for the closure, while newButton and categoryID are already
            // fixed for each call.
            int TempItem = j;
            button.onClick.AddListener(
                () =>
                {
                    Sounds._Instance.PlayButtonPressedAudio(); // Always play poof sound on pressing an item button.

                    // Clicking the item that is already selected only plays the sound.
                    if (!newButton.transform.Find("SELECTED2").gameObject.activeSelf)
                        DressUpItemClick(true, categoryID, TempItem, newButton);
                }
            );
            m_ItemButtons[categoryID].m_Buttons.Add(newButton);

            // GetPrice has to run before the priceType checks below, because it sets the currency
            // letter that SetPrice, the video check and SetPriceType then read for this same item.
            SetPrice(newButton.transform.Find("Text"), GetPrice(categoryID, j));
            if (priceType == 'v') // Clear price in case of video price.
            {
                newButton.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            }

            SetPriceType(newButton.transform.Find("Price_Field"));

            j++;
        }
    }

    /// <summary>
    /// Makes the dressup sprite.
    /// </summary>
    /// <returns>The dressup sprite.</returns>
    /// <param name="categoryID">Category I.</param>
    /// <param name="itemID">Item I.</param>
    /// <param name="mat">Mat.</param>
    /// <param name="found">If set to <c>true</c> found.</param>
    public static Sprite MakeDressupSprite(int categoryID, int itemID, out Color mat, out bool found)
    {
        Sprite sprite = null;
        mat = Color.black;
        found = true;

        GameObject dressupResource = Resources.Load("Textures/Wardrobe/C" + categoryID + "_P" + itemID) as GameObject;
        if (dressupResource != null)
        {
            sprite = dressupResource.GetComponent<SpriteRenderer>().sprite;
            // Get color from Plist global values.
            if (categoryID == 0 || categoryID == 4)
            { // Makes sense for "Colored mane and tails" and "Colored manes"
                mat = GetPlistColot("HairColor_" + itemID);
            }
            else
            {
                mat = dressupResource.GetComponent<SpriteRenderer>().color;
            }
            // A black colour marks the end of the category list for CreateCategoryButtons, yet the
            // sprite is still returned.
            if (mat == Color.black)
            {
                Debug.Log("NOT FOUND");
                found = false;
                return sprite;
            }
        }
        else
        {
            // Fallback resource naming is used when no "C<cat>_P<item>" prefab exists; any sprite
            // found this way gets black as its colour, so it is not tinted.
            GameObject dressupResourceExtra = (GameObject)Resources.Load("Textures/Wardrobe/category_" + categoryID + "_item_" + itemID);

            if (dressupResourceExtra != null)
            {
                sprite = dressupResourceExtra.GetComponent<SpriteRenderer>().sprite;
            }
        }
        return sprite;
    }
    /// <summary>
    /// Creates smaller/larger effect to itmes.
    /// </summary>
    /// <param name="g">G.</param>
    /// <param name="categoryID">Category I.</param>
    /// <param name="itemID">Item I.</param>
    /// <param name="seteffect">If set to <c>true</c> seteffect.</param>
    /// <param name="playeffect">If set to <c>true</c> playeffect.</param>
    private void CreateButtonEffect<T>(GameObject g, int categoryID, int itemID, bool seteffect = true, bool playeffect = true) where T : DressUpEffect
    {
        // Blocks the shop navigation buttons until EffectEnd puts this back.
        ShopNavUI.ignoreBtn = true;

        m_TempEffect = (GameObject)Instantiate(m_EffectSlideObject);

        // The effect moves a copy of the button with every visual child hidden, so the real list
        // entry stays where it is.
        GameObject newG = (GameObject)Instantiate(g);
        newG.transform.SetParent(m_GUIRoot.transform, false);
        newG.GetComponent<RectTransform>().position = g.GetComponent<RectTransform>().position;
        newG.GetComponent<Image>().enabled = false;

        newG.transform.Find("SELECTED").gameObject.SetActive(false);
        newG.transform.Find("SELECTED2").gameObject.SetActive(false);
        newG.transform.Find("Price_Field").gameObject.SetActive(false);
        newG.transform.Find("Text").gameObject.SetActive(false);
        newG.transform.Find("Icon").gameObject.SetActive(false);
        newG.transform.Find("Icon_Outline").gameObject.SetActive(false);
        m_TempEffect
            .transform
            .SetParent(m_GUIRoot.transform.Find("ScrollRect/DressUpItems/" + "cat_" + categoryID + "_item_" + itemID), false);
        m_TempEffect.GetComponent<RectTransform>().anchoredPosition3D = g.GetComponent<RectTransform>().anchoredPosition3D + new Vector3(0, -15, -100);
        m_TempEffect.transform.GetChild(0).GetComponent<CircularGUIMovement>().enabled = true;
        m_TempEffect.transform.localPosition = Vector3.zero;

        T dressupEffect = newG.AddComponent<T>();

        // Category c flies to the child "Move<c+1>", so MovePositions must hold Move1 to Move6.
        Vector3 destinationPos = GameObject.Find("MovePositions").transform.Find("Move" + (categoryID + 1).ToString()).transform.position;

        dressupEffect.SetDestination(destinationPos);

        if (seteffect)
        {
            dressupEffect.SetDelegate(new ShopDelegate(EffectEnd), categoryID, itemID, playeffect);
        }
    }

    private void EffectEnd(int categoryID, int itemID, bool playeffect)
    {
        Fairy.instance.StartCoroutine(Fairy.instance.SayAfterApplyingDressup(1f));

        if (playeffect)
        {
            Vector3 particleposition = GameObject.Find("PonyDressUpPoints").transform.Find("Effect" + (categoryID + 1).ToString()).transform.position;
            GameObject effect = (GameObject)Instantiate(m_EffectObject, particleposition, Quaternion.identity);
            StartCoroutine(DestroyEffect(effect));
        }
        if (m_TempEffect != null)
        {
            // Emission is stopped first and the object is destroyed 1.5 s later, so particles
            // already out can fade away.
            m_TempEffect.transform.GetChild(0).particleSystem.enableEmission = false;
            Destroy(m_TempEffect, 1.5f);
        }
        m_DeactivateButtons = false;
        
        Sounds._Instance.PlayDressAudio();
        ChangeObject(categoryID, itemID);
        ShopNavUI.ignoreBtn = false;
    }

    IEnumerator DestroyEffect(GameObject g)
    {

        yield return new WaitForSeconds(3);
        Destroy(g);
    }

    private void LoadAllDefaultValues()
    {
        LoadPonyValues(0);
    }

    private void LoadPonyValues(int i)
    {
        for (int j = 0; j < ShopConstants.m_CategoriesCount; ++j)
        {
            ChangeObject(j, DressUpManagerRemake.GetInstance().GetSelectedItem(i, j), null, false);
        }
    }

    IEnumerator HornEffect(int categoryID, int itemID)
    {
        yield return new WaitForSeconds(0.3f);

        GameObject PonyObj = m_CharacterSelection.GetActivePony();
        Transform horn = PonyObj.transform.FindDeepChild("HornPivot");

        // The horn shrinks at 1 unit a second, so about one second from scale 1. The mesh is
        // swapped while it is hidden, and then it grows back three times as fast.
        while (horn.localScale.x > 0)
        {
            horn.localScale -= Vector3.one * Time.deltaTime * 1f;
            yield return null;
        }

        ChangeObject(categoryID, itemID, null, false);

        while (horn.localScale.x < 1)
        {
            horn.localScale += Vector3.one * Time.deltaTime * 3f;
            yield return null;
        }

        m_DeactivateButtons = false;
        yield return null;
    }

    IEnumerator PlayParticles(int categoryID)
    {
        yield return new WaitForSeconds(0.5f);

        Vector3 particleposition = GameObject.Find("PonyDressUpPoints2").transform.Find("Effect" + (categoryID + 1).ToString()).transform.position;
        GameObject effect = (GameObject)Instantiate(m_EffectObject, particleposition, Quaternion.identity);
        StartCoroutine(DestroyEffect(effect));
    }

    /// <summary>
    /// Sets all variables, called before the dressup item click is proccessed, starts making dress up item effect.
    /// </summary>
    /// <param name="_buy"> Can we buy this dress up item in shop.? </param>
    /// <param name="_categoryID">Category I.</param>
    /// <param name="_itemID">Item I.</param>
    /// <param name="_button">Button.</param>
    public void DressUpItemClick(bool _buy, int _categoryID, int _itemID, GameObject _button = null)
    {
        string category = Enum.GetName(typeof(DressupCategoriesNames), _categoryID); 
        FlurryStats.Instance.LogEvent("Dress_Up_Scene", category + "_Item_Selection", _itemID.ToString(), false);

        buy = _buy; // Can we buy this dress up item?

        // Set Variables.
        categoryID = _categoryID; // Dress up category ID.
        itemID = _itemID; // Dress up item ID.
        button = _button; // Is button now pressed.
        ponyID = CharacterSelection.activePonyId; // Current activePony.
        price = GetPrice(categoryID, itemID); // Item purchase price.
        cat = DressUpManagerRemake.GetInstance().GetCategoryData(ponyID, categoryID); // Get current DressupCategory data by ponyId and categoryId.

        // Tutorial state 5 is the step where the help finger points at an item; any item click
        // ends that step and hides the finger.
        if (Registry.tutorialState == 5)
        {
            tutorialHelpFinger.GetComponent<Image>().enabled = false;
            tutorialHelpFinger.gameObject.SetActive(false);
            Registry.scene.GetComponent<ShopScene>().TutorialPrepareMapArea();
            
            FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", (Registry.TutorialFlurryStates.Dressup_Wings).ToString()); 
        }
        // Does player own this item/has item been purchased?
        if (m_DeactivateButtons || !cat.m_Owned[itemID])
        {
            if (buy) // We try to purchase this item.
            {
                if (priceType == 'v') // Item has special 'video-adv' currency istead of strawberies/gems.
                {
                    if (PSDKSetup.Instance.RewardedAds.IsAdReady())
                    {
                        FlurryStats.Instance.LogEvent(
                            "Videos_Watch",
                            "Videos_Available_Clicks",
                            "Dreesup_" + Enum.GetName(typeof(DressupCategoriesNames), categoryID),
                            false
                        );
                        PSDKSetup.Instance.RewardedAds.Show(rvLocation);
                    }
                    else if (!LevelSelection.debugModeRV) // No video available/play error.
                    {                        
                        GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(m_ItemContainer.transform.position, -1); // Show a popup "No video available!".;
                    }

                    else PSDKSetup.Instance.RewardedAds.Show(rvLocation);

                    // For video items the click stops here; HandleAdDidClose calls
                    // DressUpItemClickContinue only once a rewarded video is completed.
                    return; // The item is applied once the video has been watched.
                }
                else if (priceType == 'b' && Registry.totalStrawberies < price)
                {
                    if (Registry.tutorialState == 0)
                        GameObject.Find("ministore-page2").GetComponent<MinistorePageUI>().ShowPopUp(Vector3.zero);

                    // There is no popup outside tutorial state 0, yet the click is still refused
                    // when strawberries are short.
                    return; // Item cannot be purchasef.
                }
                else if (priceType == 'g' && Registry.totalGems < price && Registry.tutorialState == 0)
                {
                    GameObject.Find("ministore-page2").GetComponent<MinistorePageUI>().ShowPopUp(Vector3.zero);

                    return; // Item cannot be purchasef.
                }
            }
        }
        // The input blocker is looked for under "Canvas" first, and "CanvasTutorial" is used in
        // its place when it is not found there. ChangeObject turns it off again.
        if (!m_GUIRoot.transform.Find("DisableInputs"))
        {
            m_GUIRoot = GameObject.Find("CanvasTutorial");
        }
        m_GUIRoot.transform.Find("DisableInputs").gameObject.SetActive(true);
        // This flag is cleared when the effect ends (EffectEnd, HornEffect) or right away when no
        // button was passed in.
        m_DeactivateButtons = true;

        DressUpItemClickContinue();
        CheckForNewDress();
    }

    /// <summary>
    /// Makes the dress up item click continue and starts makes dress up item effect.
    /// </summary>
    private void DressUpItemClickContinue()
    {
        if (button != null) // Button is selected.
        {
            // Play Animation.

            GameObject.Find("ItemWardrobeAnimation").GetComponent<ItemWardrobeAnimation>().PlayAnimation(categoryID);

            // If button is selected create it's effect.
            Sounds._Instance.PlayFairyAbraCadabraAudio();
            // Category 4 (horns) animates the horn scale in HornEffect. Its button effect runs
            // with playeffect false, so no second particle burst plays at the end.
            switch (categoryID)
            {
                case 0:
                    CreateButtonEffect<DressUpHairEffect>(button, categoryID, itemID);
                    break;
                case 1:
                    CreateButtonEffect<DressUpWingsEffect>(button, categoryID, itemID);
                    break;
                case 2:
                    CreateButtonEffect<DressUpNecklaceEffect>(button, categoryID, itemID);
                    break;
                case 3:
                    CreateButtonEffect<DressUpShoeEffect>(button, categoryID, itemID);
                    break;
                case 4:
                    StartCoroutine(HornEffect(categoryID, itemID));
                    CreateButtonEffect<DressUpEffect>(button, categoryID, itemID, true, false);
                    break;
                case 5:
                    CreateButtonEffect<DressUpSkinEffect>(button, categoryID, itemID);
                    break;
            }
        }
        else // Else play new item animations.
        {
            // If no button was passed in, for example from code or a finished video with a null
            // button, the item is applied at once and input is let through again without the
            // fly-to-pony effect.
            StartCoroutine(PlayParticles(categoryID));
            m_DeactivateButtons = false;
            ChangeObject(categoryID, itemID);
            Sounds._Instance.PlayDressAudio();
        }

        // cat.m_Owned is still false here for a new item, because SaveData marks it owned only
        // after this block; reversing the order would stop the currency from ever being taken.
        if (buy && !cat.m_Owned[itemID]) // If this item is new substract that strawbery/gem amount from saved StrawberryAmount variable.
        {
            if (priceType == 'b')
            {
                Registry.totalStrawberies -= price;
                GameObject.Find("strawberies-lbl").GetComponent<MenuElementController>().Awake();
            }
            else if (priceType == 'g')
            {
                Registry.totalGems -= price;
                GameObject.Find("gems-lbl").GetComponent<MenuElementController>().Awake();
            }
        }

        buy = false;
        // This runs after every applied item, whether it was owned already, bought or won by a
        // video, so the choice is remembered and ownership is set.
        SaveData(ponyID, categoryID, itemID);

    }

    /// <summary>
    /// Chnage's selectedall item visualisation and save variables.
    /// </summary>
    /// <param name="categoryID">Category I.</param>
    /// <param name="itemID">Item I.</param>
    private void ChangeObject(int categoryID, int itemID, GameObject pony = null,  bool playanim = true)
	{
		int ponyID = CharacterSelection.activePonyId;
		GameObject g = null;
		
		if (pony == null)
		{
			g = m_CharacterSelection.GetActivePony();
		}
		else
		{
			g = pony;
		}

		if (m_ItemButtons != null && m_ItemButtons[categoryID] != null)
		{
			m_ItemButtons[categoryID].DeselectAll();
			m_ItemButtons[categoryID].SelectButton(itemID);
		}

		// Prices are refreshed only if the category has a first button.
		if (m_ItemButtons != null && m_ItemButtons != null && m_ItemButtons[categoryID] != null && m_ItemButtons[categoryID].m_Buttons != null && m_ItemButtons[categoryID].m_Buttons[0] != null)
		{
			LoadPrices(categoryID);
		}

		switch (categoryID)
		{
		case 0: 
		{
			if (playanim)
				StartCoroutine(PlayAnim(g, "Hair"));

			//Switch off other hairs
			for (int i = 0; i < 4; i++)
			{
				g.transform.FindDeepChild("hair0" + (i + 1)).gameObject.SetActive(false);
				g.transform.FindDeepChild("Tale0" + (i + 1)).gameObject.SetActive(false);
			}

			GameObject hair = g.transform.FindDeepChild("hair0" + (itemID % 4 + 1)).gameObject;
			hair.SetActive(true);
			GameObject tale = g.transform.FindDeepChild("Tale0" + (itemID % 4 + 1)).gameObject;
			tale.SetActive(true);
			Renderer hairRenderer = hair.transform.Find("Mesh").GetComponent<Renderer>();
			Renderer taleRenderer = tale.transform.Find("Mesh").GetComponent<Renderer>();
			Material tintMaterial = (Material)Resources.Load("Textures/PonyVisual/Pony/HairTint" + itemID % 4);

			// The tint material is a loaded resource that is shared, so setting its colour changes
			// every renderer using that material.
			tintMaterial.color = GetPlistColot("HairColor_" + itemID);
			hairRenderer.material = tintMaterial;
			taleRenderer.material = tintMaterial;
		}
			break;
		case 1:
			// Items 0 to 3 use the Wings01 model and higher items use Wings02; the material for
			// each item is loaded by its full ID.
			g.transform.Find("Wings01").gameObject.SetActive(itemID <= 3);
			g.transform.Find("Wings02").gameObject.SetActive(itemID > 3);

			Renderer wingsRenderer = g.transform.Find("Wings0" + (itemID <= 3 ? 1 : 2)).GetComponent<Renderer>();
			wingsRenderer.material = (Material)Resources.Load("Textures/PonyVisual/Pony/Wings" + itemID);
			break;
		case 2:
			Renderer necklaceRenderer = g.transform.Find("Bracelet01").GetComponent<Renderer>();
			necklaceRenderer.material = (Material)Resources.Load("Textures/PonyVisual/Pony/Necklace" + itemID);
			break;
		case 3:
			Renderer shoeRenderer = g.transform.Find("Pony-body").GetComponent<Renderer>();
			Material shoeMaterial = (Material)Resources.Load("Textures/PonyVisual/Pony/Shoe" + itemID);

			// Material slot 1 of the body holds the horseshoes and slot 0 holds the skin (see
			// category 5); only the texture is copied.
			shoeRenderer.materials[1].mainTexture = shoeMaterial.mainTexture;

			// Look for all particle systems in pony horseshoes and change their material.
			for (int i = 0; i < 4; i++)
			{
				Transform parts = g.transform.FindDeepChild("Particles_legs0" + (i + 1));
				parts.GetComponent<ParticleSystem>().renderer.material = (Material)Resources.Load("Textures/PonyVisual/Pony/Particles" + itemID);
			}
			break;
		case 4:
			Transform horn = g.transform.FindDeepChild("HornPivot");
			if (playanim)
			{
				if (Sounds._Instance != null)
				{
					Sounds._Instance.PlayAttackAudio();
				}
				StartCoroutine(PlayThrowingAnim(itemID));
			}
			GameObject hornMesh = (GameObject)Resources.Load("Textures/PonyVisual/Pony/Horn" + itemID % 4, typeof(GameObject));
			horn.GetComponent<MeshFilter>().sharedMesh = hornMesh.GetComponent<MeshFilter>().sharedMesh;
			horn.GetComponent<MeshRenderer>().sharedMaterial = hornMesh.GetComponent<MeshRenderer>().sharedMaterial;
			// The horn mesh variant is itemID % 4, and the colour comes from the same HairColor
			// setting as the manes. The shared material is changed for everything that uses it.
			horn.GetComponent<MeshRenderer>().sharedMaterial.color = GetPlistColot("HairColor_" + itemID);
			break;
		case 5:
			if (playanim)
				StartCoroutine(PlayAnim(g, "Skin"));
			
			Renderer bodyRenderer = g.transform.Find("Pony-body").GetComponent<Renderer>();
			Material bodyMaterial = (Material)Resources.Load("Textures/PonyVisual/Pony/Skin" + itemID);

			bodyRenderer.materials[0].SetTexture("_DiffuseTex", bodyMaterial.GetTexture("_DiffuseTex"));
			bodyRenderer.materials[0].SetTexture("_DecalTex", bodyMaterial.GetTexture("_DecalTex"));
			// A blend of 0 sets the shader's _Blend input back to zero when the new skin is
			// applied.
			bodyRenderer.materials[0].SetFloat("_Blend", 0f);
			bodyRenderer.materials[0].SetColor("_DiffuseColor", bodyMaterial.GetColor("_DiffuseColor"));
			bodyRenderer.materials[0].SetColor("_DecalColor", bodyMaterial.GetColor("_DecalColor"));
			break;
		}
		// Input blocking ends here, at the moment the item has been applied visually.
		if (m_GUIRoot != null && m_GUIRoot.transform.Find("DisableInputs"))
        {
			m_GUIRoot.transform.Find("DisableInputs").gameObject.SetActive(false); // Enable all button inputs
		}
    }

    /// <summary>
    /// Animation of switching items again and again.
    /// </summary>
    /// <returns>The anim.</returns>
    /// <param name="g">G.</param>
    /// <param name="pname">Pname.</param>
    private IEnumerator PlayAnim(GameObject g, string pname)
    {
        g.GetComponent<Animator>().SetBool(pname, true);
        // The bool is held true for 0.1 s, which is long enough for the Animator to pick up the
        // transition; it is then cleared so that it can fire again.
        yield return new WaitForSeconds(0.1f);
        g.GetComponent<Animator>().SetBool(pname, false);
    }
    
	/// <summary>
	/// Animation for throwing.
	/// </summary>
	/// <returns>The throwing animation.</returns>
	/// <param name="itemID">Item I.</param>
	private IEnumerator PlayThrowingAnim(int itemID)
	{
		if (m_CharacterSelection.GetActivePony() != null)
		{
			Animator animator = m_CharacterSelection.GetActivePony().GetComponent<Animator>();
			animator.SetBool("Throw", true);
			// Animator layer 1 is set to 0.7 weight for the throw and is not set back in this
			// method.
			animator.SetLayerWeight(1, 0.7f);

			yield return new WaitForSeconds(0.5f);
			
			Vector3 pos = animator.transform.FindDeepChild("HornPivot").position;
			Quaternion rot = animator.transform.FindDeepChild("HornPivot").rotation;
			
			GameObject g = (GameObject)Instantiate(
				Resources.Load("Textures/PonyVisual/Pony/HornParticles" + itemID % 4),
				pos, rot
			);
			
			g.rigidbody.AddForce(g.transform.forward * 100);
			Destroy(g, 3);
		}
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Gets the price of the item by itemID and category ID.
    /// </summary>
    /// <returns>The price.</returns>
    /// <param name="categoryID">Category I.</param>
    /// <param name="itemID">Item I.</param>
    private int GetPrice(int categoryID, int itemID)
	{
		string valueData = Settings.getGameData("Shop_Category_" + categoryID + "_Item_" + itemID, "b0");
		// The first character is the currency letter and the rest is the amount; a value with no
		// digits after the letter makes int.Parse throw.
		int value = int.Parse(valueData.Substring(1));
		// Side effect: priceType is overwritten on every call, so any code that reads priceType
		// refers to the last item priced. A setting such as "g25" gives price 25 with gems; the
		// default "b0" gives a free strawberry price.
		priceType = valueData[0]; // Get equal char by shop category and item category.
        return value;
    }

    /// <summary>
    /// Sets the strawberry/gem price text to you purchase button.
    /// </summary>
    /// <param name="component">Component.</param>
    /// <param name="price">Price.</param>
    private void SetPrice(Transform component, int price)
	{
		Text priceText = component.GetComponent<Text>();
		// Free items (price 0) are left out of colour updates, and so are video items, whose text
		// is cleared later.
		if (price > 0)
		{
			allPrices.Add(priceText);
		}

		priceText.text = price.ToString();

		int amount = Registry.totalStrawberies;
		if (priceType == 'g')
		{
			amount = Registry.totalGems;
		}
		
		// At creation time only gem prices are coloured red. UpdatePricesColor handles both
		// currencies afterwards.
		if ( priceType == 'g' && Registry.tutorialState == 0 && price > amount)
		{
			priceText.color = Color.red;
		}
	}

    /// <summary>
    /// Updates all prices color if player is able to purchase item.
    /// </summary>
    /// <param name="force">If set to <c>true</c> force.</param>
    public static void UpdatePricesColor(bool force = false)
	{
		if (Registry.tutorialState == 0 || force)
		{
			foreach(Text text in allPrices)
			{
				// Empty text marks a video item, whose label was cleared, and it is skipped so
				// int.Parse gets only numbers.
				if (text.text.Length > 0)
				{
					int price = int.Parse(text.text);
					Transform PriceField = text.transform.parent.FindChild("Price_Field");
					if (PriceField && PriceField.gameObject.activeSelf)
					{
						float amount = Registry.totalStrawberies;
						// The currency is read from the visible gem icon, not from the settings.
						if (PriceField.FindChild("gem").gameObject.activeSelf)
						{
							amount = Registry.totalGems;
						}
						
						if (price > amount)
						{
							text.color = Color.red;
						}
						else
						{
							text.color = Color.white;
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Chnages the currency sprite by price type.
    /// </summary>
    /// <param name="component">Component.</param>
    private void SetPriceType(Transform component)
	{
		component.FindChild("berrie").gameObject.SetActive(priceType == 'b');
		component.FindChild("video-adv").gameObject.SetActive(priceType == 'v');
		component.FindChild("gem").gameObject.SetActive(priceType == 'g');
	}

    /// <summary>
    /// Shows the category of dressup items.
    /// </summary>
    /// <param name="categoryID">Category I.</param>
    public void ShowCategory(int categoryID, bool logFlurryEvent = true)
	{
		// The event is logged only while the arrow to the map levels is visible.
		if (GameObject.Find("Canvas").transform.FindChild("arrow-right-to-map-levels").gameObject.activeSelf)
		{
			string category = Enum.GetName(typeof(DressupCategoriesNames), categoryID); 
			FlurryStats.Instance.LogEvent("Dress_Up_Scene", "Category_Selection", category, false);
        }
			
		lastCatId = categoryID; // Save last category to view
		if (m_ItemButtons != null)
		{
			for (int i = 0; i < m_ItemButtons.Length; i++)
			{
				m_ItemButtons[i].EnableButtons(false);
			}
			
			for (int i = 0; i < m_CategoryButtons.Length; i++)
			{
				m_CategoryButtons[i].transform.Find("ActiveBtnBg").gameObject.SetActive(false);
			}
			
			m_ItemButtons[categoryID].EnableButtons(true);
			m_CategoryButtons[categoryID].transform.Find("ActiveBtnBg").gameObject.SetActive(true);
			
			LoadPrices(categoryID, logFlurryEvent);
			ChangeSprites(categoryID);
			// The content height is set to fit only the visible category, and scrolling goes back
			// to the top.
			m_ItemContainer.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(m_ItemContainer.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, m_ItemButtons[categoryID].GetHeight());
			m_ItemContainer.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}
	}

    /// <summary>
    /// Disables all categories except one. This is used in Shop tutorial scene.
    /// </summary>
    /// <param name="activeCategoryId">Active category I.</param>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public void DisableOtherCategories(int activeCategoryId, bool enabled = false)
	{
		for (int i = 0; i < m_CategoryButtons.Length; i++)
		{
			if (i != activeCategoryId)
			{
				m_CategoryButtons[i].GetComponent<Button>().interactable = enabled;
			}
		}
	}

    /// <summary>
    /// Puts help finger to formated position. This method is used in Shop tutorial.
    /// </summary>
    /// <param name="categoryId">Category I.</param>
    /// <param name="elementId">Element I.</param>
    /// <param name="delay">Delay.</param>
    /// <param name="andFlyToItem">And fly to item.</param>
    public IEnumerator EnableHelpFingerOnTutoriaItem(int categoryId, int elementId, float delay = 0, GameObject andFlyToItem = null)
	{
		yield return new WaitForSeconds(0.3f);
		
		tutorialHelpFinger = m_ItemButtons[categoryId].m_Buttons[elementId].transform.FindChild("help-finger").transform;
		tutorialHelpFinger.transform.localPosition = new Vector3(120, -50, 0);
		tutorialHelpFinger.transform.SetParent(GameObject.Find("CanvasTutorial").transform);
		tutorialHelpFinger.localEulerAngles = new Vector3(0, 0, 270);
		
		Transform fingerIntroParticle = GameObject.Find("UIParticles").transform.FindChild("ParticlesExplosionUI");
		
		if (andFlyToItem)
		{
			yield return new WaitForSeconds(1.0f);
			
			TweenScale tweenScale = andFlyToItem.GetComponent<TweenScale>();
			TweenPosition tweenPst = andFlyToItem.GetComponent<TweenPosition>();
			
			tweenScale.from = andFlyToItem.transform.localScale;
			tweenScale.to = tweenScale.from * 0.4f;
			tweenScale.Reset();
			tweenScale.Play(true);
			
			tweenPst.from = andFlyToItem.transform.localPosition;
			// The item flies to 120,-60 from the finger; the finger itself is placed 120,-50 away
			// from its button.
			tweenPst.to = tutorialHelpFinger.transform.localPosition - new Vector3(120, -60, 0);
			tweenPst.Reset();
			tweenPst.Play(true);
			tweenPst.duration = 0.7f;
			
			Color nowColor = andFlyToItem.GetComponent<Image>().color;
			nowColor.a = 0;
			TweenParms parms = new TweenParms();
			parms.Prop("color", nowColor);
			
			Color secondColor = andFlyToItem.transform.GetChild(0).GetComponent<Image>().color;
			secondColor.a = 0;
			
			// The second Prop call sets the same "color" property again, and both tweens below use
			// these parms; the second tween also gets a 0.9 s delay.
			parms.Prop("color", secondColor);
			
			HOTween.To(andFlyToItem.GetComponent<Image>(), 1.0f, parms);
			HOTween.To(andFlyToItem.transform.GetChild(0).GetComponent<Image>(), 0.3f, parms.Delay(0.9f));
		}
		
		yield return new WaitForSeconds(delay);
		
		if (andFlyToItem)
		{
			andFlyToItem.SetActive(false);
		}
		
		Vector3 delta = new Vector3(30, 0, 0);
		fingerIntroParticle.transform.position = tutorialHelpFinger.transform.position + delta;
		
		Sounds._Instance.PlayHappydAudio();
		
		fingerIntroParticle.gameObject.SetActive(false);
		fingerIntroParticle.GetComponent<ParticleSystem>().Stop();
		fingerIntroParticle.GetComponent<ParticleSystem>().Clear();
		
		fingerIntroParticle.GetComponent<ParticleSystem>().Play();
		
		fingerIntroParticle.gameObject.SetActive(true);
		TweenScale scale = tutorialHelpFinger.gameObject.AddComponent<TweenScale>();
		scale.delay = 0.5f;
		scale.duration = 0.5f;
		scale.from = new Vector3(0, 0, 0);
		scale.to = tutorialHelpFinger.transform.localScale;
		tutorialHelpFinger.transform.localScale = Vector3.zero;
		
		tutorialHelpFinger.gameObject.SetActive(true);
		// From() begins the finger 50 units away from its position and moves it back, repeating
		// forever with a yoyo.
		HOTween.From(tutorialHelpFinger.transform, 0.75f, 
		             new TweenParms()
		             .Prop("localPosition", new Vector3(50, 0, 0), true)
		             .Ease(EaseType.EaseInBack).
		             Loops(-1, LoopType.Yoyo)
		             .Delay(1f)
		             );
	}

    /// <summary>
    /// Disables category buttons. This is used in Shop tutorial.
    /// </summary>
    /// <param name="categoryId">Category I.</param>
    /// <param name="keepActiveElId">Keep active element I.</param>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public void DisableCategoryButtons(int categoryId, int keepActiveElId, bool enabled = false)
	{
		for (int i = 0; i < m_ItemButtons[categoryId].m_Buttons.Count; i++)
		{
			if (i != keepActiveElId)
			{
				m_ItemButtons[categoryId].m_Buttons[i].GetComponent<Button>().interactable = enabled;
			}
		}
	}

    /// <summary>
    /// Ignore previous disables and enable all buttons. This is used in Shop tutorial.
    /// </summary>
    /// <param name="catId">Cat I.</param>
    public void DisableTutorialButotnsIgnore(int catId)
	{
		for (int i = 0; i < m_ItemButtons[catId].m_Buttons.Count; i++)
		{
			m_ItemButtons[catId].m_Buttons[i].GetComponent<Button>().interactable = true;
		}
		
		for (int i = 0; i < m_CategoryButtons.Length; i++)
		{
			m_CategoryButtons[i].GetComponent<Button>().interactable = true;
		}
	}

    /// <summary>
    /// Changes dress up category item icons.
    /// </summary>
    /// <param name="categoryID">Category I.</param>
    private void ChangeSprites(int categoryID)
	{
		int ponyID = CharacterSelection.activePonyId;
		
		// Outline icons appear only when a "C<cat>_P<ponyID>" resource exists for the active pony;
		// each button then takes the first child sprite of "C<cat>_P<i>", so that resource must
		// exist for every item index.
		GameObject dressupResource = (GameObject)Resources.Load("Textures/Wardrobe/C" + categoryID + "_P" + ponyID);
		if (dressupResource == null)
		{
			m_ItemButtons[categoryID].EnableButtonsOutline(false);
			return;
		}
		m_ItemButtons[categoryID].EnableButtonsOutline(true);
		for (int i = 0; i < m_ItemButtons[categoryID].m_Buttons.Count; i ++)
		{
			GameObject dressupResourceP = (GameObject)Resources.Load("Textures/Wardrobe/C" + categoryID + "_P" + i);
			Image Icon = m_ItemButtons[categoryID].m_Buttons[i].transform.Find("Icon").GetComponent<Image>();
			// The Icon lookup just above is replaced; only the outline image gets the sprite.
			Icon = m_ItemButtons[categoryID].m_Buttons[i].transform.Find("Icon_Outline").GetComponent<Image>();

			Icon.sprite = dressupResourceP.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
			Icon.SetNativeSize();
		}

		m_LastActivePony = ponyID;
	}

    /// <summary>
    /// Loads all active item price amounts.
    /// </summary>
    /// <param name="categoryID">Category I.</param>
    private void LoadPrices(int categoryID, bool logFlurryVideo = false)
	{
		PonyShopCategory cat = DressUpManagerRemake.GetInstance().GetCategoryData(CharacterSelection.activePonyId, categoryID);

		for (int i = 0; i < m_ItemButtons[categoryID].m_Buttons.Count; i++)
		{
			// Video bookkeeping is skipped when Registry.pilnas is "taip". Purchase buttons are
			// still refreshed below.
			if (Registry.pilnas != "taip")
			{
				string valueData = Settings.getGameData("Shop_Category_" + categoryID + "_Item_" + i, "b0");
				char currencyType = valueData[0];
				bool isSelected = m_ItemButtons[categoryID].m_Buttons[i].transform.Find("SELECTED2").gameObject.activeSelf;

				if (currencyType == 'v' && !isSelected)
				{
					if (resetRvValues && Registry.tutorialState == 0)
					{
						// During the first setup in tutorial state 0, video items that are not
						// selected go back to not owned, so they have to be unlocked again with a
						// video.
						cat.m_Owned[i] = false;
					}

					// Only the first video item that is not owned in this call logs an impression;
					// the flag is set back after the loop so the next call can log again.
					if (itsMy1stTime && logFlurryVideo && !cat.m_Owned[i])
					{
						string impressionName = String.Empty;

						if (PSDKSetup.Instance.RewardedAds.IsAdReady()) impressionName = "Videos_Impressions";
						else impressionName = "Videos_Not_Available_Impressions";

						FlurryStats.Instance.LogEvent(
							impressionName,
							impressionName,
							"Dreesup_" + Enum.GetName(typeof(DressupCategoriesNames), categoryID),
							false
						);

						itsMy1stTime = false;
					}
				}
			}
			m_ItemButtons[categoryID].ShowPrice(i, (!cat.m_Owned[i])); // Show purchase button.
		}
		itsMy1stTime = true; //Reset flag after logs.
	}
    
	/// <summary>
	/// Saves the data.
	/// </summary>
	/// <param name="PonyID">Pony I.</param>
	/// <param name="CategoryID">Category I.</param>
	/// <param name="ItemID">Item I.</param>
	public void SaveData(int PonyID, int CategoryID, int ItemID, bool updateItemPrice = false, bool selectNewItem = true)
	{
        // Get selected dress up category data by ponyID and categoryID.
		PonyShopCategory cat = DressUpManagerRemake.GetInstance().GetCategoryData(PonyID, CategoryID);
		
        // Change dress up category to new one.
        if (selectNewItem)
        {
            cat.m_SelectedID = ItemID;
        }
		// Saving always marks the item as owned, even when selectNewItem is false.
		cat.m_Owned[ItemID] = true;
		
		DressUpManagerRemake.GetInstance().SetCategoryData(PonyID, CategoryID, cat);

        // If player is buying new dress up item, from the shop screen but not dress up screen, update prices.
        if (updateItemPrice && nowDressupEnabled && CategoryID == lastCatId)
        {
            ShowCategory(CategoryID, false);
        }
    }

    /// <summary>
    /// Marks all items of the active pony as owned.
    /// </summary>
	public void BuyFull()
	{
		if (m_ItemButtons != null)
		{
			for (int i = 0; i < m_CategoryButtons.Length; i++)
			{
				PonyShopCategory shopCat = DressUpManagerRemake.GetInstance().GetCategoryData(CharacterSelection.activePonyId, i);

				if (m_ItemButtons[i] != null && m_ItemButtons[i].m_Buttons != null)
				{
					for (int j = 0; j < m_ItemButtons[i].m_Buttons.Count; j++)
					{
						// Items beyond the stored ownership array are left alone, which avoids
						// going out of range when there are more buttons than saved entries.
						if (j < shopCat.m_Owned.Length)
						{
							shopCat.m_Owned[j] = true;
							m_ItemButtons[i].ShowPrice(j, !shopCat.m_Owned[j]);
						}
					}

					DressUpManagerRemake.GetInstance().SetCategoryData(CharacterSelection.activePonyId, i, shopCat);
				}
			}
		}
	}
}
