using UnityEngine;

/// <summary>
/// Same as the 3-unit drop variant but from 1.5 units, and it also hides a second wall.
/// </summary>
public class Action_OlaPit_12 : BaseAction
{
	public GameObject boxToSwap;
	public GameObject wall;
	public GameObject wallToDisable;
	private Vector3	  initBoxToSwapPos;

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
			boxToSwap.transform.position = new Vector3(boxToSwap.transform.position.x, boxToSwap.transform.position.y + 1.5f, boxToSwap.transform.position.z);
			boxToSwap.SetActive(true);
			// Collider and rigidbody are removed so the tween alone moves the box.
			Destroy(boxToSwap.collider);
			Destroy(boxToSwap.rigidbody);
			LeanTween.move(boxToSwap, initBoxToSwapPos, 0.25f);
		}
		
		// Enable wall
		if( wall ) {
			wall.SetActive(true);
		}
		
		// Disable wall
		if( wallToDisable ) {
			wallToDisable.SetActive(false);
		}
		
		// This action will be performed only once
		Disable();
	}
}
