using UnityEngine;

/// <summary>
/// Holds only data: a camera pose, zoom, relative flags and tween time.
/// </summary>
public class CommandData : MonoBehaviour {

	public Vector3 position;
	public Vector3 rotation;
	public float zoom;
	public bool relativePosition = true;
	public bool relativeRotation = true;
	public float tweenTime = 1.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
