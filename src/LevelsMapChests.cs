/*
 * Places the treasure-chest buttons on the level map and wires them up. Start makes sure a popups
 * controller exists and, in the "select" scene, runs InitChests half a second later. InitChests
 * reads numbered chest entries from game data until one is missing, then positions or reuses a
 * chest object for each entry and makes it clickable when its level is unlocked. Opened chests are
 * kept in PlayerPrefs as a space-separated list of level ids, which is checked at setup and again
 * on each click. A click records the chest through MarkBoxUsed, may move the pin, and starts
 * ShowWinPopUp, which opens a reward popup chosen by the win-type prefix.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using System.Collections;
using DorraNo.UnityGUI;
using UnityEngine.UI;

/// <summary>
/// 
/// Naming convention:
/// chest-for-[level-id] | pst-for-[level-id] - for placeholders
/// 
/// </summary>
public class LevelsMapChests : MonoBehaviour  
{
	public GameObject myDefaultChestObj;
	public bool showFinger = true;

	private float anchoredX = 80f;
	private float anchoredY = -140f;

	/// <summary>
	/// Static, so every instance shares it. It is set once one chest has claimed the help finger,
	/// so at most one chest per map load gets it, and Awake clears it again.
	/// </summary>
	static bool _mapChestHelpFingerUsed = false;
	static bool mapChestHelpFingerUsed {
		get{ return _mapChestHelpFingerUsed; }
		set{ _mapChestHelpFingerUsed = value; }
	}
	Transform helpFinger = null;

	void Awake(){
		_mapChestHelpFingerUsed = false;
	}

	/// <summary>
	/// Holds level ids and win types as alternating pairs, appended together in InitChests.
	/// </summary>
	static List<string> chestLevels = new List<string>();
	static List<string> chestLevelWinType = new List<string>();

	public GameObject lotteryPopupsCntr;
	public PopUpsController popups;

	/// <summary>
	/// Static and never set back to true here, so once a level id repeats, no further pairs are
	/// stored for the rest of the session.
	/// </summary>
	static bool saveChestsToStaticMemory = true;

	public void Start(){
		// Reset to -1 here and set to the clicked chest's level id in the click handler.
		Registry.tempCurrentLevelForChestsInMap = -1;
		if (Application.loadedLevelName=="select")
			Invoke ("InitChests", 0.5f);
		// When no controller is assigned in the inspector, one is cloned from the
		// lotteryPopupsCntr prefab.
		if (!popups) {
			popups = (Instantiate (lotteryPopupsCntr) as GameObject).GetComponent<PopUpsController>();
		}
	}

	public void InitChests(){
		bool cont = true;
		int k = 0;

		string s = PlayerPrefs.GetString("levels-map-used-boxes", string.Empty);
		// An empty preference splits into one empty entry, so no level id matches it.
		string[] levelsWhereChestIsOpened = s.Split (new char[]{ ' ' });

		// k starts at 1, so the keys read are after_level_map_chest_1, _2 and so on, and the loop
		// ends at the first one that returns "-1".
		while(cont){
			k++;

			string sLevelId = Settings.getGameData("after_level_map_chest_"+k,"-1");
			string sWinType = Settings.getGameData("win_type_map_chest_"+k,"-1");

			if (sLevelId != "-1") {
				// A repeated id, for example from a second InitChests call in the same session,
				// turns the flag off, and this entry is then not stored.
				if (saveChestsToStaticMemory && !chestLevels.Any (t => t == sLevelId)) {
					chestLevels.Add (sLevelId);
					chestLevels.Add (sWinType);
				} else
					saveChestsToStaticMemory = false;

				Vector3 position = Vector3.zero;

				#region Search for specific position
				// A "pst-for-<id>" placeholder supplies the position and the scale, and is then
				// hidden.
				Transform placeholder = transform.FindChild ("pst-for-" + sLevelId);
				if (placeholder) {
					position = placeholder.position;
					placeholder.gameObject.SetActive (false);
				} else {
					//we should set position automatically then
					Transform btn1= transform.parent.Find ("level-buttons/lvl"+sLevelId);
					// Level ids must be integers. The chest goes midway between this level's
					// button and the next one, so lvl5 at x 0 and lvl6 at x 200 give x 100.
					Transform btn2= transform.parent.Find ("level-buttons/lvl"+(int.Parse(sLevelId)+1));

					position = (btn1.position+btn2.position)/2f;
				}
				#endregion

				#region Instantiate box
				GameObject chests;
				// An existing "chest-for-<id>" child is reused as is, and the computed position
				// applies only to a fresh clone of the default chest.
				Transform tChest = transform.FindChild ("chest-for-"+sLevelId);
				if(!tChest)
					chests = Instantiate (myDefaultChestObj, position, myDefaultChestObj.transform.rotation) as GameObject;
				else 
					chests = tChest.gameObject;
				chests.name = "chest-for-"+sLevelId;
				// SetParent keeps the world position by default, so the clone stays where it was
				// placed.
				chests.transform.SetParent (transform);

				if (placeholder) {
					chests.transform.localScale = placeholder.localScale;
				} else {
					chests.transform.localScale = myDefaultChestObj.transform.localScale;
				}
				#endregion
				#region Chest button settings
				Button chestBtn = chests.GetComponent<Button> ();
				// Only the value 1 counts as unlocked. Any other value leaves the button disabled.
				int isLevelOpened = Registry.levelUnlocked [int.Parse (sLevelId)];



				if (isLevelOpened == 1) {
					chestBtn.interactable = true;
					chestBtn.enabled = true;
					chestBtn.image.color = Color.white;

					// An already opened chest stays visible but can't be clicked, and its animator
					// is switched on.
					if (levelsWhereChestIsOpened.Any (t => t == sLevelId)) {
						chestBtn.interactable = false;
						chestBtn.animator.enabled = true;
					} else if (Application.loadedLevelName == "select" && !mapChestHelpFingerUsed && Mathf.Abs(Registry.currentLevel - int.Parse(sLevelId)) < 2) { // and it's first unopened chest
						mapChestHelpFingerUsed = true;
						if (showFinger) {
							helpFinger = Extensions.FindDeepChild (LevelSelection.instance.transform, "help-finger");
							// The finger is parented to the chest first so that HelpFingerPst sets
							// its anchored offset relative to the chest. Map scrolling and
							// level-button passing stay off until the chest is clicked.
							helpFinger.transform.SetParent (chestBtn.transform);

							StartCoroutine (HelpFingerPst (0.1f, helpFinger, true));
							LevelSelection.instance.passLvlBtn = false;
							LevelSelection.instance.myScrollRect.enabled = false;
							LevelSelection.instance.myScrollbar.enabled = false;
						}
					} else if (Application.loadedLevelName == "select" && mapChestHelpFingerUsed) {
						LevelSelection.instance.passLvlBtn = true;
						LevelSelection.instance.myScrollRect.enabled = true;
						LevelSelection.instance.myScrollbar.enabled = true;
						if (helpFinger) {
							StartCoroutine (HelpFingerPst (0.11f, helpFinger, false));
							helpFinger.gameObject.SetActive(false);
						}
					}

					// Clearing the listeners first stops handlers from piling up when InitChests
					// runs again.
					chestBtn.onClick.RemoveAllListeners ();
					chestBtn.onClick.AddListener (() => {
						// PlayerPrefs is read again at click time, so a chest opened after setup
						// is ignored.
						if(PlayerPrefs.GetString("levels-map-used-boxes",string.Empty).Split (new char[]{ ' ' }).Any(t => t == sLevelId)){
							return;
						} else {
							// Outside the "select" scene, the click is dropped when the selected
							// object's name starts with "chest".
							if(Application.loadedLevelName != "select" && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null
								&& UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name.StartsWith("chest")){
								return;
							}

							MarkBoxUsed (sLevelId);
							// When an object is selected, the finger is removed, the pin may move,
							// and the popup waits 1 s. Otherwise the popup waits only 0.1 s.
							if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null) {
								if (helpFinger) {
									Holoville.HOTween.HOTween.Kill (helpFinger.transform);
									helpFinger.gameObject.SetActive (false);
									StartCoroutine (HelpFingerPst (0.11f, helpFinger, false));
									LevelSelection.instance.passLvlBtn = true;
								}
								Registry.tempCurrentLevelForChestsInMap = int.Parse (sLevelId);

								GameObject ponyPin = LevelSelection.instance.ponyPin;
								// The pin is tweened only when it is more than 1.5 units away.
								// Existing tweens are killed first, and the pin then goes to 1.2
								// units above the chest over 0.5 s.
								if (Vector3.Distance (ponyPin.transform.position, chestBtn.transform.position) > 1.5f) {
									Debug.Log ("I MOVE PIN< PST IS OK");
									Transform levelTransform = chestBtn.transform;
									Holoville.HOTween.HOTween.Kill (ponyPin.transform);
									Holoville.HOTween.HOTween.Pause (ponyPin.transform);
									TweenParms parmsP = new TweenParms ().Prop ("position", levelTransform.position + new Vector3 (0, 1.2f, 0f));
									HOTween.To (ponyPin.transform, 0.5f, parmsP);
								} else {
									Debug.Log ("I DONT NOT MOVE PIN< PST IS BAD. DISTANCE IS: " + Vector3.Distance (ponyPin.transform.position, chestBtn.transform.position));
								}
								StartCoroutine (ShowWinPopUp (sWinType, chestBtn, sLevelId, 1f));
							} else {
								StartCoroutine (ShowWinPopUp (sWinType, chestBtn, sLevelId, 0.1f));
							}
						}
					});
				} else {
					chestBtn.image.color = Color.white;
					chestBtn.enabled = false;
				}
				#endregion
				chests.SetActive(true);
			} else {
				cont = false;
			}
		}
		// The template is hidden once every clone has been made from it.
		myDefaultChestObj.SetActive (false);
	}


	/// <summary>
	/// When enabling, the finger is placed at the anchored offset (80, -140) while still under the
	/// chest. It is then moved to this object's great-grandparent, keeping its world position, and
	/// loops a yoyo tween from a relative (50, -30) offset after 0.75 s.
	/// </summary>
	IEnumerator HelpFingerPst(float delay, Transform helpFinger, bool enable = true) {
		yield return new WaitForSeconds (delay);
		if (enable) {
            helpFinger.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredX, anchoredY);
			helpFinger.gameObject.SetActive (true);
			helpFinger.transform.SetParent (transform.parent.parent.parent);

			TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(50, -30f, 0f), true).Ease(EaseType.EaseInBack).Loops(-1, LoopType.Yoyo);
			parms.Delay (0.75f);
			HOTween.From (helpFinger.transform, 0.75f, parms);
		} else {
			helpFinger.gameObject.SetActive (false);
		}
	}
		
	/// <summary>
	/// The win type's first four characters pick the reward. For "berr" and "crys", the text from
	/// index 5 onward is parsed as the amount, so "crys 20" gives 20. An unknown prefix opens no
	/// popup. Without popups, the pin moves to the next level and the map slides out. In every case
	/// scrolling is turned back on and the chest is locked.
	/// </summary>
	public IEnumerator ShowWinPopUp(string sWinType, Button chestBtn, string sLevelId, float delay){
		Debug.Log ("p1");
		yield return new WaitForSeconds (delay);
		if (PonyPin.instance)
			PonyPin.instance.TryMovePinHorizontal (true);

		if(popups){
			switch(sWinType.Substring(0,4)){
			case "berr":
				popups.EnablePopUpWind (PopUpsController.PopUpType.TreasureChest, 0, int.Parse (sWinType.Substring (5)), true);
				break;
			case "crys":
				popups.EnablePopUpWind (PopUpsController.PopUpType.TreasureChest, 3, int.Parse (sWinType.Substring (5)), true);
				break;
			case "card":
				popups.EnablePopUpWind (PopUpsController.PopUpType.TreasureChest, 2, 0, true);
				break;
			case "dres":
				popups.EnablePopUpWind (PopUpsController.PopUpType.TreasureChest, 1, 0, true);
				break;
			}
		} else {
			LevelSelection.instance.TryPinPonyToNextLevelAndLoad (0.1f, false);
			GameObject.Find ("FinishUI").GetComponent<FinishUI> ().SlideMapOutOfScreen (1.2f);
		}
			
		LevelSelection.instance.myScrollRect.enabled = true;
		LevelSelection.instance.myScrollbar.enabled = true;
		chestBtn.animator.enabled = true;
		chestBtn.interactable = false;
	}
		
	/// <summary>
	/// Prepends a space each time, so "" becomes " 5" and then " 5 8". It does no duplicate check,
	/// because the click handler returns early for ids already listed.
	/// </summary>
	private void MarkBoxUsed(string sLevelId){
		string s = PlayerPrefs.GetString("levels-map-used-boxes", string.Empty);
		s = s + " " + sLevelId;
		PlayerPrefs.SetString ("levels-map-used-boxes", s);
	}

}
