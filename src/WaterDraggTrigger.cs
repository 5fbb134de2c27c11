/*
 * Marks the player as in water while it is inside this trigger, and pushes it every physics step
 * it stays. In the editor, draws a cyan marker and the collider bounds.
 */
using UnityEngine;

public class WaterDraggTrigger : MonoBehaviour {

	public float m_Force = 50;
	public Vector3 m_ForceDirection = Vector3.one;

	void OnTriggerEnter (Collider c)
    {
		if (c.CompareTag ("Player"))
        {
			c.GetComponent<MovementController> ().m_InWater = true;
		}
	}

	void OnTriggerExit (Collider c)
    {
		if (c.CompareTag ("Player"))
        {
			c.GetComponent<MovementController> ().m_InWater = false;
		}
	}

    void OnTriggerStay (Collider c)
    {
        if (c.CompareTag ("Player"))
        {
            // Velocity change per step: with the defaults, 50 per axis against (1,1,1).
            c.rigidbody.AddForce (m_ForceDirection * -m_Force, ForceMode.VelocityChange);
        }
    }

    void OnDrawGizmos ()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawCube (new Vector3 (transform.position.x, transform.position.y, transform.position.z), new Vector3 (0.3f, 0.3f, 0.3f));
        Gizmos.DrawWireCube (transform.position, transform.collider.bounds.size);
    }
}
