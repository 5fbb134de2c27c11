/*
 * Variant of ObjectDrawing that leaves points off the path. Init turns snapping off, Snap only
 * copies each point's position and full rotation onto its copy, and new points inherit the
 * previous point's scale and rotation.
 */
using UnityEngine;

public class ObjectDrawingOffset : ObjectDrawing 
{

    public ObjectDrawingOffset()
    {

    }
    public override void Init()
    {
        m_Snap = false;
    }

    public override void Snap(int startindex, int startindex2)
    {
        for(int k = startindex2; k < m_Points.Count; k++)
        {
            if(m_Instances[k] != null)
            {
                m_Instances[k].transform.position = m_Points[ k ].position;
                m_Instances[k].transform.eulerAngles = m_Points[ k ].eulerAngles;
            }
        }
    }
 	//Override to set different scales and rotations by default
    public override GameObject AddPoint()
    {   
        GameObject temp = base.AddPoint();
        // The new point sits at Count-1, so Count-2 is the point before it.
        if(m_Points.Count > 1)
        {
            temp.transform.localScale = m_Points[ m_Points.Count - 2 ].localScale;
            temp.transform.rotation = m_Points[ m_Points.Count - 2 ].rotation;
        }
        return temp;
    }
}
