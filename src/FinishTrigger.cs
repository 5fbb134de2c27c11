/*
 * Ends a level when the player enters this trigger, or a boss enters while checkBoss is on, and
 * any required key is held. With a Fairy set, it first runs a timed fairy sequence in a coroutine;
 * otherwise it goes straight to ShowFinishScreen. ShowFinishScreen marks the level finished,
 * freezes the player and the camera, triggers linked objects and schedules later steps with
 * Invoke. Update keeps Registry.levelTime running from Start, and OnLevelFinish reports that time
 * after finishDelay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class FinishTrigger : CallaNixObject {
	
	public static event System.Action<float> OnLevelFinish;
	public static event System.Action<int> OnStarsCollected;
	
	public float finishDelay = 0;
	public string loadScene = "menu";
	public GameObject lookTarget;
	public bool hidePlayer = true;
	private GameObject finishScreen;
	private GameObject curtain;
	private GameObject levelEnd;
	private GameObject stars;
	private Material starOn_Material;
	private Material starOff_Material;
	public bool checkForKey = false;
	public GameObject keyPart;
	public GameObject bossNoise;
	private GameObject controls;
	public GameObject actionObj;	

	public GameObject Fairy;
	public GameObject TrailParticle;
	public GameObject EndParticle;
	public float FairyAnimationLenght = 2.0f;
	public float TrailAnimationLenght = 1.0f;
	public bool checkBoss = true;

	float time1 = 0.6f;
	float time2 = 1.2f;
	float time3 = 2.2f;
	float time4 = 1.3f;
	float time5 = 1.5f;


	void Awake() {
		// Lists "Execute" as the single command name in the inherited commandsArray.
		commandsArray = new string[] {"Execute"};
	}

	// Use this for initialization
	void Start () {
		if (Fairy) { Fairy.SetActive (false); }
		controls = GameObject.FindWithTag("Controls");
		Registry.levelTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		Registry.levelTime += Time.deltaTime;
	}

	void OnTriggerEnter(Collider other) {
		// && binds tighter than ||, so a Player always qualifies and a Boss qualifies only when
		// checkBoss is true.
		if (other.gameObject.tag=="Player" || other.gameObject.tag=="Boss" && checkBoss) {
			// SetFinished runs before CheckCondition, so it takes effect even when the key check
			// fails.
			other.GetComponent<MovementController>().SetFinished(true);
			if (CheckCondition(other.gameObject)) { // do all checks here, if they fail - do nothing

				if (Fairy) { // if game has Fairy, show fairy. Else - show Finish.
					Fairy.SetActive (true);
					// Holding at least one score2 item picks the short fairy clip and the orb
					// finish sound.
					if (Registry.score2 > 0) {
						Debug.Log ( "0-00000000000000000000000:");
						Fairy.animation.Play ("Gates_fairy_in_short");
						Sounds._Instance.PlayFinishWithOrb();
					} else {
						Debug.Log ( "0-00000000000000000000000:---------------");
						Fairy.animation.Play ("Gates_fairy_in");
						Sounds._Instance.PlayFinishWithoutOrb();
					}
					Sounds._Instance.PlayFairyEnterAudio();
					StartCoroutine (WaitForFairyMagic ());
				} else {
					ShowFinishScreen ();
				}
			}
		}
	}
	IEnumerator WaitForFairyMagic() {
		// Flags every MoveToTargetUI in the scene as started before the sequence begins.
		MoveToTargetUI[] buttons = FindObjectsOfType (typeof(MoveToTargetUI)) as MoveToTargetUI[];
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].m_AnimStarted = true;
			
		}
		// The total wait before the finish screen is 0.6 + 1.2 + 2.2 + 1.3 = 5.3 s, or 0.6 + 1.2 +
		// 0.7 + 1.3 = 3.8 s when score2 is above zero.
		yield return new WaitForSeconds(time1);
		Sounds._Instance.PlayHorseParticlesAudio();
		yield return new WaitForSeconds(time2);
		TrailParticle.SetActive (true);
		if (Registry.score2 > 0) {
			yield return new WaitForSeconds(0.7f);
		} else {
			yield return new WaitForSeconds(time3);
		}
		Fairy.transform.Find ("fairy01").GetComponent<Animator> ().SetTrigger ("TriggerCastMagic");
		Sounds._Instance.PlayFairyAbraCadabraAudio();
		yield return new WaitForSeconds(time4);
		Sounds._Instance.PlayHorseDisappearAudio();
		Sounds._Instance.PlayFairyLeaveScreenAudio ();
		EndParticle.SetActive (true);
		ShowFinishScreen ();

	}

	void ShowFinishScreen() {
		Registry.levelFinished = true;
		
		// OnLevelFinish is raised finishDelay seconds later and carries the level time at that
		// moment.
		Invoke("DoFinishActions", finishDelay);
		
		if (lookTarget) {
			CameraController cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController) {
				cameraController.LockCameraPosition();
				cameraController.lookTarget = lookTarget.transform;
				cameraController.t = 0;
			}
			// A Dog target is played; otherwise an Animator on the target gets its "away" bool
			// set.
			if (lookTarget.GetComponent<Dog>()) {
				lookTarget.GetComponent<Dog>().Play();
			} else {
				Animator dogAnimator = lookTarget.GetComponent<Animator>();
				if (dogAnimator) {
					dogAnimator.SetBool("away", true);
				}
			}
		}		
		
		if (Registry.player) {			
			Registry.player.GetComponent<BotCtrl>().DisableControls(1000.0f);
			
			if (hidePlayer) {
				Registry.player.GetComponent<BotCtrl>().show(false);
			}
		}
		
		if (controls) {
			controls.GetComponent<UIControls>().hide = true;
		}
		if (bossNoise && bossNoise.audio) {
			bossNoise.audio.Stop();
		}		
		
		if (actionObj && actionObj.GetComponent<CallaNixObject>()) {
                actionObj.GetComponent<CallaNixObject>().ExecuteCommand("Execute", null);
        }
		
		if (audio) {
			audio.Play();
		}
		
		// The curtain, level end and key parts follow 1, 2 and 6 s after this call; each step does
		// nothing while its field is unset.
		Invoke("ShowCurtain", 1);
		Invoke("ShowEnd", 2);
		Invoke("ShowKeyPart", 6);
		
	}
	
	void DoFinishActions() {
		if (OnLevelFinish!=null) OnLevelFinish(Registry.levelTime);
	}
	
	void ShowCurtain() {
		if (curtain) {
			curtain.GetComponent<CallaNixObject>().ExecuteCommand("Enable", null);
		}
	}
	
	void ShowEnd() {
		if (levelEnd) {
			levelEnd.GetComponent<CallaNixObject>().ExecuteCommand("Enable", null);
		}
	}
	
	void ShowKeyPart() {
		if (finishScreen) {
			finishScreen.GetComponent<FinishScreen>().MoveActiveParts();
		}
	}
	
	/// <summary>
	/// Counts up to three stars. Object001 lights when score/totalScore reaches
	/// achievementScorePercentage and Object002 when Registry.timeBonus is set, and one more star
	/// is always added for finishing. For example, 15 of 20 gives 0.75, which lights the first star
	/// when the threshold is 0.75 or lower.
	/// </summary>
	void ShowStars() {
		if (stars) {
			int amount = 0;
			stars.GetComponent<CallaNixObject>().ExecuteCommand("Enable", null);
			foreach (Transform child in stars.transform) { 
    			switch (child.name) {
					case "Object001":
						float res = (Registry.score*1.0f) / Registry.totalScore;
						if (res >= Registry.achievementScorePercentage) {
							if (starOn_Material) {
								child.gameObject.renderer.material = starOn_Material;
							}
							amount++;
						} else {
							if (starOff_Material) {
								child.gameObject.renderer.material = starOff_Material;
							}
						}
						break;
					case "Object002":
						if (Registry.timeBonus) {
							if (starOn_Material) {
								child.gameObject.renderer.material = starOn_Material;
							}
							amount++;
						} else {
							if (starOff_Material) {
								child.gameObject.renderer.material = starOff_Material;
							}
						}
						break;
				}
			}
			
			amount++; // always got completion stars
			// The saved value is clamped to 0..99 and its last digit compared; a better result is
			// stored as prev/10 + amount, so a saved 2 with amount 3 becomes 3, while a saved 3
			// with amount 2 stays unchanged.
			if (Mathf.Clamp(Registry.levelStars[Registry.sceneIndex],0,99)%10<amount) {
				int prev = Mathf.Clamp(Registry.levelStars[Registry.sceneIndex],0,99);
				Registry.levelStars[Registry.sceneIndex] = prev/10+amount;
			}
			if (OnStarsCollected!=null) OnStarsCollected(amount);
		}
	}
	
	/// <summary>
	/// For "menu", asks the registered scene object for its intro on the Hrotorg index or for
	/// LoadMenu elsewhere, falling back to Application.LoadLevel when no BaseScene is registered.
	/// It then advances sceneIndex, except on the Hrotorg index, and unlocks that index.
	/// </summary>
	void LoadScene() {
		if (loadScene=="menu") {
			if (RegistryHasScene()) {
				if (Registry.sceneIndex==Registry.HROTORG_INDEX) {
					Registry.scene.GetComponent<HrotorgScene>().ShowIntro();
				} else {
					Registry.scene.GetComponent<BaseScene>().LoadMenu();
				} 
			} else {
				Application.LoadLevel(loadScene);
			}
		} else {
			Application.LoadLevel(loadScene);
		}
		if (Registry.sceneIndex!=Registry.HROTORG_INDEX) {
			Registry.sceneIndex++;
		}
		if (Registry.sceneIndex==Registry.FABRIKAS_INDEX) {
			// On FABRIKAS_INDEX the unlock also requires Registry.nupirkta to equal "taip".
			if (Registry.nupirkta=="taip") {
				Registry.levelUnlocked[Registry.sceneIndex] = 1;// unlocks next level only if it was purchased
			}
		} else {
			Registry.levelUnlocked[Registry.sceneIndex] = 1;// unlocks next level
		}
	}
	
	/// <summary>
	/// True when no key is required; with checkForKey, true only if keyPart is set and the player's
	/// Inventory holds it.
	/// </summary>
	bool CheckCondition(GameObject player) {
		if (checkForKey) {
			if (keyPart) {
				if (player.GetComponent<Inventory>().ItemExists(keyPart)) {
					return true;
				}
			}
			return false;
		}
		return true;
	}
	
	public void Execute() {
		ShowFinishScreen();
	}
	
	/// <summary>
	/// True only when Registry.scene exists and carries a BaseScene, whose name is then logged.
	/// </summary>
	bool RegistryHasScene() {
		if (Registry.scene) {
			if (Registry.scene.GetComponent<BaseScene>()) {
				Debug.Log("<"+Registry.scene.name+">");
				return true;
			}
			return false;
		}
		return false;
	}
	
	private void FadeOutSound(AudioSource snd, float duration) {
		TweenParms opacTwParms = new TweenParms();
		TweenParms animTwParms = new TweenParms();
		
		animTwParms.Prop("volume", 0);
		
		HOTween.To(snd, duration, animTwParms);
	}
	
	/// <summary>
	/// Tweens the registered scene's audio volume to 0.38 over 3 s.
	/// </summary>
	public void FadeInSound() {
		TweenParms opacTwParms = new TweenParms();
		TweenParms animTwParms = new TweenParms();

		animTwParms.Prop("volume", 0.38f);
		
		HOTween.To(Registry.scene.audio, 3, animTwParms);	
	}
	
	/// <summary>
	/// Draws a small magenta cube and the collider's bounds at the trigger, plus a white line and a
	/// sphere to actionObj when it is set.
	/// </summary>
	void OnDrawGizmos() {
        Gizmos.color = Color.magenta;
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), 
			new Vector3(0.3f, 0.3f, 0.3f));
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size);
		if (actionObj) {
			Gizmos.color = Color.white;
			float sphereRadius = 0.15f;
			Gizmos.DrawLine(transform.position, actionObj.transform.position);
			Gizmos.DrawSphere(actionObj.transform.position, sphereRadius);
		}
    }
}
