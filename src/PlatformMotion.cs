/*
 * Moves a platform up and down between initPos.y plus minPos and initPos.y plus maxPos, shows one
 * target at a time, and animates a coin that rises, drifts sideways and shrinks after
 * ActivateCoin. With movementType 1 or 4 the platform turns back at each bound; with any other
 * type it jumps to the opposite bound. Type 3 also moves to the next target on every downward wrap
 * and on every second upward wrap, and DoActivateTarget hides the coin whenever a target is shown.
 */
using UnityEngine;

public class PlatformMotion : MonoBehaviour {

	/// <summary>
	/// Used in Update together with BabyGameSettings.platformsCount to choose the coin's sideways
	/// speed.
	/// </summary>
	public int id = 0;
	public GameObject[] targets = new GameObject[3];
	public int activeTarget = 0;

	public float speed = 0.5f;
	public float minPos = -3.0f;
	public float maxPos = 3.0f;
	public GameObject coin;

	public int movementType = 1;
	
	private bool coinActive = false;
	private Vector3 initPos;
	private Vector3 newPos;
	private Vector3 initCoinPos;
	private Vector3 initCoinScale;
	
	public int cycles;



	void Awake() {
 		
    	initPos = transform.position;
		
		// Swapping keeps minPos at or below maxPos so the bound checks in Update work, and
		// activeTarget is clamped to the last index.
		if(minPos > maxPos) {
			float tmp = minPos;
			minPos = maxPos;
			maxPos = tmp;
		}

		if(activeTarget > targets.Length-1) {
			activeTarget = targets.Length - 1;
		}
		
		// Stores the coin's starting local pose so ActivateCoin can restart the effect from it.
		if (coin)
		{
			initCoinPos = coin.transform.localPosition;
			initCoinScale = coin.transform.localScale;
			coin.SetActive(false);
		}
	}

	void Start() {
		DoActivateTarget();
	}
	
	void Update() {
    	// UP
		if(transform.position.y > initPos.y + maxPos && speed > 0) {

			// Speed is flipped only while the platform is still moving outward, so the next frame
			// does not flip it back.
			if(movementType == 1 || movementType == 4) {
				speed *= -1;
			}
			else {
				transform.position = new Vector3(transform.position.x, initPos.y + minPos, transform.position.z);
				
				if(movementType == 3) {
					// Counts upward wraps: the target changes on every second one, and the count
					// is then reset.
					cycles++;
					if(cycles >= 2) {
						GetNextTarget();
						DoActivateTarget();
						
						ResetCycles();
					}
				}
				
			}
		}
		
    	// DOWN
		if(transform.position.y < initPos.y + minPos && speed < 0) {

			if(movementType == 1 || movementType == 4) {
				speed *= -1;
			}
			else {
				transform.position = new Vector3(transform.position.x, initPos.y + maxPos, transform.position.z);
				
				if(movementType == 3 ) {
					GetNextTarget();
					DoActivateTarget();
				}
			}
			
		}
				
		// Speed is scaled by 0.1, so a speed of 0.5 moves 0.05 units per second.
		transform.position = new Vector3(transform.position.x, transform.position.y + speed*0.1f*Time.deltaTime, transform.position.z);

		if (coinActive)
		{
			// Sets the coin's sideways drift in local x per second, 2 by default. With four
			// platforms, platform 1 drifts 6 and platform 4 does not drift. The coin also rises 5
			// units per second and shrinks by 1 per axis per second.
			float xDir = 2;
			int platformId = gameObject.GetComponent<PlatformMotion>().id;

			if (BabyGameSettings.platformsCount ==2)
			{
				if (platformId == 1) xDir = 4;
				if (platformId == 2) xDir = 2;
			}
			else if (BabyGameSettings.platformsCount ==3)
			{
				if (platformId == 1) xDir = 4;
				if (platformId == 2) xDir = 2;
				if (platformId == 3) xDir = 0;
			}
			else if (BabyGameSettings.platformsCount ==4)
			{
				if (platformId == 1) xDir = 6;
				if (platformId == 2) xDir = 4;
				if (platformId == 3) xDir = 2;
				if (platformId == 4) xDir = 0;
			}

			coin.transform.localPosition = new Vector3(coin.transform.localPosition.x + xDir * Time.deltaTime, coin.transform.localPosition.y+5*Time.deltaTime, coin.transform.localPosition.z);
			coin.transform.localScale -= Vector3.one * Time.deltaTime;
		}
	}
	
	public void ChangeDirection() {
		speed *= -1;
	}

	public void ActivateTarget() {
		// Shows the current target after 1.5 seconds.
		Invoke("DoActivateTarget", 1.5f);
	}

	public void DoActivateTarget() {
		for(int i=0; i<targets.Length; i++) {
			GameObject item = targets[i];
			if(item) {
				item.SetActive(i == activeTarget);
			}
		}
		
		// Like Awake, tolerates a missing coin.
		if (coin) coin.SetActive(false);
		coinActive = false;
	}

	public void HideTarget() {
		targets[activeTarget].SetActive(false);
	}

	public void ActivateCoin(string targetTag)
	{
		Debug.LogWarning("<Begin: " + targetTag + ">");
		// Monkey hides every coin child except collectible main, Bee shows all of them, and any
		// other tag leaves the children as they are.
		foreach(Transform mesh in coin.transform)
		{
			if (targetTag == "Monkey")
			{
				if(mesh.name != "collectible main") mesh.gameObject.SetActive(false);
			}
			if (targetTag == "Bee")
			{
				mesh.gameObject.SetActive(true);
			}
		}
		Debug.LogWarning("<End: " + targetTag + ">\n");
		coin.SetActive(true);
		coinActive = true;
		coin.transform.localPosition = initCoinPos;
		coin.transform.localScale = initCoinScale;
	}

	/// <summary>
	/// Wraps once activeTarget reaches Length-2, so with three targets the order is 0, 1, 0, and
	/// index 2 is used only if activeTarget starts there. This only picks the target; callers then
	/// run DoActivateTarget to show it.
	/// </summary>
	public int GetNextTarget() {
		if(activeTarget < targets.Length-2) {
			activeTarget++;
		}
		else {
			activeTarget = 0;
		}
		
		return activeTarget;
	}
	
	public void ResetCycles() {
		cycles = 0;
	}
}
