using UnityEngine;

/// <summary>
/// Holds an axis and a direction only; no logic runs here.
/// </summary>
public class CoinGuide : MonoBehaviour {
	
	public enum axisEnum {X, Z}
	public axisEnum axis; 
	public bool positiveDirection = true;

	// Use this for initialization
	void Start () {
	
	}
}
