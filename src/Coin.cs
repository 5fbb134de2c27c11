/*
 * A collectible that spins its dust and sphere children only while visible. When the player
 * touches it, it flies to a HUD element, adds to one of two Registry scores and raises the
 * matching static event. Drop reuses the object to throw one point back out of the player: the
 * object is repositioned, tweened sideways and deactivated just before the tween ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class Coin : MonoBehaviour {
	
	public enum axisEnum {X, Z}
	public axisEnum activeAxis; 
	public bool positiveDirection = true;
	
	public GameObject dust;
	public GameObject sphere;
	
	public bool secondObj = false;
	
	private bool stopPlayingCoinSound = false;
	
	public static event System.Action OnStrawberryCollected;
	public static event System.Action OnGemCollected;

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
			
			// Stops any circular motion so the coin does not keep orbiting while it flies to the
			// HUD.
			if (gameObject.GetComponent<CircularMovement>() != null) {
				gameObject.GetComponent<CircularMovement>().ExecuteCommand("Stop", null);
			}				
			
			// Disabling the collider keeps this trigger from firing again for the same coin.
			gameObject.collider.enabled = false;
			
			Vector3 moveTarget;
			string axis = col.gameObject.GetComponent<BotCtrl>().moveAxis;
			bool dir = col.gameObject.GetComponent<BotCtrl>().positiveDirection;
			if (axis == "X") {
				moveTarget = new Vector3(transform.position.x + 6f * BoolToDirection(dir), 
					transform.position.y + 7f, 
					transform.position.z);
			} else {
				moveTarget = new Vector3(transform.position.x, 
					transform.position.y + 7f, 
					transform.position.z + 6f * BoolToDirection(dir));
			}
			
			MoveToGUI m = gameObject.AddComponent<MoveToGUI>();
			m.SetEndDelegate(delegate() {
				Destroy(gameObject);
            });
			// Only an object with exactly this clone name goes to the collect panel; every other
			// object flies to the diamond sprite.
			if (gameObject.name!="collectible strawbery(Clone)") {
				m.SetTarget("Camera/Anchor (TR)/Clock Panel/Sprite (diamond) new");
			} else {
				m.SetTarget("Camera/Anchor (TR)/Score Panel/Collect panel");
			}
			if (!secondObj) {
				Registry.score ++;
				if (OnStrawberryCollected != null) OnStrawberryCollected();
			} else {
				Registry.score2 ++;
				if( OnGemCollected != null) OnGemCollected();
				
				// The first score2 pickup raises the flag so that this pickup plays no coin sound;
				// the flag is cleared right after, so only that one pickup is silent.
				if (Registry.score2==1) {
					stopPlayingCoinSound = true;
				}
			}
			
			// The sound is also skipped when score reaches totalScore, for example on the pickup
			// that takes score from 19 to a totalScore of 20.
			if (Registry.score!=Registry.totalScore && stopPlayingCoinSound==false) {
				col.gameObject.GetComponent<BotCtrl>().PlayCoinAudio();
			}
			stopPlayingCoinSound = false;
			
			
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
		if (Registry.score>0) {
			Registry.score--;
			activeAxis = (Registry.player.GetComponent<BotCtrl>().moveAxis == "X") ? axisEnum.X : axisEnum.Z;
			positiveDirection = Registry.player.GetComponent<BotCtrl>().positiveDirection;
			transform.position = Registry.player.transform.position + new Vector3(0f, 1f, 0f);
			gameObject.SetActive(true);
			
			Vector3 moveTarget;
			if (activeAxis == axisEnum.X) {
				// When moving along X in the positive direction with toLeft true, the offset is
				// (1, 1.5, -2): sideways by toLeft, and backwards against the direction of travel.
				moveTarget = new Vector3(transform.position.x + 1 * BoolToDirection(toLeft), 
					transform.position.y + 1.5f, 
					transform.position.z - 2f * BoolToDirection(positiveDirection));
			} else {
				moveTarget = new Vector3(transform.position.x + 2f * BoolToDirection(positiveDirection), 
					transform.position.y + 1.5f, 
					transform.position.z + 1 * BoolToDirection(toLeft));
			}
			HOTween.To(transform, 0.35f, "position", moveTarget);
			// Deactivates at 0.325 s, just before the 0.35 s tween finishes.
			Invoke("Disable", 0.325f);
			Registry.player.GetComponent<BotCtrl>().PlayCoinAudio();
		}
	}
	
	void Disable() {
		gameObject.SetActive(false);
	}
	
	int BoolToDirection(bool param) {
		return param ? 1 : -1;
	}
}
