/*
 * Moves the object up and down between initPos.y plus minPos and initPos.y plus maxPos at speed
 * units per second, turning back at each bound, and shows only the target at activeTarget.
 */
using UnityEngine;

public class UpAndDown : MonoBehaviour {

	public GameObject[] targets = new GameObject[3];
	public int activeTarget = 0;

	public float speed = 0.5f;
	public float minPos = -1.0f;
	public float maxPos = 1.0f;
	
	private Vector3 initPos;
	private Vector3 newPos;

	void Awake() {
 		
    	initPos = transform.position;
		
		// Reversed bounds are swapped and activeTarget is clamped to the last index, because
		// Update and ActivateTarget rely on both.
		if(minPos > maxPos) {
			float tmp = minPos;
			minPos = maxPos;
			maxPos = tmp;
		}

		if(activeTarget > targets.Length-1) {
			activeTarget = targets.Length - 1;
		}
	}

	void Start() {
		ActivateTarget();
	}

	void Update() {
		
    	// UP
		if(transform.position.y > initPos.y + maxPos && speed > 0) {
			speed *= -1;
		}
		
    	// DOWN
		if(transform.position.y < initPos.y + minPos && speed < 0) {
			speed *= -1;
		}
				
		transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
	}

	public void ChangeDirection() {
		speed *= -1;
	}

	public void ActivateTarget() {
		for(int i=0; i<targets.Length; i++) {
			GameObject item = targets[i];
			if(item) {
				item.SetActive(i == activeTarget);
			}
		}
	}
	
	/// <summary>
	/// Goes through every index in turn, for example 0, 1, 2, 0 with three targets; call
	/// ActivateTarget afterwards to show the new one.
	/// </summary>
	public int GetNextTarget() {
		if(activeTarget < targets.Length-1) {
			activeTarget++;
		}
		else {
			activeTarget = 0;
		}
		
		return activeTarget;
	}
}
