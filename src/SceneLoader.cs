/*
 * Loads the named scene when activate becomes true, whether it is set from code or ticked in the
 * inspector before Start.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public string scene="menu";
	
	[SerializeField]
	private bool _activate = false;
	public bool activate
	{
		get
		{
			return _activate;
		}
		set
		{
			_activate = value;
			
			if(_activate)
			{
				Application.LoadLevel(scene);
			}
		}
	}
	
	private void Start ()
	{
		// The serialized field bypasses the setter, so this check covers the inspector case.
		if (activate)
		{
			Application.LoadLevel(scene);
		}
	}
}
