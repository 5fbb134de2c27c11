/*
 * Screen measurement helpers: the current resolution as a width/height dictionary, and conversion
 * of density-independent units to pixels and to a fraction of screen height.
 */
using UnityEngine;
using System.Collections.Generic;

public class MDUtils
{
	private static int sW;
	private static int sH;

	public static Dictionary<string, int> GetResolution ()
	{
		// In the macOS editor or player and the Windows editor the window size is used; elsewhere
		// the display resolution.
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			sW = Screen.width;
			sH = Screen.height;
		} else {
			sW = Screen.currentResolution.width;
			sH = Screen.currentResolution.height;
		}
		Dictionary<string, int> resolution = new Dictionary<string, int>();

		resolution.Add("width", sW);
		resolution.Add("height", sH);

		return resolution;
	}

	public static float DpToPix (float dp) {
		float dpi = Screen.dpi;
		// Uses 160 dpi as one dp per pixel: 10 dp at 320 dpi gives 20 pixels. If Screen.dpi
		// reports 0, the result is 0.
		return dp * dpi / 160f;
	}

	public static float DpToHeightRatio(float dp) {
		float screenHeight = Screen.currentResolution.height;
		return DpToPix(dp) / screenHeight;
	}

}
