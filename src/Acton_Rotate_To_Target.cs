/*
 * Points the main camera's CameraController at the target's transform, locking the camera position
 * first when asked. It resets t to 0 and then disables the action.
 */
using UnityEngine;

public class Acton_Rotate_To_Target : BaseAction {
	public GameObject target;
	public bool	lockCameraPosition = true;

	private void Start()
	{
	}

	public override void Execute()
	{
		CameraController camCtrl = UnityEngine.Camera.main.GetComponent<CameraController>();
		
		if (camCtrl && target) {
			if (lockCameraPosition) {
				camCtrl.LockCameraPosition();
			}
			camCtrl.lookTarget = target.transform;
			camCtrl.t = 0;
		}
		Disable();			
	}
}
