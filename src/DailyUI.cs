/*
 * Shows the daily coin bonus. Awake reads the day number from CoinManager, or testDay when set.
 * Start lays out the seven-column strip for that day, hides MainUI's buttons and slides the panel
 * in 1.5 s later. SelectDay highlights the day, ticks earlier days and slides the highlight from
 * the previous column, starting the fireworks when it lands. Collecting adds GetDailyBonus coins,
 * records the day, restores MainUI and queues an interstitial. With no bonus day only the
 * interstitial is queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class DailyUI : MonoBehaviour {

	private const float POPUP_SHOW_DURATION = 1f;

	public List<GameObject> bonusLabels = new List<GameObject>();
	public List<GameObject> selectedLabels = new List<GameObject>();
	public List<GameObject> okIcons = new List<GameObject>();
	public GameObject dailyPanel;
	public GameObject selectedPanel, selectedPanelBottom;
	public GameObject cb;

	public ParticleSystem fireworksParticles;

	private int bonusDay;
	/// <summary>
	/// A value above 0 replaces the day from CoinManager; 8 exercises the beyond-seven path.
	/// </summary>
	[Range(0f, 8)] public int testDay;
	private bool sevenPlusDay;

	public float scaleFactor = 0.8f;

	/// <summary>
	/// Object names looked up in FindUIElements, in day order; a missing object is skipped, so
	/// later ones shift down one index.
	/// </summary>
	private string[] lblNames = {
		"coins 1 (+10)", 
		"coins 2 (+25)", 
		"coins 3 (+50)", 
		"coins 4 (+100)", 
		"coins 5 (+250)", 
		"coins 6 (+500)",
		"coins 7 (+500)"
	};

	private string[] lblNamesSelected = {
		"selected coins 1 (+10)", 
		"selected coins 2 (+25)", 
		"selected coins 3 (+50)", 
		"selected coins 4 (+100)", 
		"selected coins 5 (+250)", 
		"selected coins 6 (+500)",
		"selected coins 7 (+500)"
	};

	/// <summary>
	/// Six ticks suffice because ticks mark only days before the current one, and the highest index
	/// is 6.
	/// </summary>
	private string[] okNames = {
		"ok 1",
		"ok 2",
		"ok 3",
		"ok 4",
		"ok 5",
		"ok 6"
	};

	/// <summary>
	/// Local x of each day's column, 176 apart, indexed by zero-based day.
	/// </summary>
	private float[] selectedPanelPos = {
		-528f, 
		-352f, 
		-176f, 
		0f, 
		176f, 
		352f,
		528f
	};

	private int sW, sH;
	
	// unity event functions

	void Awake() {

		var isDefaultScale = true;
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];

		if (sH > 1500 && isDefaultScale) {
			scaleFactor = 1.9f;
			isDefaultScale = false;
		}

		if (sH > 700 && isDefaultScale) {
			scaleFactor = 1.2f;
		}

		// The value kept is 1.2 * sH / 800: sH 1000 gives 1.5.
		scaleFactor = 1.2f * sH / 800f;
		if (dailyPanel) dailyPanel.transform.localScale *= scaleFactor;

		CoinManager.GetInstance().SetDebug(true);
		bonusDay = CoinManager.GetInstance().GetDay();
		if (testDay > 0) bonusDay = testDay;

	}

	void Start() {

		if (dailyPanel) {
			NGUITools.SetActive(dailyPanel, true);
		}

		FindUIElements();
		Show(false);

		// Any day above 0 earns a bonus; SelectDay runs now so the strip is laid out before the
		// delayed slide-in.
		if (bonusDay > 0) { // give daily bonus
			var bDay = bonusDay.ToString();
			if (bonusDay > 7) bDay = "7+";

			var mainUI = GameObject.Find("MainUI"); 
			if (mainUI) mainUI.GetComponent<MainUI>().ShowButtons(false);

			SelectDay(bonusDay);

			Invoke("ActivateDailyBonus", 1.5f);

		} else { // no bonus show CB
			Debug.LogWarning("No bonus today, showing CB");
			// No panel is shown; the interstitial follows after one second.
			StartCoroutine(ShowInterstitial());
		}

	}

	void Update() { 

		CollectBtnPressed();

	}


	private void Show(bool show) { 
		if (dailyPanel) {
			dailyPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, show ? 0 : 2);

		}

		Settings.popupActive = show;
		
	}

	private void CollectBtnPressed() { 
		var inst = VCButtonBase.GetInstance("CollectB");
		if (inst && inst.PressEndedThisFrame) { 
			if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
				Debug.LogWarning("CollectB pressed at > " + Time.time);

				// Days above 7 pay the day-7 amount; day 0 pays nothing.
				var bonus = GetDailyBonus(bonusDay);
				Debug.LogWarning("$$$ bonus=" + bonus);

				CoinManager.GetInstance().AddCoins(bonus);
				// Records the collection with CoinManager so the bonus is not offered again the
				// same way.
				CoinManager.GetInstance().SetDay();

				Show(false);

				var mainUI = GameObject.Find("MainUI"); 
				if (mainUI) mainUI.GetComponent<MainUI>().ShowButtons(true);

				if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();

				Debug.LogWarning("Showing CB after bonus collected");
				StartCoroutine(ShowInterstitial());

			}
		}
	}

	private IEnumerator ShowInterstitial() {

		// Waits POPUP_SHOW_DURATION (1 s) before requesting the session-start interstitial.
		yield return new WaitForSeconds(POPUP_SHOW_DURATION);
		AdService.Instance().ShowInterstitialOnStart("sessionStart");
	}

	private void ActivateDailyBonus() {
		Settings.popupActive = true;

		if (dailyPanel) {			
			// Starts one offset above view and slides down to 0.
			dailyPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, 1f);

			var parms = new TweenParms().Prop("relativeOffset", new Vector2(0f, 0f));
			parms.OnComplete(PopupTweenComplete);

			HOTween.To(dailyPanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, parms);

		}

		var mainUI = GameObject.Find("MainUI"); 
		if (mainUI) mainUI.GetComponent<MainUI>().ShowButtons(false);
	}


	private void PopupTweenComplete(TweenEvent e) {

	}

	// UI

	private void FindUIElements() {
		if (!dailyPanel) {
			dailyPanel = GameObject.Find("Daily (C)");
			if (dailyPanel) dailyPanel.transform.localScale *= scaleFactor;
		} 

		for (var i = 0; i < lblNames.Length; i++) {
			var lbl = GameObject.Find(lblNames[i]);
			if (lbl) bonusLabels.Add(lbl);
		}

		for (var i = 0; i < lblNamesSelected.Length; i++) {
			var lbl = GameObject.Find(lblNamesSelected[i]);
			if (lbl) selectedLabels.Add(lbl);
		}

		for (var i = 0; i < okNames.Length; i++) {
			var ok = GameObject.Find(okNames[i]);
			if (ok) okIcons.Add(ok);
		}

		selectedPanel = GameObject.Find("selected-panel");

		selectedPanelBottom = GameObject.Find("selected-panel-bottom");
	}

	private void SelectDay(int day) { 
		bonusDay = day;
		sevenPlusDay = day > 7;
		// Days above 7 are flagged in sevenPlusDay, then clamped and made 0-based: day 3 becomes
		// index 2 and day 9 becomes index 6.
		day = Mathf.Clamp(day, 1, 7);
		day--;
		for (var i = 0; i < bonusLabels.Count; i++) {
			// The plain label of the current day is hidden so its selected label, shown next,
			// replaces it.
			if (bonusLabels[i]) NGUITools.SetActive(bonusLabels[i], i != day);
		}

		for (var i = 0; i < selectedLabels.Count; i++) {
			if (selectedLabels[i]) NGUITools.SetActive(selectedLabels[i], i == day);
		}

		for (var i = 0; i < okIcons.Count; i++) {
			// Ticks go on earlier days only: index 2 shows ticks 0 and 1.
			if (okIcons[i]) NGUITools.SetActive(okIcons[i], i < day);
		}

		if (selectedPanel) { 
			// For index 2 the highlight starts at -352, waits 3 s and slides to -176 over 1.5 s,
			// then fires. Index 0 and any day past 7 skip the slide.
			if (day > 0 && !sevenPlusDay) {
				selectedPanel.transform.SetLocalPositionX(selectedPanelPos[day - 1]);

				var parms = new TweenParms().Prop("localPosition", 
					new Vector3(selectedPanelPos[day], selectedPanel.transform.localPosition.y, selectedPanel.transform.localPosition.z));
				parms.Delay(3f);
				parms.OnComplete(DayTweenComplete);

				HOTween.To(selectedPanel.transform, 1.5f, parms);

				// Index 6 (exactly day 7) also slides the bottom highlight from 352 to 528.
				if (day == 6) {
					var parms2 = new TweenParms();
					selectedPanelBottom.transform.SetLocalPositionX(selectedPanelPos[day - 1]);

					parms2.Prop("localPosition", 
						new Vector3(selectedPanelPos[day], selectedPanelBottom.transform.localPosition.y, selectedPanelBottom.transform.localPosition.z));
					parms2.Delay(3f);
					
					HOTween.To(selectedPanelBottom.transform, 1.5f, parms2);
				}
			} else {

				// Placed directly on the day's column; fireworks still follow 3 s later.
				selectedPanel.transform.SetLocalPositionX(selectedPanelPos[day]);

				Invoke("DayTweenComplete", 3f);
			}
		}


		if (selectedPanelBottom) {
			// The bottom highlight is visible only on the seventh column.
			NGUITools.SetActive(selectedPanelBottom, day == 6);
		}

		if (fireworksParticles) {
			fireworksParticles.transform.SetLocalPositionX(selectedPanelPos[day]);
		}
	}

	private void DayTweenComplete() {
		if (fireworksParticles) fireworksParticles.Play();
		// The sound plays only if the popup is still active when the highlight lands.
		if (Sounds._Instance && selectedPanel && Settings.popupActive) Sounds._Instance.PlayDailyFireworksAudio(selectedPanel);
	}

	// utils 

	public int GetDailyBonus(int day) {
		if (day > 7) day = 7;
		switch (day) {
		case 1:
			return Settings.DAY_1_COINS;
		case 2:
			return Settings.DAY_2_COINS;
		case 3:
			return Settings.DAY_3_COINS;
		case 4:
			return Settings.DAY_4_COINS;
		case 5:
			return Settings.DAY_5_COINS;
		case 6:
			return Settings.DAY_6_COINS;
		case 7:
			return Settings.DAY_7_COINS;
		default:
			return 0;
		}
	}

}
