/*
 * Each frame it measures how far a target has come along the point path, ignoring height. It picks
 * the segment whose endpoints lie on either side of the target, adds up the lengths of every
 * earlier segment, and adds the flat distance from that segment's start point to the target,
 * storing the total in m_LastDistance.
 */
using UnityEngine;

public class DistanceCounter : MonoBehaviour
{
	public float lastdistance;
	public float curdistance;
	public float distance;
	public int index;
	public float m_LastDistance;
	public bool decreasing = true;
	public PathDrawing m_Path;
	public Transform m_Target;
	public float dist1 = float.MaxValue;
	public float dist2 = float.MaxValue;
	void Update()
	{
		GetDistance();
	}
	
	public void GetDistance()
	{
		if(m_Path == null)
			m_Path = FindObjectOfType<PathDrawing>();
		
		// With no target it returns before resetting anything, so the previous values stay as they
		// were.
		if(m_Target == null)
			return;
		decreasing = true;
		dist1 = float.MaxValue;
		dist2 = float.MaxValue;
		lastdistance = float.MaxValue;
		distance = 0;
		index = 0;
		for(int i = 0; i < m_Path.m_Points.Count-1; i++)
		{
			Vector3 target = new Vector3(m_Target.position.x, 0, m_Target.position.z);
			Vector3 point1 = new Vector3(m_Path.m_Points[i].position.x,0, m_Path.m_Points[i].position.z);
			Vector3 point2 = new Vector3(m_Path.m_Points[i+1].position.x,0, m_Path.m_Points[i+1].position.z);
			dist1 = Vector3.Distance(target, point1);
			dist2 = Vector3.Distance(target, point2);
			
			// A segment wins when its two endpoint distances sum to less than the best so far and
			// the negative dot product shows the target lies between them. If no segment
			// qualifies, index stays 0 and only the distance to the first point is counted.
			if((dist1 + dist2) < lastdistance)
			{
				if(Vector3.Dot(point1-target, point2 - target) < 0)
				{
					lastdistance = dist1 + dist2;
					index = i;
				}
			}
		}
		for (int i = 0; i < index; i++)
		{
			// These earlier segment lengths use full 3D positions, unlike the flat search above.
			distance += Vector3.Distance(m_Path.m_Points[i].position, m_Path.m_Points[i+1].position);
			Debug.DrawLine(m_Path.m_Points[i].position + Vector3.up * 10, m_Path.m_Points[i+1].position + Vector3.up * 10, Color.red);
		}
		if(index >= 0)
		{
			distance += Vector2.Distance(new Vector2(m_Target.position.x, m_Target.position.z), new Vector2(m_Path.m_Points[index].position.x, m_Path.m_Points[index].position.z));
			Debug.DrawLine(new Vector3(m_Target.position.x,10,m_Target.position.z) + Vector3.up * 10, m_Path.m_Points[index].position + Vector3.up * 10, Color.blue);
		}
		m_LastDistance = distance;
	}
}
