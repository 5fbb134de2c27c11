/*
 * Start finds the Controls object, replacing any inspector value. On execution the UIControls
 * fire-button disable flag is set to the inverse of enableBtn, so the default true turns the
 * button on.
 */
using UnityEngine;

public class Acton_Enable_Fire_Button : BaseAction {
	public GameObject controls;
	public bool enableBtn = true;
	
	// Use this for initialization
	void Start () {
		controls = GameObject.Find("Controls");
	}

	public override void Execute()
	{
		if (controls) {
			UIControls UICtrl = controls.GetComponent <UIControls>();
			
			if (UICtrl){
				UICtrl.disableFireButton = !enableBtn;			
			}
		}
		Disable();		
	}	
}
