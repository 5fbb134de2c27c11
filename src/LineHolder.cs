/*
 * Manages a line as an ordered list of drawing components, each on its own child object, alongside
 * a parallel list of their LineTypes. Changing a part's type swaps its component for the class
 * LineSysTypes maps to that type and carries the point list over. Object parts are linked to part
 * 0 as their path. Runs in edit mode, so components and objects are removed with DestroyImmediate.
 */
using UnityEngine;
using System.Collections.Generic;
 
public static class LineSysTypes
{
    /// <summary>
    /// Indexed by (int)LineTypes, so entry order must follow the enum order; a value past the end
    /// throws.
    /// </summary>
    public static System.Type[] m_Types = { typeof(BaseDrawing), typeof(PathDrawing), typeof(ObjectDrawing), typeof(ObjectDrawingOffset), typeof(BaseDrawing)};

}

[ExecuteInEditMode]
public class LineHolder : MonoBehaviour {

    public LineDirections m_Direction = LineDirections.STRAIGHT;
    [HideInInspector()]
    public List<BaseDrawing> m_PartObjects = new List<BaseDrawing>();
    [HideInInspector()]
    public List<LineTypes> m_PartTypes = new List<LineTypes>();

    public GameObject AddPart()
    {
        GameObject obj = new GameObject();
        obj.transform.parent = gameObject.transform;

        obj.name = LineTypes.OBJECT.ToString();
        BaseDrawing d = obj.AddComponent<BaseDrawing>(); 
        m_PartObjects.Add(d);

        // START is recorded first only so SetType sees a different type and swaps in the object
        // component, replacing the BaseDrawing added above.
        m_PartTypes.Add(LineTypes.START);
        SetType(LineTypes.OBJECT,m_PartTypes.Count - 1);
        return obj;
    }

    public void RemovePart(int i)
    {
        DestroyImmediate(m_PartObjects[i].gameObject);
        m_PartObjects.RemoveAt(i);
        m_PartTypes.RemoveAt(i);
    }

    public void TogglePartsIcons(int i)
    {
        m_PartObjects[i].ShowIcon(!m_PartObjects[i].m_ShowIcons);
    }

    public void AddPartsPoint(int i)
    {
        m_PartObjects[i].AddPoint();
    }

    public void SetType(LineTypes type,int i)
    {
        if(type != m_PartTypes[i])
        {
            Debug.Log("changing to: " + type.ToString());
            m_PartTypes[i] = type;
            GameObject g = m_PartObjects[i].gameObject;
            // The point list is read before the component is destroyed and is handed to the new
            // one after Init.
            List<Transform> points = m_PartObjects[i].m_Points;
            DestroyImmediate(m_PartObjects[i]);
            m_PartObjects[i] =  (BaseDrawing)g.AddComponent(LineSysTypes.m_Types[(int)type]);
            m_PartObjects[i].gameObject.name = type.ToString();
            m_PartObjects[i].m_Type = type;
            m_PartObjects[i].Init();
            m_PartObjects[i].SetPoints(points);

            // An OBJECT part follows part 0 as its path; m_Path stays null while part 0 is not a PathDrawing.
            if(type == LineTypes.OBJECT)
            {
                ((ObjectDrawing)m_PartObjects[i]).m_Path = m_PartObjects[0] as PathDrawing;
            }
        }
    }

    public void SetObject(GameObject g,int i)
    {
        // Only object parts hold a source object; other kinds are ignored. The child object is
        // renamed after the new source.
        if(m_PartObjects[i] is ObjectDrawing || m_PartObjects[i] is ObjectDrawingOffset)
        {
            if(g != ((ObjectDrawing)m_PartObjects[i]).m_SourceObject)
            {
                ((ObjectDrawing)m_PartObjects[i]).m_SourceObject = g;
                m_PartObjects[i].gameObject.name = g.name;
            }
        }
    }
    public void ReinstantiateObjects()
    {
        for (int i = 0; i < m_PartObjects.Count; i++)
        {
            if(m_PartObjects[i] is ObjectDrawing)
            {
                ((ObjectDrawing)m_PartObjects[i]).ReinstantiateObjects();
            }
            if(m_PartObjects[i] is ObjectDrawingOffset)
            {
                ((ObjectDrawingOffset)m_PartObjects[i]).ReinstantiateObjects();
            }
        }
    }
    public void DeleteInstances()
    {
        for (int i = 0; i < m_PartObjects.Count; i++)
        {
            if(m_PartObjects[i] is ObjectDrawing)
            {
                ((ObjectDrawing)m_PartObjects[i]).DeleteInstances();
            }
            if(m_PartObjects[i] is ObjectDrawingOffset)
            {
                ((ObjectDrawingOffset)m_PartObjects[i]).DeleteInstances();
            }
        }
    }
}
