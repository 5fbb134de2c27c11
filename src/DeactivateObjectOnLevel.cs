/*
 * Destroys its own GameObject at Start when the current map's kingdom name equals m_KingdomName.
 */
using UnityEngine;

public class DeactivateObjectOnLevel : MonoBehaviour {

	public string m_KingdomName;

	// Use this for initialization
	void Start () 
	{
		Deactivate ();
	}

	private void Deactivate()
	{
		if (StaticComponents.m_Map.m_KingdomName == m_KingdomName) 
		{
			Destroy (this.gameObject);
		}            
	}
}
