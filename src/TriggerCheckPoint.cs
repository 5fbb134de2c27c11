/*
 * When a player with a MovementController enters, stores this trigger's position as its restart
 * point. The gizmo draws the box collider at its unscaled size.
 */
using UnityEngine;

public class TriggerCheckPoint : MonoBehaviour
{
    void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player") && c.GetComponent<MovementController>() != null)
        {
            c.GetComponent<MovementController>().SetRestartPosition(transform.position);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, GetComponent<BoxCollider>().size);
    }
}
