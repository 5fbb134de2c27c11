/*
 * Keeps an ordered list of child Transforms as a polyline that can be edited both in the editor
 * and at play time. Update also runs in edit mode and draws debug lines between consecutive
 * points. AddPoint, DeletePoint and DeleteAllPoints keep the list and the child objects in step,
 * and subclasses can override Init, Process and the point methods.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

[ExecuteInEditMode]
public class BaseDrawing : MonoBehaviour
{

    public bool m_ShowIcons = false;
    public bool m_ShowPoints = false;

    public LineTypes m_Type;

    public List<Transform> m_Points = new List<Transform>();

    public Color m_Color = Color.white;

    public virtual void Init()
    {

    }

    public virtual void SetPoints(List<Transform> p)
    {
        m_Points = p;
    }

    void Update()
    {
        Process();
    }


    protected virtual void Process()
    {
        // Needs at least two points. A null entry clears the whole list, which also ends the loop
        // because its bound shrinks to below zero.
        if (m_Points.Count > 1)
        {
            for (int i = 0; i < m_Points.Count - 1; i++)
            {
                if (m_Points[i] == null)
                {
                    m_Points.Clear();
                    Debug.LogWarning("Some points were deleted!");
                }
                else
                {
                    Debug.DrawLine(m_Points[i].position, m_Points[i + 1].position, m_Color);
                }
            }
        }
    }


    public void LookForward()
    {

        if (m_Points.Count > 1)
        {
            for (int i = 0; i < m_Points.Count - 1; i++)
            {
                m_Points[i].LookAt(m_Points[i + 1]);
            }
            // The last point has no successor, so it copies the rotation of the point before it.
            m_Points[m_Points.Count - 1].rotation = m_Points[m_Points.Count - 2].rotation;
        }
    }

    public virtual GameObject AddPoint()
    {

        GameObject go = new GameObject();
        go.name = m_Points.Count.ToString();
        if (m_Points.Count > 0)
        {
            // A new point starts on top of the last one and is named by its index, so the first
            // point is named "0".
            go.transform.position = m_Points[m_Points.Count - 1].position;
        }
        m_Points.Add(go.transform);
        go.transform.parent = this.transform;
        if (m_ShowPoints)
        {
            IconManager.SetIcon(go, IconManager.LabelIcon.Blue);
        }
        return go;
    }


    public virtual void DeleteAllPoints()
    {
        // Runs backward so that each RemoveAt leaves the indices still to be visited unchanged.
        for (int i = m_Points.Count - 1; i >= 0; i--)
        {
            DeletePoint(i);
        }
    }

    public virtual void DeletePoint(int i)
    {
        // Destroy is deferred and only allowed in play mode, so in the editor the object has to be
        // removed with DestroyImmediate.
        if (Application.isPlaying)
        {
            Destroy(m_Points[i].gameObject);
        }
        else
        {
            DestroyImmediate(m_Points[i].gameObject);
        }
        m_Points.RemoveAt(i);
    }

    public void ShowIcon(bool value)
    {
        for (int i = 0; i < m_Points.Count; i++)
        {
            if (!value)
            {
                IconManager.RemoveIcon(m_Points[i].gameObject);
            }
            else
            {
                IconManager.SetIcon(m_Points[i].gameObject, IconManager.LabelIcon.Blue);
            }
        }
        m_ShowIcons = value;
    }
}
