/*
 * Passes 300 to the player's DisableControls. If the main camera has a CameraController and a dog
 * is assigned, the dog becomes the camera target. The action then disables itself.
 */
using UnityEngine;

public class Acton_Dog_Camera : BaseAction {
	public	GameObject dog;
	protected Animator wallAnimator;

	private void Start()
	{

	}

	public override void Execute()
	{
		if (Registry.player) {
			Registry.player.GetComponent <BotCtrl>().DisableControls(300.0f);
		}	

		if(UnityEngine.Camera.main.GetComponent<CameraController>() && dog) {
			UnityEngine.Camera.main.GetComponent<CameraController>().target = dog;
		}		
		
		Disable();
	}
}
