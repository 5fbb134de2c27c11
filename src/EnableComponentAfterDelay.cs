/*
 * On enable, switches the Animator off, then back on after delay seconds if still enabled.
 */
using UnityEngine;

public class EnableComponentAfterDelay : MonoBehaviour
{
	public Animator animatorComp;
	public float delay = 1.0f;
	
	void OnEnable()
	{
		animatorComp.enabled = false;
		Invoke("EnableComp", delay);
	}
	
	void EnableComp()
	{
		if(enabled) 
		{
			animatorComp.enabled = true;
		}
	}
}
