/*
 * At Start, pushes one duration onto every direct child: as the loop time of any LoopRotation, and
 * negated as the duration of any CircularMovementRefactor.
 */
using UnityEngine;

public class FerrisWheel : GenerationObject
{
    public float m_Duration = 10;

    void Start()
    {
        // Iterating a Transform visits only direct children, so deeper descendants keep their own
        // durations.
        foreach (Transform child in this.transform)
        {
            LoopRotation rotation = child.GetComponent<LoopRotation>();
            if (rotation != null)
            {
                rotation.m_LoopDuration = m_Duration;
            }

            CircularMovementRefactor circular = child.GetComponent<CircularMovementRefactor>();
            if (circular != null)
            {
                circular.m_Duration = m_Duration * -1;
            }
        }
    }
}
