/*
 * Runs the player-choice popup. MenuScene.OnChoosePlayer slides the panel in. Each frame Update
 * polls the close button and the player buttons. Tapping an unlocked player selects it. Tapping a
 * locked one buys it at once if coins suffice, or asks DialogUI for a one-button notice. Purchases
 * made here or through DialogUI.OnBuyPlayer spend the price, unlock, then select. Every selection
 * writes the zero-based Registry.active_player_id, restyles the buttons, hides the panel and asks
 * GameMap to update. Settings.popupActive, activePopups and dialogUILocked are shared with the
 * other popups and the back button.
 */
using UnityEngine;
using Holoville.HOTween;

public class ChooseUI : MonoBehaviour {

	private const float POPUP_SHOW_DURATION = 1f;

	public GameObject[] players = new GameObject[4];
	public GameObject[] standingPlayers = new GameObject[4];
	public GameObject unlockPanel;
	public GameObject blackBg;
	public GameObject gameMap;

	public GameObject map;

	private GameObject chooseUp, choosePress;

	public GameObject dialog;
	public DialogUI dialogUI;

	public float scaleFactor = 0.8f;
	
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
		
		// The value kept is 1.2 * sH / 800, whatever the branches above set: sH 800 gives 1.2 and
		// sH 1600 gives 2.4.
		scaleFactor = 1.2f * sH / 800f;
		// Scales an inspector-assigned panel here; a panel found later in FindUIElements gets the
		// same factor there instead.
		if (unlockPanel) unlockPanel.transform.localScale *= scaleFactor;		
	}

	void Start() {
		if (unlockPanel) {
			NGUITools.SetActive(unlockPanel, true);
		}

		ShowBlackBg(false);
		FindUIElements();
		
		// GetLastActivePlayer is 1-based and Registry.active_player_id is 0-based, so player 3
		// becomes index 2.
		Registry.active_player_id = PlayerManager.GetInstance().GetLastActivePlayer() - 1;
		SetupPlayerButtons();
		if (map) map.GetComponent<GameMap>().SelectPlayer();

		// Parks the panel off-screen at offset 2 until HandleChoosePlayer slides it in.
		Show(false);

	}

	void OnEnable() {
		MenuScene.OnChoosePlayer += HandleChoosePlayer;
		DialogUI.OnBuyPlayer += HandleBuyPlayer;

		BackButtonListener.OnBackPressed += CloseUnlockPanel;

	}

	void OnDisable() {
		MenuScene.OnChoosePlayer -= HandleChoosePlayer;
		DialogUI.OnBuyPlayer -= HandleBuyPlayer;

		BackButtonListener.OnBackPressed -= CloseUnlockPanel;
		
	}

	void Update() {

		// All input is ignored while Settings.nextLevelNr is positive or dialogActive or
		// forParentsActive is set; DialogUI sets dialogActive while its dialog shows.
		if (Settings.nextLevelNr > 0) return;
		if (Settings.dialogActive || Settings.forParentsActive) return;

		CloseBtnPressed();

		// Button names are 1-based ("Player1B" belongs to players[0]), and i stays 1-based through
		// the unlock check and SelectPlayer.
		for (var i = 1; i <= players.Length; i++) {
			var inst = VCButtonBase.GetInstance("Player" + i + "B");
			if (inst && inst.PressEndedThisFrame) {
				// A press counts only if the touch ended over the button, or always in editor
				// mode.
				if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
					if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();

					// handle unlock
					if (i > 1 && PlayerManager.GetInstance().GetLockStatus(i) == 0) {
						// Player 1 never takes this unlock path, and lock status 0 means locked.
						// With enough coins the player is bought at once without confirmation,
						// passing the 0-based id that HandleBuyPlayer expects.
						if (CoinManager.GetInstance().CanUseCoins(PlayerManager.GetInstance().GetPrice(i))) {
							if (dialogUI) {
								HandleBuyPlayer(i - 1);
								break;
							}
						} else {
							// Without enough coins a one-button notice opens, and the break means
							// the locked player is not selected.
							if (dialogUI) {
								dialogUI.ShowDialog(i - 1, 1);
								break;
							}

							break;
						}

					}
					// select player
					SelectPlayer(i);
				}
			}
		}
	}


	// poup

	private void HandleBuyPlayer(int id) {
		// id arrives 0-based, both from Update and from DialogUI.OnBuyPlayer, whose playerId came
		// from ShowDialog(i - 1); nr is the 1-based number PlayerManager uses.
		var nr = id + 1;
		Debug.LogWarning("Tadam!!! > id=" + id);

		CoinManager.GetInstance().UseCoins(PlayerManager.GetInstance().GetPrice(nr));
		PlayerManager.GetInstance().Unlock(nr, 1);
		Debug.LogWarning("Player_" + nr + " unlocked!");

		SelectPlayer(nr);
	}

	public void ResetPlayers() {
		// Falls back to the first player, stores it as last active, and refreshes buttons and map.
		Registry.active_player_id = 0;
		PlayerManager.GetInstance().SetLastActivePlayer();
		SetupPlayerButtons();

		if (map) map.GetComponent<GameMap>().SelectPlayer();

	}

	private void SelectPlayer(int id) {
		Debug.LogWarning("Player " + id + " selected.");
		Registry.active_player_id = id - 1;
		PlayerManager.GetInstance().SetLastActivePlayer();
		SetupPlayerButtons();

		// Stops any slide-in or fade still running so they do not fight the hide tween started
		// next.
		HOTween.Kill(unlockPanel.GetComponent<UIAnchor>());
		HOTween.Kill(blackBg.GetComponent<UIPanel>());
		HidePanel();

		ShowBlackBg(false);

		if (map) map.GetComponent<GameMap>().SelectPlayer();

	}

	private void Show(bool show) {

		if (unlockPanel) {
			// Offset y 0 puts the anchored panel on screen and 2 pushes it out of view; the jump
			// is immediate, with no tween.
			unlockPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, show ? 0 : 2);

		}

		Settings.popupActive = show;

	}

	private void ShowBlackBg(bool show) {
		if (blackBg) {
			NGUITools.SetActive(blackBg, show);

			if (show) {
				blackBg.GetComponent<UIPanel>().alpha = 0;

				// Fades from 0 up to Settings.BLACK_BG_ALPHA over 0.5 s; hiding simply deactivates
				// without a fade.
				var parms = new TweenParms().Prop("alpha", Settings.BLACK_BG_ALPHA);

				HOTween.To(blackBg.GetComponent<UIPanel>(), 0.5f, parms);

			}
		}

	}

	private void CloseBtnPressed() {
		var inst = VCButtonBase.GetInstance("ChooseCloseB");
		if (inst && inst.PressEndedThisFrame) {
			if (inst.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
				Debug.LogWarning("ChooseCloseB pressed at > " + Time.time);
				HOTween.Kill(unlockPanel.GetComponent<UIAnchor>());
				HOTween.Kill(blackBg.GetComponent<UIPanel>());
				HidePanel();

				ShowBlackBg(false);

				if (Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();

			}
		}
	}

	private void CloseUnlockPanel() {
		// Back button closes only when this popup is listed and DialogUI has not set
		// dialogUILocked. If the lock is set, this press leaves the panel open and clears the
		// lock, so the next press can close it.
		if (Settings.activePopups.Contains("choosePlayer") && !Settings.dialogUILocked) {
			HOTween.Kill(unlockPanel.GetComponent<UIAnchor>());

			Show(false);

			ShowBlackBg(false);

			Settings.activePopups.Remove("choosePlayer");
		} 

		Settings.dialogUILocked = false;
	}
	
	private void HidePanel() {
		// Snaps to fully shown, then slides up to 1.25 over one second; PopupIsHidden then parks
		// it at 2 and clears popupActive.
		unlockPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, 0f);

		var parms = new TweenParms().Prop("relativeOffset", new Vector2(0f, 1.25f));
		parms.OnComplete(PopupIsHidden);

		HOTween.To(unlockPanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, parms);

	}

	private void PopupIsHidden() {
		Show(false);
		
	}

	// event handling

	private void HandleChoosePlayer() {
		Settings.popupActive = true;
		Settings.activePopups.Add("choosePlayer");

		ShowBlackBg(true);

		// Starts at offset 1, above view, and slides down to 0 over POPUP_SHOW_DURATION.
		unlockPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, 1f);
		
		var parms = new TweenParms().Prop("relativeOffset", new Vector2(0f, 0f));

		HOTween.To(unlockPanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, parms);

	}

	
	// gates 

	private void UnlockGate() {
		// Sets the gate in MapSettings.activeGate to state 1, then redraws all gates on the map.
		GateManager.GetInstance().SetGate(MapSettings.activeGate, 1);
		if (map) map.GetComponent<GameMap>().ResetAllGates();
	}
	
	private void UnlockAllGates() {
		GateManager.GetInstance().UnlockAll();
		if (map) map.GetComponent<GameMap>().ResetAllGates();
	}

	// player buttons 
	private void SetupPlayerButtons() {

		for (var i = 0; i < players.Length; i++) {
			if (players[i]) {
				var up = GameObject.Find(players[i].name + "/up");
				// Slots are 0-based; the slot equal to Registry.active_player_id gets the active
				// background on both up and pressed states.
				if (up) up.GetComponent<UISprite>().spriteName = i == Registry.active_player_id ? "player-bg-active" : "player-bg";
				var press = GameObject.Find(players[i].name + "/pressed");
				if (press) press.GetComponent<UISprite>().spriteName = i == Registry.active_player_id ? "player-bg-active" : "player-bg";

				var name = GameObject.Find(players[i].name + "/name");
				if (name) {
					// The name sprite is cut to its first two dash parts and "-on" is re-added
					// only for the active slot, so "a-b-on" and "a-b" both toggle correctly.
					var n = GetPlayerName(name.GetComponent<UISprite>().spriteName);
					name.GetComponent<UISprite>().spriteName = i == Registry.active_player_id ? n + "-on" : n;
				}

				var priceLbl = GameObject.Find(players[i].name + "/price-to-unlock-lbl");
				if (priceLbl) {
					var price = PlayerManager.GetInstance().GetPrice(i+1);
					priceLbl.GetComponent<UILabel>().text = price.ToString();
					// Lock status 1 means unlocked, which hides price and padlock (alpha 0); any
					// other status shows them. PlayerManager takes 1-based numbers, hence i+1.
					priceLbl.GetComponent<UILabel>().alpha = PlayerManager.GetInstance().GetLockStatus(i+1) == 1 ? 0 : 1;
				}


				var padlock = GameObject.Find(players[i].name + "/character-lock");
				if (padlock) padlock.GetComponent<UISprite>().alpha = PlayerManager.GetInstance().GetLockStatus(i+1) == 1 ? 0 : 1;
			}
		}

		// Mini-player sprites are 1-based: index 0 uses "choose-player1".
		var childId = Registry.active_player_id + 1;

		// chosen status label (mini player)
		if (chooseUp) chooseUp.GetComponent<UISprite>().spriteName = "choose-player" + childId;
		if (choosePress) choosePress.GetComponent<UISprite>().spriteName = "choose-player" + childId;

		// standing players
		for (var i = 0; i < standingPlayers.Length; i++) {
			if (standingPlayers[i]) {
				// The active player's standing figure is hidden and every other one shown.
				NGUITools.SetActive(standingPlayers[i], i != Registry.active_player_id);
			}
		}

	}

	/// <summary>
	/// DialogUI switches these colliders off while its dialog is open and back on when it closes.
	/// </summary>
	public void EnablePlayerButtons(bool enable_btn) { 
		for (var i = 0; i < players.Length; i++) {
			if (players[i]) {
				players[i].collider.enabled = enable_btn;
			}
		}
	}
	
	private void FindUIElements() {
		// unlock panel
		if (!unlockPanel) {
			unlockPanel = GameObject.Find("Unlock (C)");
			if (unlockPanel) unlockPanel.transform.localScale *= scaleFactor;	
		} 

		chooseUp = GameObject.Find("Choose Button/up");
		choosePress = GameObject.Find("Choose Button/press");

		// These lookups overwrite inspector values; index i is compared with
		// Registry.active_player_id just like players[i].
		standingPlayers[0] = GameObject.Find("MapBG/emma_2");
		standingPlayers[1] = GameObject.Find("MapBG/kim");
		standingPlayers[2] = GameObject.Find("MapBG/Eva");
		standingPlayers[3] = GameObject.Find("MapBG/mike");

		// map
		map = GameObject.Find("Map");

		dialog = GameObject.Find("DialogUI");
		if (dialog) dialogUI = dialog.GetComponent<DialogUI>();
	}

	private string GetPlayerName(string sName) {
		// Splits on the '-' character; a sprite name without a dash yields an empty string.
		var n = sName.Split("-"[0]);
		var playerName = string.Empty;
		
		if (n.Length > 1) playerName = n[0] + "-" + n[1];
		
		return playerName;
		
	}

}
