/*
 * Sets the dog's Dog target to Registry.player, then disables the action.
 */
using UnityEngine;

public class Acton_Dog_Bind : BaseAction {
	public	GameObject dog;

	private void Start()
	{
	}

	public override void Execute()
	{
		if (dog) {
			dog.GetComponent <Dog>().target = Registry.player;
		}			
	
		Disable();
	}
}
