/*
 * Draws a box with one button. The first press raises the static OnDidCloseInterstitial event and
 * hides the box from then on.
 */
using UnityEngine;


public class GUITest : MonoBehaviour {

	public bool isClicked;

	public static event System.Action OnDidCloseInterstitial;

	// Use this for initialization
	void Start () {
	}
	
	void OnGUI ()
	{
		if (isClicked)
			return;

		GUI.Box(new Rect(10,10,100,90), "Interstitial");
		if (GUI.Button(new Rect(20,40,80,20), "CloseCB")) {
			isClicked = true;
			// The check skips raising the event when nothing is subscribed.
			if (OnDidCloseInterstitial != null) {
				OnDidCloseInterstitial();
			}
			Debug.Log("Close ChartBoostAd");
		}
	}
}
