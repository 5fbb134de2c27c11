/*
 * Serialized asset listing per-level platforms, distances and sequences of indices into
 * m_LevelPlatforms, plus background holders.
 */
using UnityEngine;

[System.Serializable]
public class GenerationItemsSO :  ScriptableObject
{
	[HideInInspector] public string name = "Platform";
	public Items[] m_Levels;
	public LineHolder[] m_Backgrounds;



	[System.Serializable]
	public class Items
	{
		[HideInInspector] public string name = "Level";
		public float m_LevelDistance = 0;
		public int[] m_PredefinedLevelSequence;
		public LineHolder[] m_LevelPlatforms;
	}
}
