using UnityEngine;
using System.Collections;
using System;

public class BackButtonListener : MonoBehaviour {

		public static event Action OnBackPressed;
		public static event Action<bool> OnBackPressed2;
		private bool locked = false;

		void Update() {

			try
			{
				// Back is ignored while a press is being handled, while an interstitial or
				// rewarded ad is visible, and once tutorialState reaches 4.
				if (Input.GetKeyDown(KeyCode.Escape) 
					&& !locked 
					&& !PSDKSetup.Instance.PSDKAdmob.isVisible
					//Rewarded ad playing
					&& !PSDKSetup.Instance.RewardedAds.IsAdPlaying()
					&& Registry.tutorialState < 4
				) 	{
					// The catch also clears locked, so an exception in a handler does not block
					// later presses.
					locked = true;
					// fall back on default handling in case no functions are attached
					if (OnBackPressed == null && OnBackPressed2 == null) {
						if (Application.loadedLevelName == "select" || Application.loadedLevelName == "intro") {
							IntroLighting intro = FindObjectOfType<IntroLighting>();
							// While the intro animation runs, only tutorialState 0 moves on;
							// otherwise the press does nothing.
							if (intro != null && intro.m_IntroAnimationStarted) {
								//If first time, do not go to select but go to start game tutorial
								if (Registry.tutorialState == 0) {
									intro.LoadNextScene();
								}
							} else {

								GameObject g = GameObject.Find("exit-game-popup");
								if(g) { 
									if(Application.loadedLevelName == "select") {
										// Back is ignored in select while the shop loading overlay
										// is active.
										if(!Registry.scene.GetComponent<ShopScene>().loading.activeSelf) {
											FindObjectOfType<LevelSelection>().TempBannerHide();
											Registry.scene.GetComponent<BaseScene>().LoadLevelFromMenu("intro", false);
										}
									}
									//If game is started with local Parent activity- do not attach exit button popup to back-button
									else if(FindObjectOfType<ForParents>() == null) {
										AlbumPopUpUI albumPopUpUI = g.GetComponent<AlbumPopUpUI>();
										if(albumPopUpUI.ShowPopUp(g.transform.position, 0, false, false)) {
											// After 0.5 s the popup subscribes to OnBackPressed2,
											// so later presses toggle it instead of taking this
											// default path.
											StartCoroutine(SetBackForExitGamePopup(0.5f, albumPopUpUI));
										}
									}
								}
							}
						} else {
							UIControls.back_pressed = true;
						}
					}
						
					// Subscribers are not called while tutorialState is 2.
					if(OnBackPressed2 != null && Registry.tutorialState != 2) {
						OnBackPressed2(false);
					}
					if(OnBackPressed != null && Registry.tutorialState != 2) {
						OnBackPressed();
					}
					locked = false;
					
				}
			}
			catch
			{
				locked = false;
			}
		}

		IEnumerator SetBackForExitGamePopup(float delay, AlbumPopUpUI albumPopUpUI) {
			yield return new WaitForSeconds(delay);
			OnBackPressed2 += albumPopUpUI.TogglePageVisibility;
		}
}
