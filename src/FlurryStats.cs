/*
 * Chooses the analytics backend by platform on first access to Instance and caches it. Android and
 * iOS get the forwarding implementation, and the Windows and macOS editors get the console-only
 * one.
 */
using System;
using UnityEngine;
using MDFlurry;

public class FlurryStats
{
    /// <summary>
    /// Stays null until a supported platform resolves it.
    /// </summary>
    private static MDFlurry.IFlurry instance = null;

    public FlurryStats ()
	{
	}

	public static MDFlurry.IFlurry Instance
	{
        get {
            if (instance == null) {
                int gameMode = Settings.gameMode + 1;

                // A throw leaves instance null, so every later access on that platform throws
                // again.
                switch (Application.platform) {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    instance = FlurryPSDK.GetInstance(Settings.FLURRY_KEY);
                    break;
                case RuntimePlatform.WindowsEditor:
                    instance = FlurryEditor.GetInstance(Settings.FLURRY_KEY);
                    break;
                case RuntimePlatform.OSXEditor:
                    instance = FlurryEditor.GetInstance(Settings.FLURRY_KEY);
                    break;
                default:
                    // On any platform other than Android, iOS and the Windows and macOS editors, the
                    // first event call throws.
                    throw new System.Exception("Platform not supported for Flurry.");
                }
            }
            return instance;

        }
    }
}
