/*
 * Plays a laugh clip and random voiceover clips at the player's position. Each is rate-limited by
 * its own cooldown, which Update counts down. A laugh is skipped while either cooldown is running,
 * but a voiceover checks only its own.
 */
using UnityEngine;

public class MinigameSounds : MonoBehaviour {
    //
    // laugh sound
    //
    public AudioClip laughSound;
    public float delayBetweenLaugh = 2f;
    private float waitForNextLaugh;

    //
    // voiceover sounds
    //
    public AudioClip[] voiceovers = new AudioClip[3];
    public float delayBetweenVoiceovers = 1.5f;
    private float waitForNextVoiceover;

    private void Start () {
	
	}
	
	private void Update () {
	    if(waitForNextLaugh > 0f) {
            waitForNextLaugh -= Time.deltaTime;
        }
        if(waitForNextVoiceover > 0f) {
            waitForNextVoiceover -= Time.deltaTime; 
        }
	}

    //
    // laughs
    //
    public void PlayLaughSound() {
        if(waitForNextLaugh > 0f || waitForNextVoiceover > 0f) {
            return;
        }
        if(laughSound) {
            AudioSource.PlayClipAtPoint(laughSound, Registry.player.transform.position, .75f);
            waitForNextLaugh = delayBetweenLaugh;
        }
    }

    //
    // voiceovers
    //
    public void PlayVoiceover() {
        // Delays the voiceover by 0.25 s through Invoke by method name, so PlayVoiceoverFn must
        // keep that name.
        Invoke("PlayVoiceoverFn", .25f);
    }

    public void PlayVoiceoverFn() {
        if(waitForNextVoiceover > 0f) {
            return;
        }
        int index = Random.Range(0, voiceovers.Length);
        // An empty slot plays nothing and leaves the cooldown unset, so the next call can try
        // again.
        if(voiceovers[index]) {
            AudioSource.PlayClipAtPoint(voiceovers[index], Registry.player.transform.position, .75f);
            waitForNextVoiceover = delayBetweenVoiceovers;
        }
    }
}
