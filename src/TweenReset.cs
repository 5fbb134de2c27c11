/*
 * On disable, the first TweenScale, TweenPosition and TweenRotation found on this object are reset
 * and re-enabled.
 */
using UnityEngine;

public class TweenReset : MonoBehaviour {

	void OnDisable()
	{

		if (GetComponent<TweenScale>() != null)
		{
			GetComponent<TweenScale>().Reset();
			GetComponent<TweenScale>().enabled = true;
		}

		if (GetComponent<TweenPosition>() != null)
		{
			GetComponent<TweenPosition>().Reset();
			GetComponent<TweenPosition>().enabled = true;
		}

		if (GetComponent<TweenRotation>() != null)
		{
			GetComponent<TweenRotation>().Reset();
			GetComponent<TweenRotation>().enabled = true;
		}
	}
}
