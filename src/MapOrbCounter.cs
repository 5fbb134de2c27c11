/*
 * Counts levels with at least 10 stars as orbs, and positions the counter and picks an x range for
 * the scrollable map according to whether the count is below 50. While the map's x stays inside
 * that range, objContainer sits under the counter. Outside it, objContainer moves to the map's
 * parent and is pinned at x -590 or 380. In the "select" scene, clicking the counter tweens the
 * map to the middle of the range.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;

public class MapOrbCounter : MonoBehaviour
{
	public Transform scrollableMapContent;
	public Transform objContainer;
	public Button orbsCounterBtn;

	private int numbOfOrbs;
	private float minX;
	private float maxX;

	public void Start(){
		for (int i = 0; i < Registry.numbOfLevels; i++) {
			// Stars are clamped to 0..99, so a level with 12 stars adds one orb.
			int numberOfStarsCollected = Mathf.Clamp (Registry.levelStars [i], 0, 99);
			if (numberOfStarsCollected >= 10)
				numbOfOrbs ++;
		}

		Vector2 addPosOrbCounter = transform.GetComponent<RectTransform>().anchoredPosition;
		if(numbOfOrbs < 50){
			addPosOrbCounter.x = 13017f;
			minX = 838f;
			maxX = 1870f;
		} else {
			addPosOrbCounter.x = 28354f;
			minX = -13794f;
			maxX = -13507.55f;
			Debug.Log (addPosOrbCounter);
		}
		transform.GetComponent<RectTransform> ().anchoredPosition = addPosOrbCounter;


		// On click:
		if (Application.loadedLevelName == "select") {
			orbsCounterBtn.onClick.RemoveAllListeners ();
			orbsCounterBtn.onClick.AddListener (() => {
			// Clicks are ignored while scrolling is disabled, which the chest help finger does
			// until its chest is clicked.
			if(!LevelSelection.instance.myScrollRect.enabled) return;
				Debug.Log("CLICK");
				Vector3 mapTo = scrollableMapContent.transform.localPosition;
				// With the range 838 to 1870, the map is tweened over 0.5 s to x 1354.
				mapTo.x = (minX+maxX)/2f;
				TweenParms parmsMapTo = new TweenParms().Prop("localPosition", mapTo);
			
				HOTween.To (scrollableMapContent.transform, 0.5f, parmsMapTo);
			});
		}
	}

	private void Update(){
		// Checked every frame. The first two cases detach objContainer from the counter, and the
		// last one re-attaches it at the counter's origin.
		if (scrollableMapContent.transform.localPosition.x <= minX) {
			objContainer.transform.SetParent (scrollableMapContent.parent);
			Vector3 vctr = objContainer.transform.localPosition;
			vctr.x = -590;
			objContainer.transform.localPosition = vctr;
		}
		else if (scrollableMapContent.transform.localPosition.x >= maxX) {
			objContainer.transform.SetParent (scrollableMapContent.parent);
			Vector3 vctr = objContainer.transform.localPosition;
			vctr.x = 380;
			objContainer.transform.localPosition = vctr;
		} 
		else {
			objContainer.transform.SetParent (transform);
			objContainer.transform.localPosition = Vector3.zero;
		}
    }
}
