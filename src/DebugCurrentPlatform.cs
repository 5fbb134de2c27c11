/*
 * Tracks which platform of the predefined level sequence the player has reached and how long was
 * spent on it. Each frame it sums platform path lengths against the distance travelled, and it
 * restarts a timer whenever the platform name changes.
 */
using UnityEngine;

public class DebugCurrentPlatform : MonoBehaviour {

	LineHolder pd1;
	
	string m_LastPlatformName;

	float m_CurrentPlatformTimmer;
	float m_LastPlatformTimmer;
	int index;

	string m_CurrentPlatformName;
	private int[] m_Indices;
	private MapGenerator m_Generator;
	private DistanceCounter m_Distance;

    // Use this for initialization
    void Start () 
	{
		m_Generator = GetComponent<MapGenerator>();
		m_Distance = GetComponent<DistanceCounter>();
		m_Indices = m_Generator.m_Kingdom.m_Levels[m_Generator.m_DifficultyLevel].m_PredefinedLevelSequence;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float dis = 0;
		// With cumulative lengths of 10 and 30 and a distance of 15, index becomes 1. Below the
		// first boundary, index keeps its previous value.
		for (int i = 0; i < m_Indices.Length - 1; i++) 
		{
			LineHolder pd = m_Generator.m_Kingdom.m_Levels[m_Generator.m_DifficultyLevel].m_LevelPlatforms[m_Indices[i]];
			// The first part object is cast to PathDrawing, so any other type there throws.
			dis += ((PathDrawing)pd.m_PartObjects[0]).GetLength ();

			if(m_Distance.m_LastDistance >= dis)
			{
				index = i + 1;
			}
		}

		pd1 = m_Generator.m_Kingdom.m_Levels[m_Generator.m_DifficultyLevel].m_LevelPlatforms[m_Indices[index]];
		if(m_LastPlatformName != pd1.name)
		{
			// Keeps the finished platform's time before the timer restarts.
			m_LastPlatformTimmer = m_CurrentPlatformTimmer;
			m_CurrentPlatformTimmer = 0;
			m_LastPlatformName = pd1.name;
		}
		else
		{
			m_CurrentPlatformTimmer += Time.deltaTime;
		}
	}

}
