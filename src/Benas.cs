// The game's own Benas (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Benas in the house scene (NamasScene): a sleeping guard. A wake-up trigger calls WakeUp, after which
/// it faces its target, the current player (set by Registry). The scene's Reset, after the
/// player was caught, puts it back asleep where it started.
/// </summary>
public class Benas : MonoBehaviour
{
    public Transform target;

    bool awake;
    Vector3 startPosition;
    Quaternion startRotation;

    void Awake()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    void Update()
    {
        if (awake && target)
        {
            Vector3 look = target.position;
            look.y = transform.position.y;
            transform.LookAt(look);
        }
    }

    public void WakeUp()
    {
        awake = true;
    }

    public void Reset()
    {
        awake = false;
        transform.position = startPosition;
        transform.rotation = startRotation;
    }
}
