/*
 * Deactivates up to three assigned objects, skipping unassigned ones, then disables the action.
 */
using UnityEngine;

public class Acton_Disabler : BaseAction {
	public GameObject obj1;
	public GameObject obj2;
	public GameObject obj3;

	private void Start()
	{
	}

	public override void Execute()
	{
		if (obj1) {
			obj1.SetActive(false);
		}
		if (obj2) {
			obj2.SetActive(false);
		}
		if (obj3) {
			obj3.SetActive(false);
		}

		Disable();
	}
}
