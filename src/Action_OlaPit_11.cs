using UnityEngine;

/// <summary>
/// Drops the swap box from 3 units above its start and shows the wall; runs once.
/// </summary>
public class Action_OlaPit_11 : BaseAction
{
	public GameObject boxToSwap;
	public GameObject wall;
	private Vector3 initBoxToSwapPos;

	/*------------------------------------------------------------*/
	private void	Start()
	{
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
		// Lift the "swap box" above its initial position, enable it and drop it back
		if( boxToSwap ) {
			boxToSwap.transform.position = new Vector3(boxToSwap.transform.position.x, boxToSwap.transform.position.y + 3.0f, boxToSwap.transform.position.z);
			boxToSwap.SetActive(true);
			// Collider and rigidbody are removed so physics cannot fight the tween.
			Destroy(boxToSwap.collider);
			Destroy(boxToSwap.rigidbody);
			// Settles back to the position stored in Start over 0.4 seconds.
			LeanTween.move(boxToSwap, initBoxToSwapPos, 0.4f);
		}
		
		// Enable wall
		if( wall ) {
			wall.SetActive(true);
		}
		
		// This action will be performed only once
		Disable();
	}
}
