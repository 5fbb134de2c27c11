/*
 * Shows a helper arrow while the player stands in this trigger and hides it when the player
 * leaves. useAsJumpTrigger picks the jump arrow instead of the fire arrow. The trigger removes
 * itself for good once its linked enemy is dizzy or, in jump mode, once the tracked collectible
 * object no longer exists.
 */
using UnityEngine;

public class HelpFireTrigger : MonoBehaviour
{
    MiestasHelp m_Helper;
    public EnemyBase m_Enemy;
    public bool useAsJumpTrigger;
    GameObject jumpTriggerObj;
	void Start ()
    {
        m_Helper = FindObjectOfType<MiestasHelp>();

        // Jump mode is switched off until the delayed lookup runs, so Update does not treat the
        // still-null jumpTriggerObj as already gone and destroy this trigger in its first half
        // second.
        if (useAsJumpTrigger)
        {
            useAsJumpTrigger = false;
            Invoke("FindTriggerObjAfterDelay", 0.5f);
        }
	}

    void FindTriggerObjAfterDelay()
    {
        jumpTriggerObj = GameObject.Find("collectible strawbery(Clone)TRIGGERED").gameObject;
        Debug.Log(jumpTriggerObj);
        useAsJumpTrigger = true;
    }
	
	void Update ()
    {
        // Either case retires the trigger: the enemy reference is set and dizzy, or jump mode is
        // on and the tracked object has been destroyed, since destroyed Unity objects test as
        // false.
        if ((m_Enemy && m_Enemy.m_IsDizzy) || (useAsJumpTrigger && !jumpTriggerObj))
        {
            GameObject go = m_Helper.help_arrow_fire;

            if (useAsJumpTrigger)
            {
                go = m_Helper.help_arrow_jump;
            }

            m_Helper.DisableArrow(go);
            Destroy(this.gameObject);
        }
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            GameObject go = m_Helper.help_arrow_fire;

            // The jump arrow is chosen only while useAsJumpTrigger is true, so during the first
            // half second in jump mode the fire arrow is shown.
            if (useAsJumpTrigger)
            {
                go = m_Helper.help_arrow_jump;
            }

            m_Helper.EnableArrow(go, 0.5f);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            GameObject go = m_Helper.help_arrow_fire;

            if (useAsJumpTrigger)
            {
                go = m_Helper.help_arrow_jump;
            }

            m_Helper.DisableArrow(go);
        }
    }

    void OnDrawGizmos()
    {
        // Multiplies the box collider size by the local scale on each axis so the wire gizmo
        // matches the trigger volume. The small solid cube marks the center.
        Vector3 size = new Vector3(GetComponent<BoxCollider>().size.x * transform.localScale.x, GetComponent<BoxCollider>().size.y * transform.localScale.y, GetComponent<BoxCollider>().size.z * transform.localScale.z);
        Gizmos.DrawWireCube(transform.position, size);
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(0.3f, 0.3f, 0.3f));
    }
}
