/*
 * Awake finds scene objects by name and caches their components in static fields for other
 * scripts, such as the kingdom check in Start.
 */
using UnityEngine;

public class StaticComponents : MonoBehaviour
{
    public static MapGenerator m_Map;
    public static FailAnimation m_FailAnim;
    public static string m_LevelName;
    public static MovementController m_Pony;
    public static GridBackground m_Background;

	private void Awake()
	{
		// GameObject.Find returns null for a missing name, and calling GetComponent on that null
		// then throws.
		m_Map = GameObject.Find("Map").GetComponent<MapGenerator>();
        m_FailAnim = GameObject.Find("FailAnimation").GetComponent<FailAnimation>();
		m_Pony = GameObject.Find ("pony1_prefab").GetComponent<MovementController>();
		m_Background = GameObject.Find ("GridBackground").GetComponent<GridBackground> ();
	}
}
