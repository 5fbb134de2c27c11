/*
 * Forwards Unity physics callbacks to handlers that another script assigns, so that script can
 * react to contacts on this object without subclassing it. Collision enter and trigger enter both
 * go to one handler, and both exit callbacks go to a second handler. Each call passes only the
 * other GameObject.
 */
using UnityEngine;

public delegate void CollisionDel(GameObject other);

public class CollisionDelegate : MonoBehaviour
{
    /// <summary>
    /// Either handler may be unset, and each callback checks for null and then does nothing.
    /// Setting a handler replaces the previous one rather than adding to it.
    /// </summary>
    CollisionDel m_Action, m_ExitAction;

    public bool m_IsTrigger;

    public void SetDelegate(CollisionDel del)
    {
        m_Action = del;
    }

    public void SetExitDelegate(CollisionDel del)
    {
        m_ExitAction = del;
    }

    void OnCollisionEnter(Collision c)
    {
        if (m_Action != null)
        {
            m_Action(c.gameObject);
        }
    }

    void OnCollisionExit(Collision c)
    {
        if (m_ExitAction != null)
        {
            m_ExitAction(c.gameObject);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (m_Action != null)
        {
            m_Action(c.gameObject);
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (m_ExitAction != null)
        {
            m_ExitAction(c.gameObject);
        }
    }
}
