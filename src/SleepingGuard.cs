// The common part of the game's own Meska, Benas and Bebras (missing from the sources, written for this build
// from their callers).
using UnityEngine;

/// <summary>
/// A sleeping guard of the story levels. A wake-up trigger calls WakeUp, after which it faces its
/// target, the current player (set by Registry), and catches it once on touching it: the player
/// gets DizzyOn, the guard's scene (Caught) fades to black and the guard stops being awake. The
/// scene's Reset, after the player was caught, puts it back where it started.
/// </summary>
public abstract class SleepingGuard : MonoBehaviour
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

    void OnCollisionEnter(Collision collision)
    {
        if (awake && target && collision.transform == target)
        {
            awake = false;
            target.GetComponent<CallaNixObject>().ExecuteCommand("DizzyOn");
            Caught(Registry.scene);
        }
    }

    /// <summary>Sets the scene's playerWasCaught and starts its FadeIn.</summary>
    protected abstract void Caught(GameObject scene);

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
