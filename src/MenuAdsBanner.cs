using UnityEngine;

/// <summary>
/// Used to move other elements on screen when banner showns or not
/// </summary>
public class MenuAdsBanner : MonoBehaviour
{
	GameObject[] objectsToMoveFromBanner;
	float deltaOffsetY;

	void Start()
	{
		// The banner height is converted from dp to a screen-height ratio, and half of it is used
		// as the downward shift.
		float bannerYOffset = 0;
		if (Settings.bannersAreVisible) {
			bannerYOffset = MDUtils.DpToHeightRatio(Settings.bannersHeight);
		}
		deltaOffsetY = Settings.bannersAreVisible ? -bannerYOffset/2 : 0;
	}
}
