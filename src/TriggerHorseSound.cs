/*
 * Plays the horse sounds only the first time a player with a MovementController enters.
 * m_EnabledSound then stays false, so later entries are ignored unless something sets it true
 * again.
 */
using UnityEngine;

public class TriggerHorseSound : MonoBehaviour
{
    public bool m_EnabledSound = true;
    void OnTriggerEnter(Collider c)
    {
        if (!m_EnabledSound)
            return;

        if (c.CompareTag("Player") && c.GetComponent<MovementController>() != null)
        {
            Sounds._Instance.PlayHorseSounds();
            m_EnabledSound = false;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, GetComponent<BoxCollider>().size);
    }
}
