// The game's own boss controller for the Hrotorg scene (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Hrothorg, the boss. target is the current player (set by Registry); deltaX is the boss's x
/// offset, which HrotorgScene raises together with the boss's position at the start. While enabled
/// (the Enable/Disable commands) the boss keeps itself deltaX along x from its target.
/// </summary>
public class HrothorgCtrl : CallaNixObject
{
    public Transform target;
    public float deltaX;

    void Awake()
    {
        commandsArray = new string[] { "Enable", "Disable" };
    }

    void Update()
    {
        if (target)
        {
            Vector3 position = transform.position;
            position.x = target.position.x + deltaX;
            transform.position = position;
        }
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }
}
