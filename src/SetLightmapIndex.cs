/*
 * On Start, sets the inspector's lightmap index on this object's MeshRenderer.
 */
using UnityEngine;

public class SetLightmapIndex : MonoBehaviour 
{
    public int m_Index;
    public SetLightmapIndex()
    {

    }
    // Use this for initialization
    void Start () 
    {
        GetComponent<MeshRenderer>().lightmapIndex = m_Index;
	}
}
