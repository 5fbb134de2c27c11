// The game's own Bebras (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// The swamp beaver (PelkeScene): a sleeping guard, woken by its trigger and put back to sleep by the scene's Reset.
/// </summary>
public class Bebras : SleepingGuard
{
    protected override void Caught(GameObject scene)
    {
        PelkeScene caughtIn = scene.GetComponent<PelkeScene>();
        caughtIn.playerWasCaught = true;
        caughtIn.FadeIn();
    }
}
