/*
 * Throws projectiles on fire input, limited by fireRate, a shared in-air cap and the supply
 * counted in BabyGameSettings. Update checks those limits and the input, schedules Shoot 0.2
 * seconds later and sets the player's throw state. Shoot spawns the projectile with a velocity
 * along the player's movement axis and raises the shared counters.
 */
using UnityEngine;
using System;

public class Projectile2 : MonoBehaviour
{
	public GameObject projectile;
	public float fireRate = 0.5f;
	public float speed = 10;
	public float vSpeed=5;
	private float nextFire;
	
	public int count = 0;
	
	void Update() 
	{
		// Firing is allowed while the in-air count is at most MAX_ORANGES_IN_AIR and until every
		// orange has been used.
		if(BabyGameSettings.projectilesCount > BabyGameSettings.MAX_ORANGES_IN_AIR || BabyGameSettings.usedOranges == BabyGameSettings.totalOranges) 
		{
			return;
		}
		VCButtonBase _Fire = VCButtonBase.GetInstance("F");

		if(Registry.pausePopup) { return; }
		// The on-screen "F" button counts only during its first fireRate seconds of being held.
		if(Input.GetButton("Fire1") ||
			InputData.fireGesture ||
			(_Fire != null && _Fire.Pressed  && _Fire.HoldTime > 0 && _Fire.HoldTime < fireRate))
	    {
			if(Time.time > nextFire && !Registry.player.GetComponent<BotCtrl>().isHit) 
			{
				// Sets the earliest time of the next shot, so at most one throw happens per
				// fireRate interval.
				nextFire = Time.time + fireRate;
				
				Invoke("Shoot",0.2f);
				InputData.fireGesture = false;
				
				Registry.player.GetComponent<BotCtrl>().SetThrow(true);
			}
		} 
	}
	
	
	
	void decreaseCount() {
		count -= 1;
	}
	
	void Shoot() {
		// The spawn point sits 1 unit up and 0.5 ahead on the movement axis; for axis "X" and
		// direction -1 that is X - 0.5 with Z unchanged.
		Vector3 position = new Vector3(transform.position.x + 0.5f * Registry.playerDirection * (Registry.playerMovementAxis == "X" ? 1 : 0), transform.position.y + 1, transform.position.z + 0.5f * Registry.playerDirection * (Registry.playerMovementAxis == "Z" ? 1 : 0));
		GameObject tempBullet = Instantiate(projectile, position, UnityEngine.Random.rotation) as GameObject;
		
	    if(Registry.playerMovementAxis == "X") 
		{
   			tempBullet.rigidbody.velocity = new Vector3(speed * Registry.playerDirection, vSpeed, 0);  
		} else {
			tempBullet.rigidbody.velocity = new Vector3(0, vSpeed, speed * Registry.playerDirection);  				
		}
		// These counters change only when Shoot actually runs, 0.2 seconds after the input that
		// triggered it.
		BabyGameSettings.projectilesCount += 1;
		BabyGameSettings.usedOranges += 1;

		Sounds._Instance.PlayThrowOrangeAudio();
	}
}
