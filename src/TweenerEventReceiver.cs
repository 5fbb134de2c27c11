using UnityEngine;

/// <summary>
/// 	This script responds to notification messages sent via EventDelegate to toggle 
/// between the 3 tween components on an object.
/// </summary>
public class TweenerEventReceiver : MonoBehaviour
{
	TweenRotation[] tweens;

	// Use this for initialization
	void Start () {
		// Assumes at least three TweenRotation components on this object; Start only enables the
		// first, and each EnableTween method turns on one tween and disables the one before it.
		tweens = GetComponents<TweenRotation>();

		tweens[0].enabled = true;
		tweens[1].enabled = false;
		tweens[2].enabled = false;
	}

	void EnableTween1() {
    	tweens[0].Reset();
		tweens[0].enabled = true;
		tweens[2].enabled = false;
	}

	void EnableTween2() {
		tweens[1].Reset();
		tweens[0].enabled = false;
		tweens[1].enabled = true;
	}

	void EnableTween3() {
		tweens[2].Reset();
		tweens[1].enabled = false;
		tweens[2].enabled = true;
	}
}
