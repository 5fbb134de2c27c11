/*
 * Releases the dog: its speed is set to 2.5, its target is cleared, and its block is deactivated
 * and then dropped. The action then disables itself.
 */
using UnityEngine;

public class Acton_Dog_Free : BaseAction {
	public GameObject dog;

	private void Start()
	{
	}

	public override void Execute()
	{
	
	
		if (dog) {
			Dog controller = dog.GetComponent <Dog>();
			if (controller) 
			{
				controller.speed = 2.5f;
				controller.target = null;
				controller.block.SetActive(false);
				controller.block = null;
			}
		}	
		
		Disable();
	}
}
