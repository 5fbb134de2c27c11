/*
 * A simpler collectible that spins its dust and sphere children only while visible. On player
 * contact it tweens away and is destroyed, while Registry.score rises by one and a coin sound
 * plays. Drop throws one point back out of the player in the same way as Coin.Drop.
 */
using UnityEngine;
using Holoville.HOTween;

public class Coin2 : MonoBehaviour {
	
	public enum axisEnum {X, Z}
	public axisEnum activeAxis; 
	public bool positiveDirection = true;
	
	public GameObject dust;
	public GameObject sphere;

	// Use this for initialization
	void Start () {
		DisableRotation();
	}
    
    void OnBecameVisible() {
        EnableRotation();
    }
    
    void OnBecameInvisible() {
        DisableRotation();
    }
	
	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag=="Player") {
			
			if (gameObject.GetComponent<CircularMovement>() != null) {
				gameObject.GetComponent<CircularMovement>().ExecuteCommand("Stop", null);
			}	
			
			gameObject.collider.enabled = false;
			
			Vector3 moveTarget;
			// The flight path uses this coin's own activeAxis and positiveDirection, not the
			// player's; with X and positive, it heads to an offset of (0, +3, -5) from here.
			if (activeAxis == axisEnum.X) {
				moveTarget = new Vector3(transform.position.x, 
					transform.position.y + 3f, 
					transform.position.z - 5f * BoolToDirection(positiveDirection));
			} else {
				moveTarget = new Vector3(transform.position.x + 5f * BoolToDirection(positiveDirection), 
					transform.position.y + 3f, 
					transform.position.z);
			}
			HOTween.To(transform, 0.5f, "position", moveTarget);
			// Destroyed at 0.45 s, before the 0.5 s tween completes.
			Destroy(gameObject, 0.45f);
			// Unlike Coin, every pickup adds to score and plays the sound.
			Registry.score ++;
			col.gameObject.GetComponent<BotCtrl>().PlayCoinAudio();
		}
	}		
	
	void DisableRotation() { 
        if (dust && dust.GetComponent<Rotate>()) {
            dust.GetComponent<Rotate>().enabled = false;
        }
        if (sphere && sphere.GetComponent<Rotate>()) {
            sphere.GetComponent<Rotate>().enabled = false;
        }
    }
    
    void EnableRotation() {
        if (dust && dust.GetComponent<Rotate>()) {
            dust.GetComponent<Rotate>().enabled = true;
        }
        if (sphere && sphere.GetComponent<Rotate>()) {
            sphere.GetComponent<Rotate>().enabled = true;
        }
    }
	
	// Code that drops the coin
	public void Drop(bool toLeft) { 
		// Runs only when there is a point to lose: score drops by one and the coin reappears one
		// unit above the player.
		if (Registry.score>0) {
			Registry.score--;
			activeAxis = (Registry.player.GetComponent<BotCtrl>().moveAxis == "X") ? axisEnum.X : axisEnum.Z;
			positiveDirection = Registry.player.GetComponent<BotCtrl>().positiveDirection;
			transform.position = Registry.player.transform.position + new Vector3(0f, 1f, 0f);
			// Reactivates the object, which Disable deactivates after each drop.
			gameObject.SetActive(true);
			Vector3 moveTarget;
			if (activeAxis == axisEnum.X) {
				moveTarget = new Vector3(transform.position.x + 1 * BoolToDirection(toLeft), 
					transform.position.y + 1.5f, 
					transform.position.z - 2f * BoolToDirection(positiveDirection));
			} else {
				moveTarget = new Vector3(transform.position.x + 2f * BoolToDirection(positiveDirection), 
					transform.position.y + 1.5f, 
					transform.position.z + 1 * BoolToDirection(toLeft));
			}
			HOTween.To(transform, 0.35f, "position", moveTarget);
			Invoke("Disable", 0.325f);
			Registry.player.GetComponent<BotCtrl>().PlayCoinAudio();
		}
	}
	
	void Disable() {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Maps true to 1 and false to -1 for signed offsets.
	/// </summary>
	int BoolToDirection(bool param) {
		return param ? 1 : -1;
	}
}
