/*
 * Rebuilds a mesh from the points of a PathDrawing. SetPath must be called first. Each
 * CreateMeshFromPath call then hands the path points from a start index onward to a CreateMesh
 * helper and puts the result into this object's MeshFilter.
 */
using UnityEngine;
using System.Collections.Generic;

/************************************
 * MeshDrawing
 * 
 * Takes a PathDrawing and dynamically 
 * updates a mesh created by the CreateMesh class
 * 
 * ***********************************/
[ExecuteInEditMode]
public class MeshDrawing : BaseDrawing 
{
    public PathDrawing m_Path;
    CreateMesh m_MeshCreation;
    List<Transform> m_MinimizedPath = new List<Transform>();
    public List<Transform> m_StartVertex = new List<Transform>();

    public MeshDrawing()
    {

    }
    void Awake()
    {
        // The helper is made only once. While it is null, CreateMeshFromPath does nothing.
        if(m_MeshCreation == null)
            m_MeshCreation = new CreateMesh();
    }
    override protected void Process ()
    {
        base.Process();
    }
    public void SetPath (PathDrawing path)
    {
        m_Path = path;
    }
    public void CreateMeshFromPath(int startpoint = 0) 
    {
        if( m_MeshCreation != null)
        {
            if(m_StartVertex.Count > 0)
                m_MeshCreation.SetVertexPoints(m_StartVertex);
            // use only when the path has points
            if(m_Path.m_Points.Count > 0)
            {
                m_MinimizedPath.Clear ();
                // Only points from startpoint to the end are copied. For example, startpoint 3 on
                // a 10-point path passes points 3 to 9, and 3 is also given as the UV index.
                for(int k= startpoint; k < m_Path.m_Points.Count; k++)
                {
                    m_MinimizedPath.Add ( m_Path.m_Points[k] );
                }
                m_MeshCreation.SetPathPoints(m_MinimizedPath);
                m_MeshCreation.m_UVIndex = startpoint;
            }
            // When the path has no points, the point lists from an earlier call are not replaced
            // before the mesh is built.
            Mesh mesh = m_MeshCreation.CreatePathMesh ();
            // Needs a MeshFilter on this GameObject, otherwise GetComponent returns null and this
            // assignment throws.
            GetComponent<MeshFilter>().sharedMesh = mesh;
        }
    }
    private void OnTriggerEnter(Collider c)
    {

    }
}
