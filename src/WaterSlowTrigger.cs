/*
 * Lowers the player's push by setting m_SpeedDebuff to -40 on entry and back to 0 on exit. In the
 * editor, draws a green marker and the trigger bounds.
 */
using UnityEngine;

public class WaterSlowTrigger : MonoBehaviour {

    void OnTriggerEnter (Collider c)
    {
		if (c.CompareTag ("Player"))
        {
			c.GetComponent<MovementController> ().m_SpeedDebuff = -40;
		}
	}

	void OnTriggerExit (Collider c)
    {
		if (c.CompareTag ("Player"))
        {
			c.GetComponent<MovementController> ().m_SpeedDebuff = 0;
		}
	}

    void OnDrawGizmos ()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube (new Vector3 (transform.position.x, transform.position.y, transform.position.z), new Vector3 (0.3f, 0.3f, 0.3f));
        Gizmos.DrawWireCube (transform.position, transform.collider.bounds.size);
    }
    
}
