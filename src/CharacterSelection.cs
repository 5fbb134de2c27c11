/*
 * Holds the pony object; GetActivePony returns its first child, or null when no pony is assigned.
 */
using UnityEngine;

public class CharacterSelection : MonoBehaviour {

	public static int activePonyId = 0;
	public GameObject pony;

	public GameObject GetActivePony()
	{
		if(pony != null)
			return pony.transform.GetChild(0).gameObject;
		return null;
	}

	public GameObject GetActivePonyWrapper()
	{
		return pony;
	}
}
