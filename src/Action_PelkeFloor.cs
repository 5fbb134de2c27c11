/*
 * Breaks the floor when executed. It wakes the key part and sets the boards animator's destruct
 * flag. If a wake-up trigger is assigned, the key part's pickup is pointed at it with the Execute
 * command. The wall is hidden 0.15 seconds later, and the action disables itself.
 */
using UnityEngine;

public class Action_PelkeFloor : BaseAction
{
	public	GameObject keyPart;
	public	GameObject boards;
	protected Animator boardsAnimator;
	public	GameObject wall;
	public	GameObject wakeUpTrigger;
	
	/*------------------------------------------------------------*/
	private void	Start()
	{
		if (boards) {
			boardsAnimator = boards.GetComponent<Animator>();
		}
	}
	
	/*------------------------------------------------------------*/
	public override void Execute()
	{
		if( keyPart ) {
			keyPart.GetComponent<BebrasWakeUp>().active = true;
			keyPart.GetComponent<BebrasWakeUp>().WakeUp();
		}
		
		if( boardsAnimator ) {
			boardsAnimator.SetBool("destruct", true);
		}
		
		if (wakeUpTrigger) {
			keyPart.GetComponent <InventoryItem>().pickUpTarget = wakeUpTrigger;	
			keyPart.GetComponent <InventoryItem>().pickUpCommand = InventoryItem.commEnum.Execute;	
		}

		// DisableWall is called by name through Invoke after 0.15 seconds rather than at once.
		Invoke("DisableWall", 0.15f);
				
		Disable();
	}
	
	private void DisableWall() {
		if( wall ) {
			 wall.SetActive(false);
		}		
	}
}
