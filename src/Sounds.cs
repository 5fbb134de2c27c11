/*
 * Keeps the game's sound effects, assigned in the inspector and reached through the static
 * _Instance. Each Play method fires its clip once with AudioSource.PlayClipAtPoint, mostly at
 * Registry.player's position with a fixed volume, and does nothing when the clip field is empty.
 * The exceptions take a position or object from the caller, pick a random clip from an array, or
 * play through this object's own AudioSource.
 */
using UnityEngine;

public class Sounds : MonoBehaviour {
	public AudioClip gemCollected;
	public AudioClip collectiblesCollected;
	public AudioClip buttonPressed;
	public AudioClip monkeyDizzy;
	public AudioClip dailyFireworks;
	public AudioClip addedStrawberries; 

	public AudioClip throwOrange; 
	public AudioClip HappySound; 
	public AudioClip DressSound; 
	public AudioClip AlbumSwitchPage;
	public AudioClip AlbumSwitchPageButton;

	public AudioClip envelopeZoomInAudio;
	public AudioClip envelopeOpenAudio;
	public AudioClip ponyCardOutAudio;
	public AudioClip ratePopupAudio;
	public AudioClip closeBtnAudio;

    public AudioClip wheelSpinAudio;
    public AudioClip wheelParticlesAudio;
    public AudioClip wheelPopupAudio;
    public AudioClip wheelScoreAudio;

    public AudioClip fairyEnterAudio;
    public AudioClip horseParticlesAudio;
    public AudioClip fairyAbraCadabraAudio;
    public AudioClip horseDisappearAudio;
    public AudioClip fairyLeaveScreenAudio;

	public AudioClip bridgeOpen;
	public AudioClip treasurChestOpen;
	public AudioClip teleportIn;
	public AudioClip teleportOut;

	public AudioClip axisChangeTriggerAudio;
	public AudioClip attackAudio;
    public AudioClip HitByEnemy;
	public AudioClip TwittingBirds;
    public AudioClip LetsCollectRainbowPieces;
	public AudioClip Woosh;
	public AudioClip HeartBreak;

	/// <summary>
	/// These are clip pools; the finish methods pick one uniformly with Random.Range, whose integer
	/// upper bound is exclusive.
	/// </summary>
	public AudioClip[] Compliments;	
	public AudioClip[] LevelFinishWithOrb;	
	public AudioClip[] LevelFinishWithoutOrb;	

	/// <summary>
	/// Assigned in Start, so it is still unset or stale while other objects run Awake. It points at
	/// the most recent Sounds to start.
	/// </summary>
	public static Sounds _Instance;
	
	void Start(){
		_Instance = this;
	}

	/// <summary>
	/// Plays at 0.3 volume; like most methods here, it dereferences Registry.player.
	/// </summary>
	public void PlayWoosh(){
		if (Woosh)
			AudioSource.PlayClipAtPoint(Woosh, Registry.player.transform.position, .3f);
		
	}
	
	/// <summary>
	/// Picks a clip at random. Unlike the single-clip methods, it has no null check and uses the
	/// default volume of 1.
	/// </summary>
	public void PlayFinishWithOrb(){
		int randomSound = Random.Range(0, LevelFinishWithOrb.Length);
		AudioSource.PlayClipAtPoint(LevelFinishWithOrb[randomSound], Registry.player.transform.position);
	}
	
	/// <summary>
	/// Makes the same random pick as PlayFinishWithOrb, from the clips for finishing without an
	/// orb.
	/// </summary>
	public void PlayFinishWithoutOrb(){
		int randomSound = Random.Range(0, LevelFinishWithoutOrb.Length);
		AudioSource.PlayClipAtPoint(LevelFinishWithoutOrb[randomSound], Registry.player.transform.position);
	}

    public void PlayLetsCollectRainbowPieces() {
        if(LetsCollectRainbowPieces) {
            AudioSource.PlayClipAtPoint(LetsCollectRainbowPieces, Registry.player.transform.position);
        }
    }

	/// <summary>
	/// Plays at the caller's position instead of the player's, so it does not touch
	/// Registry.player.
	/// </summary>
	public void PlayTwittingBirds(Vector3 position){
		if(TwittingBirds)
			AudioSource.PlayClipAtPoint(TwittingBirds, position, .5f);
	}

	/// <summary>
	/// This is the only method here that also checks Registry.player, so it stays silent when no
	/// player is registered.
	/// </summary>
	public void PlayAlbumSwitchPage(){
        if(AlbumSwitchPage && Registry.player) {
		    AudioSource.PlayClipAtPoint(AlbumSwitchPage, Registry.player.transform.position, .5f);
        }
	}

	public void PlayAlbumSwitchPageButton(){
		if(AlbumSwitchPageButton)
			AudioSource.PlayClipAtPoint(AlbumSwitchPageButton, Registry.player.transform.position, .5f);
	}
	
	public void PlayCloseButtonAudio(){
		if(closeBtnAudio)
			AudioSource.PlayClipAtPoint(closeBtnAudio, Registry.player.transform.position, .3f);
	}

	public void PlayHappydAudio(){
		if(HappySound)
			AudioSource.PlayClipAtPoint(HappySound, Registry.player.transform.position, .5f);
	}

	public void PlayGemCollectedAudio(){
		if(gemCollected)
			AudioSource.PlayClipAtPoint(gemCollected, Registry.player.transform.position, .5f);
	}

	public void PlayCollectiblesCollectedAudio(){
		if(collectiblesCollected){
			AudioSource.PlayClipAtPoint(collectiblesCollected, Registry.player.transform.position, .5f);
		}
	}

	/// <summary>
	/// The button press uses the lowest volume in this class, 0.2.
	/// </summary>
	public void PlayButtonPressedAudio(){
		if(buttonPressed)
			AudioSource.PlayClipAtPoint(buttonPressed, Registry.player.transform.position, .2f);
	}

	/// <summary>
	/// Plays at the given monkey's position at full volume.
	/// </summary>
	public void PlayMonkeyDizzyAudio(GameObject monkey){
		if(monkeyDizzy)
			AudioSource.PlayClipAtPoint(monkeyDizzy, monkey.transform.position, 1f);
	}
	
	/// <summary>
	/// The fireworks and strawberry sounds also play at the passed object's position rather than
	/// the player's.
	/// </summary>
	public void PlayDailyFireworksAudio(GameObject target){
		if(dailyFireworks)
			AudioSource.PlayClipAtPoint(dailyFireworks, target.transform.position, .5f);
	}
	
	public void PlayAddedStrawberriesAudio(GameObject target){
		if(addedStrawberries)
			AudioSource.PlayClipAtPoint(addedStrawberries, target.transform.position, .5f);
	}

	public void PlayThrowOrangeAudio(){
		if(throwOrange)
			AudioSource.PlayClipAtPoint(throwOrange, Registry.player.transform.position, .5f);
	}

	public void PlayDressAudio(){
		if(DressSound)
			AudioSource.PlayClipAtPoint(DressSound, Registry.player.transform.position, .5f);
	}

	public void PlayEnvelopeZoomInAudio(){
		if(envelopeZoomInAudio)
			AudioSource.PlayClipAtPoint(envelopeZoomInAudio, Registry.player.transform.position, .4f);
	}
	
	public void PlayEnvelopeOpenAudio(){
		if(envelopeOpenAudio)
			AudioSource.PlayClipAtPoint(envelopeOpenAudio, Registry.player.transform.position, .4f);
	}
	
	public void PlayPonyCardOutAudio(){
		if(ponyCardOutAudio)
			AudioSource.PlayClipAtPoint(ponyCardOutAudio, Registry.player.transform.position, .4f);
	}
	
	public void PlayRatePopupAudio(){
		if(ratePopupAudio)
			AudioSource.PlayClipAtPoint(ratePopupAudio, Registry.player.transform.position, .4f);
	}


    /// <summary>
    /// The wheel sounds share volume 0.4 with the envelope, card and rate popup sounds.
    /// </summary>
    public void PlayWheelSpinAudio(){
		if(wheelSpinAudio)
			AudioSource.PlayClipAtPoint(wheelSpinAudio, Registry.player.transform.position, .4f);
	}

    public void PlayWheelParticlesAudio(){
		if(wheelParticlesAudio)
			AudioSource.PlayClipAtPoint(wheelParticlesAudio, Registry.player.transform.position, .4f);
	}
    public void PlayWheelPopupAudio(){
		if(wheelPopupAudio)
			AudioSource.PlayClipAtPoint(wheelPopupAudio, Registry.player.transform.position, .4f);
	}
    public void PlayWheelScoreAudio(){
		if(wheelScoreAudio)
			AudioSource.PlayClipAtPoint(wheelScoreAudio, Registry.player.transform.position, .4f);
	}

    /// <summary>
    /// The fairy and horse effects omit the volume argument, so PlayClipAtPoint uses its default of
    /// 1; the abracadabra clip instead passes 2.
    /// </summary>
    public void PlayFairyEnterAudio() {
        if(fairyEnterAudio) {
            AudioSource.PlayClipAtPoint(fairyEnterAudio, Registry.player.transform.position);
        }
    }

    public void PlayHorseParticlesAudio() {
        if(horseParticlesAudio) {
            AudioSource.PlayClipAtPoint(horseParticlesAudio, Registry.player.transform.position);
        }
    }

    public void PlayFairyAbraCadabraAudio() {
        if(fairyAbraCadabraAudio) {
            AudioSource.PlayClipAtPoint(fairyAbraCadabraAudio, Registry.player.transform.position, 2f);
        }
    }

    public void PlayHorseDisappearAudio() {
        if(horseDisappearAudio) {
            AudioSource.PlayClipAtPoint(horseDisappearAudio, Registry.player.transform.position);
        }
    }

    public void PlayFairyLeaveScreenAudio() {
        if(fairyLeaveScreenAudio) {
            AudioSource.PlayClipAtPoint(fairyLeaveScreenAudio, Registry.player.transform.position);
        }
    }


    /// <summary>
    /// Unlike the rest, this plays through an AudioSource on this same object with PlayOneShot. The
    /// sound therefore follows that source's position and settings, and nothing plays if the object
    /// has no such source.
    /// </summary>
    public void PlayBridgeOpenAudio(){
		if(bridgeOpen && audio)
			audio.PlayOneShot(bridgeOpen);
	}
	
	/// <summary>
	/// The chest and teleport sounds use volume 0.7.
	/// </summary>
	public void PlayTreasureChestOpenAudio(){
		if(treasurChestOpen)
			AudioSource.PlayClipAtPoint(treasurChestOpen, Registry.player.transform.position, .7f);
	}
	
	public void PlayTeleportInAudio(){
		if(teleportIn)
			AudioSource.PlayClipAtPoint(teleportIn, Registry.player.transform.position, .7f);
	}
	
	public void PlayTeleportOutAudio(){
		if(teleportOut)
			AudioSource.PlayClipAtPoint(teleportOut, Registry.player.transform.position, .7f);
	}

	/// <summary>
	/// The axis trigger and attack sounds play at 0.5.
	/// </summary>
	public void PlayAxisTriggerAudio(){
		if(axisChangeTriggerAudio)
			AudioSource.PlayClipAtPoint(axisChangeTriggerAudio, Registry.player.transform.position, .5f);
	}
	
	public void PlayAttackAudio(){
		if(attackAudio)
			AudioSource.PlayClipAtPoint(attackAudio, Registry.player.transform.position, .5f);
	}

    /// <summary>
    /// Plays the HitByEnemy clip at 0.7 volume.
    /// </summary>
    public void PlayHorseSounds()
    {
        if (HitByEnemy)
            AudioSource.PlayClipAtPoint(HitByEnemy, Registry.player.transform.position, 0.7f);
        }

    /// <summary>
    /// Plays the HeartBreak clip at the default volume of 1.
    /// </summary>
    public void PlayHeartBreakSounds()
    {
        if (HeartBreak)
            AudioSource.PlayClipAtPoint(HeartBreak, Registry.player.transform.position);
    }
}
