/*
 * Start finds the Controls object; on execution the UIControls use-button disable flag is cleared
 * and the action disables itself.
 */
using UnityEngine;

public class Acton_Enable_Use_Button : BaseAction {
	public GameObject controls;
	
	void Start () {
		controls = GameObject.Find("Controls");
	}

	public override void Execute()
	{
		if (controls) {
			UIControls UICtrl = controls.GetComponent <UIControls>();
			
			if (UICtrl){
				UICtrl.disableUseButton = false;
			}
		}

		Disable();
	}
}
