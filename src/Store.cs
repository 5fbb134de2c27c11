using UnityEngine;

/// <summary>
/// Used only for catching in-app purchasing succeffull completions
/// </summary>
public class Store : MonoBehaviour {
	/// <summary>
	/// Purchases go through StoreService, and this behaviour only logs the completion callbacks by
	/// product id.
	/// </summary>
	private StoreService store;

	void Awake() {
		store = new StoreService();
	}
	
	
	public void purchase(string product){ 
		store.purchaseProduct(product);
	}
	
	public void purchaseComplete(string product){
		Debug.LogWarning("Purchase completed: " + product);
	}
}
