// The game's own Benas (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Benas in the house scene (NamasScene): a sleeping guard, woken by its trigger and put back to sleep by the scene's Reset.
/// </summary>
public class Benas : SleepingGuard
{
    protected override void Caught(GameObject scene)
    {
        NamasScene caughtIn = scene.GetComponent<NamasScene>();
        caughtIn.playerWasCaught = true;
        caughtIn.FadeIn();
    }
}
