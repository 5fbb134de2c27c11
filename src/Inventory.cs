using UnityEngine;

/**
 * This object represents the player's inventory of keys and cards.
 */
public class Inventory : MonoBehaviour {
	
	/// <summary>
	/// Holds up to three items, and slots from itemsCount up to the end are empty.
	/// </summary>
	public GameObject[] inventoryItems = new GameObject[3];
	
	private int	itemsCount = 0;

	// Use this for initialization
	void Start () {
	
	}
	// Adds an item to the inventory
	public void AddItem (GameObject item) {
		// If the inventory is full, the item is not added and stays where it is.
		if (itemsCount < inventoryItems.Length) {
	
			this.inventoryItems[itemsCount] = item;
			itemsCount++;
			
			item.transform.parent = 		transform;
			// Items are stacked above the holder and shrunk to half size. The first item sits at
			// height 1.75 and the second at 2.5.
			item.transform.localPosition =	new Vector3(0, 1 + 0.75f * itemsCount, 0);
			item.transform.localScale =		new Vector3(item.transform.localScale.x / 2, item.transform.localScale.y / 2, item.transform.localScale.z / 2);
			if (item.gameObject.GetComponent<Rotate>()) {
				item.gameObject.GetComponent<Rotate>().ExecuteCommand("Stop", null);		
				item.gameObject.GetComponent<Rotate>().ResetRotation();
			}

			if (item.gameObject.tag == "Key") {
				Registry.player.GetComponent<BotCtrl>().PlayKeyAudio();
			} 
			else Registry.player.GetComponent<BotCtrl>().PlayCardAudio();

		}
	}
	// Removes an item from the inventory
	public void RemoveItem (GameObject item) {		
		bool	removed = false;
		
		// Once the match is found, every later slot shifts down by one and the last used slot is
		// cleared. If the item is not found, nothing changes.
		for (int i = 0; i < itemsCount; i++) {
			if (item == this.inventoryItems[i] && !removed) {
				removed = true;
			}
			if (removed)
				if (i == itemsCount - 1) {
					this.inventoryItems[i] = null;
				} else {
					this.inventoryItems[i] = this.inventoryItems[i+1];
				}
		}
		if (removed) {
			itemsCount--;
			ChangePositions();
			
			// Doubles the scale to undo the halving done in AddItem.
			item.transform.localScale = 	new Vector3(item.transform.localScale.x * 2, item.transform.localScale.y * 2, item.transform.localScale.z * 2);
			if (item.gameObject.GetComponent<Rotate>()) 
				item.gameObject.GetComponent<Rotate>().ExecuteCommand("Play", null);
		}
	}
	// Returns true if the specified item exists in the inventory
	public bool ItemExists(GameObject item) {
		bool	exists = false;
		
		for (int i = 0; i < itemsCount; i++) {
			if (item == this.inventoryItems[i]) {
				exists = true;
				break;
			}
		}
		
		return exists;
	}

	
	// Recalculates all the positions of the items
	private void ChangePositions() {
		for (int i = 0; i < itemsCount; i++) {
 			if (this.inventoryItems[i] ) {
				// After a removal the items are repacked 0.5 apart, so the first sits at 1.5 and
				// the second at 2.0. This spacing differs from the 0.75 used on add.
				this.inventoryItems[i].transform.localPosition =	new Vector3(0, 1 + 0.5f * (i + 1), 0);
			}
		}
	}
}
