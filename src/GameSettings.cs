/*
 * Copies the inspector video counts into Settings only while Registry.firstTimeInMenu is still
 * true, then clears that flag. From then on, every frame mirrors the Settings values back into
 * these fields.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    public int videoCountForLevelUnlock;
    public int videoCountForFreeStrawberries;
    public bool firstTimeInMenu;

	void Awake ()
    {
        if (Registry.firstTimeInMenu)
        {
            // Inside this branch the flag is always true, so the field is set to true.
            firstTimeInMenu = Registry.firstTimeInMenu;
            Settings.videoCountForLevelUnlock = videoCountForLevelUnlock;
            Settings.videoCountForFreeStrawberries = videoCountForFreeStrawberries;
            Registry.firstTimeInMenu = false;
        }
	}
	
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        videoCountForLevelUnlock = Settings.videoCountForLevelUnlock;
        // Overwrites the inspector values each frame, so edits to these fields after the first
        // Awake have no lasting effect.
        videoCountForFreeStrawberries = Settings.videoCountForFreeStrawberries;
    }
}
