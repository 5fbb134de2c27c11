// The game's own wind-tube handling on the player (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Keeps the wind tubes the player is inside (WindTubeRefactor adds and removes them) and lets
/// one blow (the last entered, else one still held): each physics step it speeds the player
/// along the tube's pivot up to the tube's maxVelocityY upward speed.
/// </summary>
public class WindTubesActivator : MonoBehaviour
{
    public GameObject activeTube;
    public GameObject[] tubes = new GameObject[4];

    public void AddItem(GameObject tube)
    {
        int free = -1;
        for (int i = 0; i < tubes.Length; i++)
        {
            if (tubes[i] == tube)
                return;
            if (free == -1 && tubes[i] == null)
                free = i;
        }
        if (free == -1)
            return;
        tubes[free] = tube;
        activeTube = tube;
    }

    public void RemoveItem(GameObject tube)
    {
        for (int i = 0; i < tubes.Length; i++)
        {
            if (tubes[i] == tube)
                tubes[i] = null;
        }
        if (activeTube == tube)
        {
            activeTube = null;
            for (int i = 0; i < tubes.Length; i++)
            {
                if (tubes[i] != null)
                    activeTube = tubes[i];
            }
        }
    }

    void FixedUpdate()
    {
        if (activeTube == null)
            return;
        WindTubeRefactor tube = activeTube.GetComponent<WindTubeRefactor>();
        Rigidbody body = GetComponent<Rigidbody>();
        if (tube == null || !tube.enabled || body == null)
            return;
        Vector3 dir = tube.m_Child != null ? tube.m_Child.rotation * Vector3.up : Vector3.up;
        Vector3 v = body.velocity + dir * tube.acceleration * Time.fixedDeltaTime;
        if (v.y > tube.maxVelocityY)
            v.y = tube.maxVelocityY;
        body.velocity = v;
    }
}
