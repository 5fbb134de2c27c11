/*
 * Dialog for unlocking a player, opened by ChooseUI through ShowDialog with a zero-based player
 * index. While it is open, Show disables ChooseUI's player colliders and sets
 * Settings.dialogActive so ChooseUI stops polling. It also sets dialogUILocked and lists
 * "chooseDialog" for the back-button logic in both classes. Buy raises OnBuyPlayer with the stored
 * index, and ChooseUI then pays, unlocks and selects. Cancel and Ok simply hide the dialog and
 * backdrop; close and back do so only while "chooseDialog" is listed.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class DialogUI : MonoBehaviour {

	public GameObject dialogPanel;
	public GameObject blackBg;
	public GameObject choose;

	public GameObject[] buttons = new GameObject[3];

	private int playerId;

	private GameObject coinsLabel, dialogLabel;

	public float scaleFactor = 0.8f;
	
	private int sW, sH;


	// general events

	public static event Action<int> OnBuyPlayer;

	// unity event functions
	
	void Awake() {
		var isDefaultScale = true;
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];
		
		if (sH > 1500 && isDefaultScale) {
			scaleFactor = 1.9f;
			isDefaultScale = false;
		}
		
		// sH 1600 gives 1.9, sH 1080 gives 1.2, and sH 700 or less keeps the default 0.8.
		if (sH > 700 && isDefaultScale) {
			scaleFactor = 1.2f;
		}
		
		if (dialogPanel) dialogPanel.transform.localScale *= scaleFactor;		
	}
	
	void Start() {
		if (dialogPanel) {
			NGUITools.SetActive(dialogPanel, true);
		}
		
		ShowBlackBg(false);
		FindUIElements();
		Show(false);
	}
	
	void Update() {
		CloseBtnPressed();
		CancelBtnPressed();
		BuyBtnPressed();
		OkBtnPressed();

		if (coinsLabel) {
			// Refreshed every frame so the balance stays current after a purchase.
			coinsLabel.GetComponent<UILabel>().text = CoinManager.GetInstance().GetTotalCoins().ToString();
		}
	}

	private void Show(bool show) {
		if (dialogPanel) {
			dialogPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, show ? 0 : 2);
		}

		if (choose) {
			// Player buttons stay untouchable while the dialog is shown.
			choose.GetComponent<ChooseUI>().EnablePlayerButtons(!show);
		}

		Settings.dialogActive = show;

		if (show) {
			// dialogUILocked lets ChooseUI's back handler skip one press, so back closes this
			// dialog without also closing the choose panel.
			Settings.dialogUILocked = true;
			Settings.activePopups.Add("chooseDialog");
		}
		
	}
	
	private void ShowBlackBg(bool show) {
		if (blackBg) {
			NGUITools.SetActive(blackBg, show);
			
			if (show) {
				blackBg.GetComponent<UIPanel>().alpha = 0;
				
				var parms = new TweenParms().Prop("alpha", Settings.BLACK_BG_ALPHA);
				
				HOTween.To(blackBg.GetComponent<UIPanel>(), 0.5f, parms);
				
			}
		}
		
	}

	public void ShowDialog(int id, int buttons_count = 2) {
		playerId = id;
		if (dialogLabel) {

			// One button shows Ok only; two shows Cancel and Buy. Other counts leave the buttons
			// and text unchanged.
			if (buttons_count == 1) {
				DisableButton(buttons[0]);
				DisableButton(buttons[1]);
				EnableButton(buttons[2]);
				dialogLabel.GetComponent<UILabel>().text = "Not enough strawberries";
			} 

			if (buttons_count == 2) {
				EnableButton(buttons[0]);
				EnableButton(buttons[1]);
				DisableButton(buttons[2]);
				// id is zero-based here, indexing Settings.playerNames and playerUnlockCount
				// directly.
				dialogLabel.GetComponent<UILabel>().text = "Are you sure you want to buy " + Settings.playerNames[id] + " for " + Settings.playerUnlockCount[id] + " strawberries?";
			}
		}

		Show(true);
		ShowBlackBg(true);
	}
	
	private void CloseBtnPressed() {
		var inst = VCButtonBase.GetInstance("DialogCloseB");
		if (inst && inst.PressEndedThisFrame) {
			if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
				CloseDialog();
			}
		}
	}

	private void CloseDialog() {
		Debug.LogWarning("DialogCloseB pressed at > " + Time.time);

		// Acts only while "chooseDialog" is listed, then removes it.
		if (Settings.activePopups.Contains("chooseDialog")) {
			HOTween.Kill(blackBg.GetComponent<UIPanel>());
			Show(false);

			ShowBlackBg(false);

			if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();

			Settings.activePopups.Remove("chooseDialog");
		}
	}
	
	private void CancelBtnPressed() {
		var inst = VCButtonBase.GetInstance("DialogCancelB");
		if (inst && inst.PressEndedThisFrame) {
			if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
				Debug.LogWarning("DialogCancelB pressed at > " + Time.time);
				HOTween.Kill(blackBg.GetComponent<UIPanel>());
				Show(false);
				
				ShowBlackBg(false);

				if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();

			}
		}
	}
	
	private void BuyBtnPressed() {
		var inst = VCButtonBase.GetInstance("DialogBuyB");
		if (inst && inst.PressEndedThisFrame) {
			if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
				Debug.LogWarning("DialogBuyB pressed at > " + Time.time);

				HOTween.Kill(blackBg.GetComponent<UIPanel>());

				// Raised before hiding, so ChooseUI spends coins and selects the player while this
				// dialog is still marked active.
				if (OnBuyPlayer != null) OnBuyPlayer(playerId);
				Show(false);
				
				ShowBlackBg(false);

				if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();


			}
		}
	}

	private void OkBtnPressed() {
		var inst = VCButtonBase.GetInstance("DialogOkB");
		if (inst && inst.PressEndedThisFrame) {
			if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
				Debug.LogWarning("DialogOkB pressed at > " + Time.time);

				HOTween.Kill(blackBg.GetComponent<UIPanel>());

				Show(false);
				
				ShowBlackBg(false);

				if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();

			}
		}
	}

	private void FindUIElements() {
		if (!dialogPanel) {
			dialogPanel = GameObject.Find("Unlock (C)");
			if (dialogPanel) dialogPanel.transform.localScale *= scaleFactor;	
		} 
		choose = GameObject.Find("ChooseUI");

		coinsLabel = GameObject.Find("dialog-coins-lbl");
		dialogLabel = GameObject.Find("dialog-lbl");

		// Order matters: ShowDialog treats 0 as Cancel, 1 as Buy and 2 as Ok.
		buttons[0] = GameObject.Find("Dialog (C)/CancelB");
		buttons[1] = GameObject.Find("Dialog (C)/BuyB");
		buttons[2] = GameObject.Find("Dialog (C)/OkB");
	}

	void OnEnable() {
		BackButtonListener.OnBackPressed += CloseDialog;
	}

	void OnDisable() {
		BackButtonListener.OnBackPressed -= CloseDialog;
	}

	private void EnableButton(GameObject btn) {
		// An enabled button sits at z -3 with its collider on; DisableButton moves it to z 7 with
		// the collider off.
		btn.transform.SetLocalPositionZ(-3f);
		btn.collider.enabled = true;
	}

	private void DisableButton(GameObject btn) {
		btn.transform.SetLocalPositionZ(7f);
		btn.collider.enabled = false;
	}
}
