/*
 * On wake, sets this object's particle renderer to the inspector-set sorting order.
 */
using UnityEngine;

public class SortLayer : MonoBehaviour {
	public int order = 1;
	
	private void Awake () {
		particleSystem.renderer.sortingOrder = order;
	}
}
