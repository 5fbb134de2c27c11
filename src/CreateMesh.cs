/*
 * Builds a mesh by sweeping a cross-section of Transforms along a path of Transforms.
 * CreatePathMesh lays down one ring of cross-section vertices per path point, each rotated by that
 * point's rotation, then joins neighbouring rings with triangles. U comes from the swept distance
 * and V from the vertex's position in the cross-section. DrawSideLine and ShowPoints adjust the
 * vertex and UV lists of the last build, so they must run after CreatePathMesh, and CreatePathMesh
 * clears their changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateMesh
{
	public int m_UVIndex;

	private Mesh m_Mesh;
	private List<Transform> m_PathPoints = new List<Transform>();                //The list of Transforms to draw between
	private List<Transform> m_StartingV = new List<Transform>();                   //vertices of the object

	private List<Vector3> m_V = new List<Vector3>();
	private List<Vector2> m_UV = new List<Vector2>();
	private List<int> m_I = new List<int>();


	public CreateMesh()
	{
		m_V.Capacity = 1000;
		m_UV.Capacity = 1000;
		m_I.Capacity = 3000;

		if (m_Mesh == null)
		{
			m_Mesh = new Mesh();
		}
	}

	public void SetVertexPoints(List<Transform> list)
	{
		m_StartingV = list;
	}

	public void SetPathPoints(List<Transform> list)
	{
		m_PathPoints = list;
	}

	public void DrawSideLine()
	{
		for (int i = 0; i < m_StartingV.Count; i++)
		{
			// Vertex i of ring j sits at j*n+i, where n is the cross-section count. When a strand
			// folds back (turns more than 90 degrees), the current vertex and the next one merge
			// at their midpoint.
			for (int j = 1; j < m_V.Count / m_StartingV.Count - 1; j++)
			{
				// Changes only the m_V list. The arrays already given to the mesh were separate
				// copies made by ToArray.
				Vector3 dir1 = (m_V[j * m_StartingV.Count + i] - m_V[(j - 1) * m_StartingV.Count + i]).normalized;
				Vector3 dir2 = (m_V[(j + 1) * m_StartingV.Count + i] - m_V[j * m_StartingV.Count + i]).normalized;

				if (Vector3.Dot(dir1, dir2) < 0)
				{
					Vector3 V = (m_V[j * m_StartingV.Count + i] + m_V[(j + 1) * m_StartingV.Count + i]) / 2;
					m_V[j * m_StartingV.Count + i] = V;
					m_V[(j + 1) * m_StartingV.Count + i] = V;
				}
			}
		}
	}

	public void ShowPoints()
	{
		for(int i = 0; i < m_StartingV.Count; i++)
		{
			float sum = 0;
			// Adds the running strand length, in tenths of distance, to V. For example, steps of 5
			// and then 10 add 0.5 and then 1.5.
			for (int j = 1; j < m_V.Count / m_StartingV.Count; j++)
			{
				Vector3 dir1 = m_V[j * m_StartingV.Count + i];
				Vector3 dir2 = m_V[(j - 1) * m_StartingV.Count + i];
				float length = Vector3.Distance(dir1, dir2) / 10;
                 
				sum += length;

				m_UV [j * m_StartingV.Count + i] += new Vector2(0, sum);
			}
		}
	}

	public Mesh CreatePathMesh()
	{
		Debug.Log("mesh");

		m_V.Clear();
		m_UV.Clear();
		m_I.Clear();

		float tolength = 0;
		// The length of the open cross-section polyline, used to normalise U.
		for (int i = 0; i < m_StartingV.Count - 1; i++)
		{
			tolength += Vector3.Distance(m_StartingV[i].position, m_StartingV[i+1].position);
		}

		// Ring 0 is the cross-section moved to the first path point without rotation. The loop
		// below then adds one ring per path point, so a path of p points yields p+1 rings.
		for (int i = 0; i < m_StartingV.Count; i++)
		{
			m_V.Add(m_PathPoints[0].position + m_StartingV[i].position);
		}
            
		for (int i = 0; i < m_StartingV.Count; i++)
		{
			// V runs from 0 up to (n-1)/n. With four vertices the values are 0, 0.25, 0.5 and
			// 0.75.
			m_UV.Add(new Vector2(0, i * 1.0f / m_StartingV.Count));
		}

		for (int i = 0; i < m_PathPoints.Count; i++)
		{
			float angle = 0;
			if (i > 0 && i < m_PathPoints.Count - 1)
			{
				angle = Mathf.Abs(Vector3.Angle(m_PathPoints[i - 1].position - m_PathPoints[i].position, m_PathPoints[i + 1].position - m_PathPoints[i].position) - 90);
			}

            if (angle != 1510)
			{
				for (int j = 0; j < m_StartingV.Count; j++)
				{
					m_V.Add(m_StartingV[j].position + m_PathPoints[i].position);
					m_V[m_V.Count - 1] = RotateAroundPoint(m_V[m_V.Count - 1], m_PathPoints[i].position, m_PathPoints[i].rotation);
					float Length = 0;
					if (i > 0)
					{
						Length = Vector3.Distance(m_V[m_V.Count - 1], m_V[m_V.Count - m_StartingV.Count - 1]) / tolength;

						GameObject go = new GameObject();
						go.transform.position = m_V[m_V.Count - 1];
						go.name = i + "_" + j;

						GameObject go1 = new GameObject();
						go1.transform.position = m_V[m_V.Count - m_StartingV.Count - 1];
						go1.name = i + "_" + j;

						Debug.DrawLine(go.transform.position, go1.transform.position, Color.red, 500);
						Object.Destroy(go);
						Object.Destroy(go1);
					}
					// m_UV.Count - n is the same vertex on the previous ring, so U grows by this
					// step's length divided by the cross-section length.
					Vector2 r = m_UV[m_UV.Count - m_StartingV.Count];

					m_UV.Add(m_UV[j] + new Vector2(r.x + Length, 0));

					if (j != 0)
					{
						// With k as the ring and n as the ring size, these indices are k*n+j,
						// (k-1)*n+j and (k-1)*n+j-1, then k*n+j, (k-1)*n+j-1 and k*n+j-1. They
						// form two triangles spanning columns j-1 and j, and no quad closes the
						// last column back to the first.
						m_I.Add(m_V.Count - 1);
						m_I.Add(m_V.Count - 1 - m_StartingV.Count);
						m_I.Add(m_V.Count - 2 - m_StartingV.Count);
						m_I.Add(m_V.Count - 1);
						m_I.Add(m_V.Count - 2 - m_StartingV.Count);
						m_I.Add(m_V.Count - 2);
					}
				}
			}
		}

		m_Mesh.Clear();
		m_Mesh.vertices = m_V.ToArray();
		m_Mesh.uv = m_UV.ToArray();
		m_Mesh.triangles = m_I.ToArray();
		m_Mesh.RecalculateNormals();

		return m_Mesh;
	}

	private Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
	{
		return angle * (point - pivot) + pivot;
	}
}
