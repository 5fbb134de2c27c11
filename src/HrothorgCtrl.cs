// The game's own boss controller for the Hrotorg scene (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Hrothorg, the boss. target is the current player (set by Registry); deltaX is the boss's x
/// offset, which HrotorgScene raises together with the boss's position at the start.
/// </summary>
public class HrothorgCtrl : MonoBehaviour
{
    public Transform target;
    public float deltaX;
}
