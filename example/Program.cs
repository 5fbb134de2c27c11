using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: builds the first scene's objects (the PSDKSetup object with its ad components, and the
/// scene control object with InitScene, set to load "intro"), then runs frames until the scene load.
/// </summary>
public static class Program
{
    public static int Main()
    {
        GameObject psdk = new GameObject("PSDKSetup");
        PSDKSetup setup = psdk.AddComponent<PSDKSetup>();
        setup.PSDKGameLevelData = psdk.AddComponent<PSDKGameLevelData>();
        setup.PSDKBanners = psdk.AddComponent<PSDKBanners>();
        setup.RewardedAds = psdk.AddComponent<PSDKRewardedAds>();
        setup.PSDKAdmob = psdk.AddComponent<PSDKAdMob>();
        setup.PSDKMoreApps = psdk.AddComponent<PSDKMoreApps>();
        InitScene init = new GameObject("SceneControl").AddComponent<InitScene>();
        init.sceneToLoad = "intro";

        int frame = 0;
        while (Application.loadedLevelName != "intro" && frame < 300)
        {
            EngineHost.Frame();
            frame++;
        }

        GameObject kept = GameObject.Find("PSDKSetup");
        Console.WriteLine("SDK ready: " + (kept != null && kept.GetComponent<PSDKSetup>().psdkReady));
        Console.WriteLine("Scene loaded: " + Application.loadedLevelName + " after " + frame + " frames");
        if (kept == null)
        {
            return 1;
        }
        Console.Write("Kept across the load: " + kept.name + " with");
        foreach (Component component in kept.GetComponents<Component>())
        {
            Console.Write(" " + component.GetType().Name);
        }
        Console.WriteLine();
        return Application.loadedLevelName == "intro" ? 0 : 1;
    }
}
