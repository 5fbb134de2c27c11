using UnityEngine;

/// <summary>
/// Hides the original box, shows the swap box and the wall, and runs only once.
/// </summary>
public class Action_OlaPit_0 : BaseAction
{
	public GameObject box;
	public GameObject boxToSwap;
	public GameObject wall;
	private Vector3 initBoxToSwapPos;

	/*------------------------------------------------------------*/
	private void	Start()
	{
		// Position is stored before the box is hidden so Execute can tween it back there.
		if( boxToSwap ) {
			// Remember it's initial position
			initBoxToSwapPos = boxToSwap.transform.position;
			// Disable it
			boxToSwap.SetActive(false);
		}
		
		// Disable wall
		if( wall ) {
			wall.SetActive(false);
		}
	}
	
	/*------------------------------------------------------------*/
	public override void Execute()
	{
		// Put the "swap box" just under the original box and then enable it
		if( boxToSwap ) {
			// Only the height is changed, to the original box's; x and z stay put.
			boxToSwap.transform.position = new Vector3(boxToSwap.transform.position.x, box.transform.position.y, boxToSwap.transform.position.z);
		}

		// Disable original box
		if( box ){
			box.SetActive(false);
		}

		// Enable swap box
		if( boxToSwap ) {
			// The short tween back to the stored position is what lets the destruction particles
			// play.
			boxToSwap.SetActive(true);
			// Hack to play particles when box is destroyed
			LeanTween.move(boxToSwap, initBoxToSwapPos, 0.25f);
		}
		
		// Enable wall
		if( wall ) {
			wall.SetActive(true);
		}
		
		// This action will be performed only once
		Disable();
	}
}
