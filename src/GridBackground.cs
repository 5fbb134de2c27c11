/*
 * Builds a square grid of background tiles, cloned from the prefab chosen by Init's type key, that
 * follows m_FollowTarget across the ground plane. Update marks world cells near the points of the
 * scene's PathDrawing as empty in m_EmptyFields. Whenever a tile other than m_NearestPart becomes
 * closer to the target, Update calls ReCreateMatrix to shift the grid. ReCreateMatrix recycles the
 * tiles that fall off one edge onto the opposite edge, and ReactivateObjects then hides the first
 * child of each tile whose cell is empty. Nothing runs until Init has been called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public struct int2
{
    public int x,z;
    public int2(int xx=0,int zz=0)
    {
        x = xx;
        z = zz;
    }
    /// <summary>
    /// Only the operators are defined; List.Contains in this class compares through the default
    /// struct Equals, which also compares x and z field by field.
    /// </summary>
    public static bool operator ==(int2 c1,int2 c2)
    {
        return (c1.x == c2.x && c1.z == c2.z);
    }
    public static bool operator !=(int2 c1,int2 c2)
    {
        return (c1.x != c2.x || c1.z != c2.z);
    }
}

public class GridBackground : MonoBehaviour {

    private Dictionary<string, BackgroundAnalog> m_Analogs = new Dictionary<string, BackgroundAnalog>();
    public Material[] m_Skyboxes = new Material[4];
    public Transform m_FollowTarget;
    public GameObject m_PartSource;
    public PathDrawing m_Path;
    /// <summary>
    /// Grid cells whose tiles keep their first child hidden; may hold duplicates because
    /// ReCreateMatrix adds without checking.
    /// </summary>
    public List<int2> m_EmptyFields = new List<int2>();
    public GameObject m_HillBackground;
    public GameObject m_DesertBackground;
    public GameObject m_ForestBackground;
    public GameObject m_CloudBackground;
    public int m_ArraySize = 5;
    private Vector2 m_ChangeDirection;
    private GameObject m_NearestPart;
    /// <summary>
    /// Path point count seen at the last rescan; a different count triggers a rescan of every
    /// point.
    /// </summary>
    private float m_LastPathCount;
    /// <summary>
    /// Width of one tile along x, used as the cell size for both x and z.
    /// </summary>
    private float m_PartBound;
    private GameObject[,] m_BackgroundParts;

    /// <summary>
    /// Pairs each skybox index with one prefab. Dictionary.Add throws on a repeated key, so this
    /// can run only once per component, which limits Init to a single call.
    /// </summary>
    void InitNames()
    {
        BackgroundAnalog bg;
        bg = new BackgroundAnalog();
        bg.m_Object = m_HillBackground;
        bg.m_Material = m_Skyboxes[0];
        m_Analogs.Add("Hill",bg);

        bg.m_Object = m_DesertBackground;
        bg.m_Material = m_Skyboxes[1];
        m_Analogs.Add("Desert",bg);

        bg.m_Object = m_ForestBackground;
        bg.m_Material = m_Skyboxes[2];
        m_Analogs.Add("Forest",bg);

        bg.m_Object = m_CloudBackground;
        bg.m_Material = m_Skyboxes[3];
        m_Analogs.Add("Cloud",bg);
    }
    /// <summary>
    /// type must be one of the four keys or the lookup throws. The skybox is set before the null
    /// check, so it changes even when no tile prefab is assigned.
    /// </summary>
    public void Init(string type)
    {
        InitNames();
        m_PartSource = m_Analogs[type].m_Object;
        RenderSettings.skybox = m_Analogs[type].m_Material;
        m_Path = FindObjectOfType<PathDrawing>();
        if(m_PartSource == null)
            return;
        m_BackgroundParts = new GameObject[m_ArraySize,m_ArraySize];
        m_PartBound = m_PartSource.renderer.bounds.size.x;
        // Cell (0,0), under the starting centre tile, starts out empty.
        m_EmptyFields.Add(new int2(0,0));
        for (int i = 0; i < m_ArraySize; i++)
        {
            for (int j = 0; j < m_ArraySize; j++)
            {
                // Tiles sit m_PartBound apart at height -7, centred on the origin: with
                // m_ArraySize 5, m_ArraySize/2 is 2, so i from 0 to 4 gives offsets -2 to 2 tiles,
                // and tile [2,2] sits at (0,-7,0).
                m_BackgroundParts[i,j] = (GameObject)Instantiate(m_PartSource,new Vector3(m_PartBound*(i-m_ArraySize/2),-7,m_PartBound*(j - m_ArraySize/2)),Quaternion.identity);
                m_BackgroundParts[i,j].transform.parent = transform;
                m_BackgroundParts[i,j].name = i + "_" + j;
            }
        }
        m_NearestPart = m_BackgroundParts[m_ArraySize/2,m_ArraySize/2];
        ReactivateObjects();
    }

    void Update()
    {
        if(m_PartSource == null || m_BackgroundParts == null)
            return;

        if(m_Path != null)
        {
            // Rescans only when the point count changes; moving points without adding or removing
            // any leaves the empty cells as they are.
            if(m_LastPathCount != m_Path.m_Points.Count)
            {
                for (int i = 0; i < m_Path.m_Points.Count; i++)
                {
                    int2 pos;
                    Vector3 dir;
                    // Samples eight points on a circle of radius 30 around each path point,
                    // rotating 45 degrees before each sample, plus the point itself, and marks the
                    // cells they round to. Cells are never removed from the list.
                    dir = new Vector3(30,0,0);
                    pos = new int2();
                    for (int j = 0; j < 8; j++)
                    {
                        dir = Quaternion.Euler(0,45,0) * dir;
                        pos.x = Mathf.RoundToInt((m_Path.m_Points[i].position.x + dir.x)/m_PartBound);
                        pos.z = Mathf.RoundToInt((m_Path.m_Points[i].position.z + dir.z)/m_PartBound);
                        if(!m_EmptyFields.Contains(pos))
                            m_EmptyFields.Add(pos);
                    }
                    pos.x = Mathf.RoundToInt((m_Path.m_Points[i].position.x)/m_PartBound);
                    pos.z = Mathf.RoundToInt((m_Path.m_Points[i].position.z)/m_PartBound);
                    if(!m_EmptyFields.Contains(pos))
                        m_EmptyFields.Add(pos);
                }
                m_LastPathCount = m_Path.m_Points.Count;
                ReactivateObjects();
            }
        }else{
            m_Path = FindObjectOfType<PathDrawing>();
        }

        // Compares every tile with m_NearestPart by horizontal distance to m_FollowTarget; a
        // closer tile becomes the nearest, and its offset from the centre index goes to
        // ReCreateMatrix.
        for (int i = 0; i < m_ArraySize; i++)
        {
            for (int j = 0; j < m_ArraySize; j++)
            {
                float nearest = Vector2.Distance(new Vector2(m_BackgroundParts[i,j].transform.position.x,m_BackgroundParts[i,j].transform.position.z),new Vector2(m_FollowTarget.position.x, m_FollowTarget.position.z));
                float other = Vector2.Distance(new Vector2(m_NearestPart.transform.position.x,m_NearestPart.transform.position.z),new Vector2(m_FollowTarget.position.x, m_FollowTarget.position.z));
                if(nearest < other && m_NearestPart != m_BackgroundParts[i,j])
                {
                        m_NearestPart = m_BackgroundParts[i,j];
                        ReCreateMatrix(i-m_ArraySize/2,j-m_ArraySize/2);
                }
            }
        }
    }

    /// <summary>
    /// Shifts the grid so old index [centre+x, centre+z] becomes the new centre. The old grid is
    /// copied into a frame with a null border, a window offset by (x,z) is read out, and the tiles
    /// not read fill the window's null slots, placed relative to the centre tile. Indices stay in
    /// range only for x and z in -1..1. Example with size 5, x=1, z=0: new[i,j] is old[i+1,j], and
    /// old row 0 fills new row 4 at centre + (2*bound, 0, (j-2)*bound).
    /// </summary>
    private void ReCreateMatrix(int x,int z)
    {
        GameObject[,] p = new GameObject[m_ArraySize+2,m_ArraySize+2];
        for (int i = 1; i < m_ArraySize+1; i++)
        {
            for (int j = 1; j < m_ArraySize+1; j++)
            {
                p[i,j] = m_BackgroundParts[i-1,j-1];
            }
        }

        GameObject[,] a = new GameObject[m_ArraySize,m_ArraySize];
        for (int i = 0; i < m_ArraySize; i++)
        {
            for (int j = 0; j < m_ArraySize; j++)
            {
                a[i,j] = p[i+1+x,j+1+z];
                p[i+1+x,j+1+z] = null;
            }
        }
        // Leftovers are collected in row-major order and used in that order. For any shift in
        // -1..1 their count matches the null slots.
        List<GameObject> buf = new List<GameObject>(5);
        for (int i = 0; i < (m_ArraySize+2); i++)
        {
            for (int j = 0; j < (m_ArraySize+2); j++)
            {
                if(p[i,j] != null)
                {
                    buf.Add(p[i,j]);
                }
            }
        }
        for (int i = 0; i < m_ArraySize; i++)
        {
            for (int j = 0; j < m_ArraySize; j++)
            {
                if(a[i,j] == null)
                {
                    a[i,j] = buf[0];
                    buf.RemoveAt(0);
                    a[i,j].transform.position = a[m_ArraySize/2,m_ArraySize/2].transform.position + new Vector3((i - m_ArraySize/2)*m_PartBound,0,(j - m_ArraySize/2)*m_PartBound);
                }
            }
        }

        m_BackgroundParts = a;
        int2 np = new int2();
        np.x = Mathf.RoundToInt(m_BackgroundParts[m_ArraySize/2,m_ArraySize/2].transform.position.x/m_PartBound);
        np.z = Mathf.RoundToInt(m_BackgroundParts[m_ArraySize/2,m_ArraySize/2].transform.position.z/m_PartBound);
        // The new centre cell is marked empty without a Contains check, so repeated visits add
        // duplicates.
        m_EmptyFields.Add(np);
        ReactivateObjects();
    }

    /// <summary>
    /// Every tile needs at least one child or GetChild(0) throws.
    /// </summary>
    private void ReactivateObjects()
    {
        for (int i = 0; i < m_ArraySize; i++)
        {
            for (int j = 0; j < m_ArraySize; j++)
            {
                int2 pos;
                pos = new int2();
                Vector3 dir;
                dir = new Vector3(30,0,0);
                for (int k = 0; k < 8; k++)
                {
                    dir = Quaternion.Euler(0,45,0) * dir;
                    pos.x = Mathf.RoundToInt((m_BackgroundParts[i,j].transform.position.x + dir.x)/m_PartBound);
                    pos.z = Mathf.RoundToInt((m_BackgroundParts[i,j].transform.position.z + dir.z)/m_PartBound);
                    m_BackgroundParts[i,j].transform.GetChild(0).gameObject.SetActive(!isEmpty(pos));
                }
                pos.x = Mathf.RoundToInt((m_BackgroundParts[i,j].transform.position.x)/m_PartBound);
                pos.z = Mathf.RoundToInt((m_BackgroundParts[i,j].transform.position.z)/m_PartBound);
                m_BackgroundParts[i,j].transform.GetChild(0).gameObject.SetActive(!isEmpty(pos));
            }
        }
    }

    /// <summary>
    /// Linear search, so the cost grows with every cell added.
    /// </summary>
    bool isEmpty(int2 pos)
    {
        return (m_EmptyFields.Contains(pos));
    }

}
