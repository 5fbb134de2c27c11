using UnityEngine;

/**
 * This object is an item that can be picked up and added to the inventory of a player.
 * The 'Use' and 'Remove' commands can be also executed on this object.
 */
public class InventoryItem : CallaNixObject {
	
	public enum commEnum {
		None,
		Enable, 
		Disable, 
		Play, 
		Stop, 
		Open, 
		Close, 
		ZoomIn, 
		ZoomOut, 
		Switch, 
		Use,
		Remove,
		Sound,
		Activate,
		Deactivate,
		ZoomTo,
		Kill,
		Execute,
		Move
	}

	
	public GameObject	pickUpTarget;
	public commEnum		pickUpCommand;

	private GameObject	player;
	private Transform 	parent0;
	
	// Use this for initialization
	void Start () {
		// Commands are set in Start, not Awake, so this array exists only after the first frame.
		commandsArray = new string[] { "Use", "Remove"};	
		
		// Remembers the original parent so that Drop can put the item back under it.
		parent0 = transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// Method called by Unity3D when the item collides with something
	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Player") {
			if (col.gameObject.GetComponent<Inventory>()) {
				Inventory inventory = col.gameObject.GetComponent<Inventory>();
				// A full inventory refuses the item, which stays where it is, on its carrier.
				if (inventory.inventoryItems[inventory.inventoryItems.Length - 1]) return;
				// Detaching items from carriers
				if (transform.parent && transform.parent.gameObject.GetComponent<MovableObj>())
					transform.parent.gameObject.GetComponent<MovableObj>().Disable();
				
				col.gameObject.GetComponent<Inventory>().AddItem(this.gameObject);
				
				// The first player to pick the item up is kept for later removal, and later
				// pickups do not replace it.
				if (!player) player = col.gameObject;

				// The enum value is turned into its name, so each name must match a command the
				// target accepts.
				if (pickUpTarget && pickUpCommand != commEnum.None) pickUpTarget.GetComponent<CallaNixObject>().ExecuteCommand(pickUpCommand+"", null);
			} else {
				Debug.LogWarning("Player has no 'Inventory' component");
			}
		}
	}
	
	// Executes the 'Use' command on the item
	public void Use () {
		// The item leaves the inventory and returns to its original parent, then moves to
		// dependTarget's position if one is set.
		Drop();
		if (dependTarget) {
			transform.position = dependTarget.transform.position;
		}
	}
	
	// Executes the 'Remove' command on the item
	public void Remove() {
		RemoveFromInventory();
		Destroy(this.gameObject, 0);	
	}
	
	// Drops the item from the inventory
	private void Drop () {
		RemoveFromInventory();
		transform.parent = parent0;
	}
	
	// Removes the item from the inventory
	private void RemoveFromInventory() {
		// If the item was never picked up, only a warning is logged.
		if (player) {
			player.GetComponent<Inventory>().RemoveItem(this.gameObject);
		} else Debug.LogWarning("Player not declared in "+this.gameObject.name);
	}

}
