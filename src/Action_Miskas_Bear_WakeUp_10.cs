/*
 * Looks up the Meska component on the target once in Start and calls its WakeUp when executed;
 * with no target or component, Execute does nothing.
 */
using UnityEngine;

public class Action_Miskas_Bear_WakeUp_10 : BaseAction
{
	public GameObject	target;
	private Meska		meskaData;

	private void Start()
	{
		if( target ) {
			meskaData = target.GetComponent<Meska>();
		}
	}	
	
	public override void Execute()
	{
		if( meskaData ) {
			meskaData.WakeUp();
		}
	}
}
