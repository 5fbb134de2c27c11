/*
 * On enable, gives every active Button found in the scene a ButtonSound component unless it
 * already has one; buttons created later are not covered until it is enabled again.
 */
using UnityEngine.UI;
using UnityEngine;

public class UISoundManager : MonoBehaviour {

	public Sounds sounds;
	
	public void OnEnable() {
		Button[] buttons = FindObjectsOfType<Button>();

		foreach(Button b in buttons) {
			ButtonSound bs = b.GetComponent<ButtonSound>();

			if(!bs) {
				bs = b.gameObject.AddComponent<ButtonSound>();
			}
		}
	}
}
