// The game's own Meska (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// The forest bear (MiskasScene): a sleeping guard, woken by its trigger and put back to sleep by the scene's Reset.
/// </summary>
public class Meska : SleepingGuard
{
    protected override void Caught(GameObject scene)
    {
        MiskasScene caughtIn = scene.GetComponent<MiskasScene>();
        caughtIn.playerWasCaught = true;
        caughtIn.FadeIn();
    }
}
