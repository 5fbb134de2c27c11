/*
 * When a player with a MovementController enters, plays the fail animation through the shared
 * StaticComponents instance. If none exists, a FailAnimation is built on a new empty object.
 */
using UnityEngine;

public class TriggerFail : MonoBehaviour
{
    void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player") && c.GetComponent<MovementController>() != null)
        {
			if(StaticComponents.m_FailAnim != null)
			{
				StaticComponents.m_FailAnim.ShowFailAnimation();
			}
			else
			{
				GameObject go = new GameObject();
				FailAnimation failAnim = go.AddComponent<FailAnimation>();
				// Start is called by hand because Unity would not run it before the
				// ShowFailAnimation call on the next line.
				failAnim.Start();
				failAnim.ShowFailAnimation();
			}
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, GetComponent<BoxCollider>().size);
    }
}
