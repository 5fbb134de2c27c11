/*
 * Handles a thrown orange in the minigame. Collisions burst it into pieces and play sounds.
 * Triggers on layers 10 and 11 move PlatformMotion targets, award coins and destroy the orange. On
 * destruction it lowers projectilesCount, recomputes accuracy and sets doFinish once every orange
 * is used. OnStrawberryCollected is raised after each Bee or Monkey trigger hit.
 */
using UnityEngine;
using System;

public class ProjectileHandler2 : MonoBehaviour
{
	public GameObject part;

	public static event Action OnStrawberryCollected;

	private bool doFinish = false;
	public float finishDelay = 1f;

	void Start()
	{	
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		// Only the first contact is used; pieces are rotated so their up axis follows the surface
		// normal.
		ContactPoint contact = collision.contacts[0];
		Quaternion rot = Quaternion.FromToRotation(Vector3.up,contact.normal);
		Vector3 pos = contact.point;
		
		// Layer-10 objects with a CallaNixObject get "Dizzy" whatever their tag, even when the
		// player is hit.
		if(collision.gameObject.layer == 10 && collision.gameObject.GetComponent<CallaNixObject>()) 
		{
			collision.gameObject.GetComponent<CallaNixObject>().ExecuteCommand("Dizzy", null);
		}

		if(collision.gameObject.tag != "Player")
		{

			if(collision.gameObject.tag != "Monkey" && collision.gameObject.tag != "Rat" && collision.gameObject.tag != "Bee")
			{
				// If the contact point is NaN, no pieces are spawned, but the sound still plays.
				if(!float.IsNaN(pos.x)) {
					
					// The jitter accumulates across iterations, so later pieces drift further, up
					// to 4 units after 20 steps. Lifetimes are staggered from 2.0 to 2.95 seconds.
					for (int i = 0; i < 20; i++) 
					{ 
						pos.x += UnityEngine.Random.Range(-0.2f, 0.2f);
						pos.z += UnityEngine.Random.Range(-0.2f, 0.2f);
						
						GameObject _Part = (GameObject)Instantiate(part, pos, rot);
						
						_Part.rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 20), UnityEngine.Random.Range(-5f, 5f)); 
					
						Destroy(_Part, 2f + (float)i * 0.05f);
					}
				}
		
				Registry.player.GetComponent<BotCtrl>().PlayBreakAudio();
			} else 
			{
				// Monkey, Rat or Bee hits play the pick sound and spawn no pieces.
				Registry.player.GetComponent<BotCtrl>().PlayPickAudio();
			}
			
			
			Destroy (gameObject);
		}
    }
	
	void OnTriggerEnter(Collider collision) 
	{
		if(collision.gameObject.layer == 10) 
		{
			
			// Layer-10 triggers are read through their parent, which may carry the PlatformMotion.
			GameObject gate = collision.gameObject.transform.parent.gameObject;
		
			if(gate.GetComponent<PlatformMotion>()) 
			{
				gate.GetComponent<PlatformMotion>().HideTarget();
				
				// A movementType above 2 advances to the next target and resets cycles, and above
				// 3 the direction is also reversed.
				if(gate.GetComponent<PlatformMotion>().movementType > 2) 
				{
					gate.GetComponent<PlatformMotion>().GetNextTarget();
					gate.GetComponent<PlatformMotion>().ResetCycles();
				}
				
				gate.GetComponent<PlatformMotion>().ActivateTarget();
				
				if(gate.GetComponent<PlatformMotion>().movementType > 3) 
				{
					gate.GetComponent<PlatformMotion>().ChangeDirection();
				}
				
				if(collision.gameObject.tag != "Bee" && collision.gameObject.tag != "Monkey")
				{
					Registry.player.GetComponent<BotCtrl>().PlayBreakAudio();
				}
			}

			Debug.LogWarning("Tag=" + collision.gameObject.tag);

			if(collision.gameObject.tag == "Bee" || collision.gameObject.tag == "Monkey") 
			{
				// Monkey hits pay MINIGAME_HIT_ENEMY_COINS and Bee hits pay MINIGAME_HIT_COINS.
				int coin = Settings.MINIGAME_HIT_COINS;
				
				if(collision.gameObject.tag == "Monkey")
				{
					coin = Settings.MINIGAME_HIT_ENEMY_COINS;
				}
				
				Debug.LogWarning("# " + coin);
				
				if(gate.GetComponent<PlatformMotion>()) 
				{
					gate.GetComponent<PlatformMotion>().ActivateCoin(collision.gameObject.tag);
					
					if(collision.gameObject.tag == "Monkey") 
					{
						Registry.player.GetComponent<BotCtrl>().PlayCoinAudioInMinigame();
						
						if(Registry.player.GetComponent<MinigameSounds>())
						{
							Registry.player.GetComponent<MinigameSounds>().PlayVoiceover();
						}
					} 
					else 
					{
						Registry.player.GetComponent<BotCtrl>().PlayCoinAudioInMinigame2();
						
						if(Registry.player.GetComponent<MinigameSounds>())
						{
							Registry.player.GetComponent<MinigameSounds>().PlayVoiceover();
						}
					}
				}

				// Score is added even when the parent has no PlatformMotion.
				BabyGameSettings.score+= coin;
				Registry.score= BabyGameSettings.score;
				
				if(OnStrawberryCollected != null) {
					OnStrawberryCollected();
				}
				
				if(Settings.mapStarted) 
				{
					// Coins reach CoinManager only while Settings.mapStarted is set.
					CoinManager.GetInstance().AddCoins(coin);	
				} 
				
				if(collision.gameObject.tag == "Bee")
				{
					// Only Bee hits count as good targets, which feed the accuracy figure.
					BabyGameSettings.goodTargetsHitCount+= 1;
				}
			}
				
			Destroy(gameObject);
		}
		
		if(collision.gameObject.layer == 11) 
		{
			if (BabyGameSettings.usedOranges == BabyGameSettings.totalOranges) {
				// If the last orange has been thrown, finishDelay drops to 0 when this orange
				// reaches layer 11.
				BabyGameSettings.finishDelay = 0;
			}
		
			Destroy(gameObject);

			if(Registry.player.GetComponent<MinigameSounds>())
			{
				Registry.player.GetComponent<MinigameSounds>().PlayLaughSound();
			}
		}
	}
	
	void OnDestroy()
	{
		Debug.LogWarning("--- Apelsinas sunaikintas > " +  Time.time);

		// Each destroyed orange frees a slot in the in-air limit that Projectile2 checks before
		// firing.
		BabyGameSettings.projectilesCount -= 1;
		CalculateAccuracy();
		
		if(BabyGameSettings.usedOranges == BabyGameSettings.totalOranges) {
			BabyGameSettings.doFinish = true;
		}
	}
	
	void CalculateAccuracy() {
		// Accuracy is good hits over oranges used, truncated: 3 of 7 gives 42.857 and is stored as
		// 42. This is float division, so zero oranges does not throw.
		float _Percentage = ((float) BabyGameSettings.goodTargetsHitCount /  BabyGameSettings.usedOranges) * 100;
		
		BabyGameSettings.accuracyPercentage = (int)_Percentage;
	}
}
