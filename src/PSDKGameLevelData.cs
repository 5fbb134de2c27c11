/*
 * Loads the "Info" game-level data from PSDK at Start, copies every key into Settings, then
 * derives video counts and the game mode from it. Settings.plistLoaded is set only when the whole
 * load completes, so a null service or null data leaves it unchanged.
 */
using UnityEngine;
using System.Collections;
using TabTale.Plugins.PSDK;
using System.Collections.Generic;

public class PSDKGameLevelData : MonoBehaviour
{
	private IPsdkGameLevelData _gldService;
	
	public PSDKGameLevelData()
	{
	}
	
	public void Start()
	{
		this._gldService = PSDKMgr.Instance.GetGameLevelDataService();
		
		if (this._gldService == null) {
			Debug.LogWarning("gld service is null.");
		} else {
			string gldKey = "Info";
			
			Debug.Log("Downloading & Reading GLD: "+gldKey);
			
			IDictionary<string, object> plist = this._gldService.GetData(gldKey);

			if (plist == null) {
				Debug.LogWarning("GLD plist is null.");
				return;
			}
			
			foreach (KeyValuePair<string, object> kvp in plist)
			{
				Settings.setGameData(kvp.Key, kvp.Value);

				if (kvp.Key == "level_26_finish_full_stars_berries_and_item_rewards") {
					Debug.Log("GLD VALUE: "+kvp.Key+"="+Settings.getGameData(kvp.Key, "0"));
				}
			}
			
			// This runs after the loop so Registry sees every downloaded value.
			Settings.loadGameDataToRegistry();

			// Missing keys fall back to 2, 2 and 3, and int.Parse throws on non-numeric data.
			Settings.videoCountForLevelUnlock = int.Parse(Settings.getGameData("videoCountForLevelUnlock", "2"));
			Settings.videoCountForFreeStrawberries = int.Parse(Settings.getGameData("videoCountForFreeStrawberries", "2"));
			Settings.videoCountForInGameBonus = int.Parse(Settings.getGameData("videoCountForInGameBonus", "3"));

			if (Settings.getGameData("isLocalFile", "false") == "true") {
				Settings.remoteGameLevelDataLoaded = false;
			}
			
			// Other values are shifted down by one, so "3" gives mode 2 and the default "1" gives
			// 0. A value of "0" or "6" picks a random mode from 0 to 3 once and reuses it
			// afterwards from the PlayerPrefs key "random_mode".
			if (int.Parse(Settings.getGameData("gameMode", "1")) == 0 || int.Parse(Settings.getGameData("gameMode", "1")) == 6) { //0 or 6 == "Random"
				if (PlayerPrefs.HasKey("random_mode")) {
					Settings.gameMode = PlayerPrefs.GetInt("random_mode");
				} else {
					System.Random random = new System.Random();
					Settings.gameMode = random.Next(0, 4);
					PlayerPrefs.SetInt("random_mode", Settings.gameMode);
				}
			} else {
				Settings.gameMode = int.Parse(Settings.getGameData("gameMode", "1")) - 1;
			}
			
			Settings.plistLoaded = true;
		}
	}
}
