using UnityEngine;

/****************************************
 * PathDrawing
 * 
 * A path consists of multiple elements
 * when one element is either snapped 
 * or moved, the subsequent elements of that line
 * are being snapped to that one
 * ************************************/
public class PathDrawing : BaseDrawing
{
    override protected void Process ()
    {
        base.Process ();
        
        if(!Application.isPlaying)
        {
            LookForward();
            DrawPerpendicularLines();
        }
    } 
    // total length of the path along its points
    public float GetLength()
    {
        float length = 0f;
        for(int i = 1; i < m_Points.Count; i++)
        {
            length += Vector3.Distance( m_Points[i-1].position, m_Points[i].position );
        }
        return length;
    }
    // helper function to draw items of a premade platform perpendicular on a path
    // to indicate where the path begins and ends
    private void DrawPerpendicularLines()
    {
        // Needs two points to get an end direction; the red rays mark the start and end across the
        // path and the green ones mark its width.
        if(m_Points.Count > 1)
        {
            Vector3 direction = Vector3.Cross( m_Points[1].position - m_Points[0].position, Vector3.up ).normalized;
            Debug.DrawRay(m_Points[0].position, direction * 30f, Color.red);
            Debug.DrawRay(m_Points[0].position, direction * -30f, Color.red);

            direction = Vector3.Cross( m_Points[m_Points.Count - 1].position - m_Points[m_Points.Count - 2].position, Vector3.up ).normalized;
            Debug.DrawRay(m_Points[m_Points.Count-1].position, direction * 30f, Color.red);
            Debug.DrawRay(m_Points[m_Points.Count-1].position, direction * -30f, Color.red);

            Vector3 offset = m_Points[0].position + ( m_Points[0].right * 4f );
            Debug.DrawRay(offset, m_Points[0].forward * 8f, Color.green);

            offset = m_Points[0].position + ( m_Points[0].right * -4f );
            Debug.DrawRay(offset, m_Points[0].forward * 8f, Color.green);

            offset = m_Points[m_Points.Count-1].position + ( m_Points[m_Points.Count-1].right * 4f );
            Debug.DrawRay(offset, m_Points[m_Points.Count-1].forward * -8f, Color.green);

            offset = m_Points[m_Points.Count-1].position + ( m_Points[m_Points.Count-1].right * -4f );
            Debug.DrawRay(offset, m_Points[m_Points.Count-1].forward * -8f, Color.green);


        }
    }
}
