/*
 * Maps an item to its counterpart for another kingdom. The sets hold items in matching slots, so a
 * slot found in one set selects the same slot in the set named kname.
 */
using UnityEngine;

[System.Serializable]
public class GenerationItemsAnalogSO :  ScriptableObject
{
	public Analogs[] m_Analogs;

	public GameObject GetAnalog(GameObject g,string kname)
	{
		int index = -1;
		GameObject ReturnGameObject = g;
		// break leaves only the inner loop, so if g appears in several sets, the last match sets
		// index.
		for (int i = 0; i < m_Analogs.Length ; i++) 
		{
			for (int j = 0; j < m_Analogs[i].m_Items.Length; j++) 
			{
				if(m_Analogs[i].m_Items[j] != null && g == m_Analogs[i].m_Items[j])
				{
					index = j;
					break;
				}
			}
		}

		if(index == -1)
		{
			return ReturnGameObject;
		}
		// Returns g when no set has that name or the matching slot is empty.
		for (int i = 0; i < m_Analogs.Length ; i++) 
		{
			if (kname == m_Analogs[i].name) 
			{
				if(m_Analogs[i].m_Items[index] != null)
				{
					ReturnGameObject = m_Analogs[i].m_Items[index];
				}
			}
		}

		return ReturnGameObject;
	}


	[System.Serializable]
	public class Analogs
	{
		public string name;
		public GameObject[] m_Items;
	}
}
