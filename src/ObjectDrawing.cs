/*
 * Keeps one spawned copy of a source object for each point, in m_Instances, with the same index as
 * its point in m_Points. It can also snap the points onto the nearest segment of a PathDrawing in
 * the XZ plane. AddPoint and DeletePoint keep the two lists in step. Outside play mode, Process
 * snaps the whole drawing, while at runtime callers pass start indices to Snap so only newly added
 * points move. Copies come from Spawn and go back through Recycle at runtime, but are destroyed
 * outright in the editor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Common.Managers;
public class ObjectDrawing : BaseDrawing 
{
    public bool m_Snap;
    public Vector3  m_Offset;
    public PathDrawing m_Path;
    public GameObject m_SourceObject;
    /// <summary>
    /// Entry k belongs to m_Points[k]. It is null when AddPoint ran without a source object.
    /// </summary>
    public List<GameObject> m_Instances = new List<GameObject>();

    public ObjectDrawing()
    {

    }
    public override void Init()
    {
        m_Snap = true;
    }
    // initialize the points with the right amount and order by overriding the parents method
    public override void SetPoints (List<Transform> p)
    {
        // After the base stores the new points, each existing copy is destroyed and replaced by a
        // fresh Instantiate copy at the point with the same index, so the number of copies does
        // not change.
        base.SetPoints(p);
        
        //for the path count to be higher than the object count
        for(int k = 0; k < m_Instances.Count; k++)
        {
            DestroyImmediate(m_Instances[k]);
            GameObject go = (GameObject)Instantiate( m_SourceObject );
            go.name = "Obj" + k;
            go.transform.parent = gameObject.transform;
            go.transform.position = m_Points[ k ].transform.position;

            m_Instances[k] = go;
        }
    }
    override protected void Process () 
    {
        // snapping the objects to the path while editing
        if(!Application.isPlaying)
        {  
            // Snapping from index 0 each time keeps points on the path while they are dragged in
            // the editor.
            Snap();
        }
    }
    public void ReinstantiateObjects()
    {
        // Rebuilds copy k for every point k using the pool instead of Instantiate, and keeps only
        // the point's yaw.
        for(int k = 0; k < m_Points.Count; k++)
        {
            DestroyImmediate(m_Instances[k]);
            Transform temp = m_SourceObject.transform.Spawn();
            temp.name = gameObject.name + k;
            temp.parent = gameObject.transform;
            temp.position = m_Points[ k ].transform.position;
            temp.GetComponent<Transform> ().eulerAngles = new Vector3( 0f, m_Points[ k ].eulerAngles.y, 0f );
            m_Instances[k] = temp.gameObject;
        }
    }
    public void DeleteInstances()
    {
        for(int i= 0; i < m_Instances.Count; i++)
        {
            // Passing true also allows assets to be destroyed. m_Points is left untouched, and
            // only the copies and the list are cleared.
            DestroyImmediate( m_Instances[ i ], true );
        }
        m_Instances.Clear ();
    }
    /// <summary>
    /// For each point from startindex2 on, searches path segments from startindex on, using
    /// positions flattened to XZ. A segment qualifies when the dot product of the vectors to its
    /// two ends is zero or less, which holds when the point lies inside the circle whose diameter
    /// is the segment. Among qualifying segments, the one with the smallest summed distance to both
    /// ends wins. Example: point (1,0,0) and segment (0,0,0)-(4,0,0) give dot -3 and sum 4.
    /// </summary>
    public virtual void Snap(int startindex = 0, int startindex2 = 0)
    {
        if(m_Path != null)
        {
            for(int k = startindex2; k < m_Points.Count; k++)
            {
                float distance = float.MaxValue;
                int index = 0;
                Vector3 closestPoint = Vector3.zero;
                for(int i = startindex; i < m_Path.m_Points.Count - 1; i++)
                {
                    Vector3 A = new Vector3(m_Points[ k ].position.x, 0f, m_Points[ k ].position.z);
                    Vector3 B = new Vector3(m_Path.m_Points[i].position.x, 0f, m_Path.m_Points[i].position.z);
                    Vector3 C = new Vector3(m_Path.m_Points[i+1].position.x, 0f, m_Path.m_Points[i+1].position.z);
                    float sab = Vector3.Distance( A, B );
                    float sac = Vector3.Distance( A, C );
                    if(sab + sac < distance && Vector3.Dot( B - A, C - A ) <= 0)
                    {
                        distance = sab + sac;
                        index = i;
                    }
                }
               
                // If no segment qualifies, index stays 0 and the first segment is used. Only x and
                // z move to the clamped projection; the point keeps its height and takes the yaw
                // of the segment's start point.
                closestPoint =  GetClosetPoint (m_Path.m_Points[ index ].position, m_Path.m_Points[ index + 1 ].position, m_Points[ k ].position, true);
                m_Points[ k ].position = new Vector3(closestPoint.x, m_Points[ k ].position.y, closestPoint.z);
                m_Points[ k ].eulerAngles = new Vector3( 0f, m_Path.m_Points[ index ].eulerAngles.y, 0f );
                if(m_Instances[k] != null)
                {
                    m_Instances[k].transform.position = m_Points[ k ].position;
                    m_Instances[k].transform.eulerAngles = new Vector3( 0f, m_Path.m_Points[ index ].eulerAngles.y, 0f );
                }   
            }
        }
    }
    // instantiate object on a new position created an then snap it to the path
    public override GameObject AddPoint()
    {   
        // Without a source object, a null placeholder keeps m_Instances the same length as
        // m_Points.
        GameObject temp = base.AddPoint();
        if(m_SourceObject == null)
        {
            Debug.LogWarning("Source object is null!");
            m_Instances.Add(null);
            return temp;
        }

        // The pooled copy is parented to the new point, so it follows the point when the point is
        // moved.
        Transform go = m_SourceObject.transform.Spawn();
        go.name = gameObject.name + m_Instances.Count;
        go.parent = temp.transform;
        m_Instances.Add( go.gameObject );
        // In the editor, each GenerationObject component on the source is added to the new point,
        // and its public fields are copied across by reflection.
        if(!Application.isPlaying)
        {
            go.position = temp.transform.position;
            AddReselectComponentRecursively (go);
            Component[] components = m_SourceObject.GetComponents<GenerationObject>();
            for(int k= 0; k < components.Length; k++)
            {
                System.Type t = components[k].GetType();
                temp.AddComponent( t );
                FieldInfo[] info = t.GetFields();
                foreach(FieldInfo f in info)
                {
                    object value = ParameterHelper.GetField(components[k], f.Name);
                    ParameterHelper.SetField(temp.GetComponent(t), f.Name, value);
                }
            }
        }
        else
        {
            // At runtime the copy starts at this drawing's position, and Snap later places it on
            // its point.
            go.position = transform.position;
        }
        
        return temp;
    }
    void AddReselectComponentRecursively (Transform trans) 
    {
        foreach (Transform t in trans)
            AddReselectComponentRecursively (t);
    }
    public override void DeletePoint(int i)
    {	
        // The slot is removed in both modes, so later copies stay on the same index as their
        // points.
        base.DeletePoint(i);
        if(Application.isPlaying)
        {
            if(m_Instances[ i ] != null)
                m_Instances[ i ].transform.Recycle ();
        }
        else
        {
            
            if(m_Instances[ i ] != null)
                DestroyImmediate( m_Instances[ i ].gameObject);
        }
        m_Instances.RemoveAt (i);
    }
    public override void DeleteAllPoints()
    {
        // Going from the last index down means each removal never shifts an index that is still to
        // be deleted.
        for(int k = m_Points.Count - 1; k >= 0 ; k--)
        {
            DeletePoint(k);
        }
    }
    /// Helper function to get closest point
    Vector3 GetClosetPoint (Vector3 A, Vector3 B, Vector3 P, bool segmentClamp)
    {
        // Projects P onto AB using only x and z, and with segmentClamp the factor is clamped to
        // 0..1 so the result stays on the segment. Example: A (0,0,0), B (4,0,0), P (5,0,2) gives
        // a factor of 5/4, which is clamped to 1 and returns B.
        var AP = P - A;       //Vector from A to P   
        var AB = B - A;       //Vector from A to B  

        float magnitude = AB.x * AB.x + AB.z * AB.z; //Magnitude of AB vector (it's length squared)     
        float product = AP.x*AB.x + AP.z*AB.z; //The DOT product of a_to_p and a_to_b     
        float distance = product / magnitude; //The normalized "distance" from a to your closest point  

        if (segmentClamp)
        {
            if (distance < 0)     //Check if P projection is over vectorAB     
            {
                distance = 0;
            }
            else if (distance > 1)
            {
                distance = 1;
            }
        }

        Vector3 closestPoint = A + AB * distance;
        return closestPoint;
    }
    Vector3 RotateAroundPoint(Vector3 point,Vector3 pivot,Quaternion angle)
    {
        Vector3 dir =  point- pivot;
        return angle * dir + pivot;
    }
}
