/*
 * Drives the fairy's voice and mouth animation. Each phrase method plays a clip on the animator's
 * AudioSource and raises fairyMoveMouth. Update then blends animator layer 2 toward full weight
 * and clears the flag after m_timeToMoveMouth seconds, or after 2 s when that value is not
 * positive. StartReapeatingPhrase loops one clip at Registry.tutorialFairyTalkingInterval, and
 * SayAfterApplyingDressup picks a random clip other than the last one played.
 */
using UnityEngine;
using System.Collections;

public class Fairy : MonoBehaviour
{
    public static Fairy instance; 
    public Animator fairyAnimator;
    public AudioClip letsCollect;
    public AudioClip letsSpin;
    public AudioClip letsChange;
    public AudioClip[] afterApplyingDressup;
    AudioSource fairyAudio;
    public Animator fairyTutorialAnimator = null;

    public bool fairyMoveMouth;
    public float moveMouthDuration;
    float Animweight;
    float lastRepeatTime = -3000;

    private float m_timeToMoveMouth = -1;

    void Awake() {
        instance = this;
        fairyAudio = fairyAnimator.audio;

        fairyTutorialAnimator = this.transform.parent.GetComponent<Animator>();
    }

    public void StartReapeatingPhrase(AudioClip repeatClip) {
        // Stops every coroutine on this component, including pending delayed phrases, so only one
        // repeat loop runs.
        StopAllCoroutines();
        StartCoroutine(RepaetPhrase(repeatClip));
    }

    public IEnumerator SayPhraseAfterDelay(AudioClip repeatClip, float delay) {
        yield return new WaitForSeconds(delay);
		moveMouthDuration = 0f;
		fairyMoveMouth = true;

        // Other clips keep the current m_timeToMoveMouth, which is -1 once the previous mouth
        // movement has ended, giving the 2 s default.
        if (repeatClip == letsChange) m_timeToMoveMouth = 0.7f;

		fairyAudio.PlayOneShot(repeatClip);
    }

    /// <summary>
    /// Index of the last clip played from afterApplyingDressup; -1 means none yet.
    /// </summary>
    int applyDressupIdBefore = -1;
    
    IEnumerator RepaetPhrase(AudioClip repeatClip) {
		float repeatInterval = Registry.tutorialFairyTalkingInterval;
		// Because lastRepeatTime starts at -3000, the first call plays at once. Otherwise only the
		// remainder is waited: with interval 10 and the last play 4 s ago, it waits 6 s. Each
		// round starts a new coroutine.
		if (Time.time - lastRepeatTime >= repeatInterval) {
			moveMouthDuration = 0f;

            if (repeatClip == letsSpin) m_timeToMoveMouth = repeatClip.length-0.3f;
            if (repeatClip == letsCollect) m_timeToMoveMouth = repeatClip.length-0.3f;

			fairyMoveMouth = true;
            fairyAudio.PlayOneShot(repeatClip);
			lastRepeatTime = Time.time;
		} else {
			repeatInterval -= Time.time - lastRepeatTime;
		}
		yield return new WaitForSeconds(repeatInterval);
		StartCoroutine(RepaetPhrase(repeatClip));
    }


    public IEnumerator SayAfterApplyingDressup(float delay)
    {
        int availabeIdsID = 0;
        // Leaves out the previous clip, so with four clips and previous 2 the choices are 0, 1 and
        // 3; the pick is made before the delay.
        int[] availabeIds = new int[(applyDressupIdBefore == -1) ? afterApplyingDressup.Length : afterApplyingDressup.Length - 1];
        for (int i = 0; i < afterApplyingDressup.Length; i++) {
            if (i != applyDressupIdBefore) {
                availabeIds[availabeIdsID] = i;
                availabeIdsID++;
            }
        }
        int randId = Random.Range(0, availabeIds.Length);
        int randApplyDressupSoundId = availabeIds[randId];

        yield return new WaitForSeconds(delay);
		
        moveMouthDuration = 0f;
		fairyMoveMouth = true;

        m_timeToMoveMouth = afterApplyingDressup[randApplyDressupSoundId].length-0.3f;

        fairyAudio.PlayOneShot(afterApplyingDressup[randApplyDressupSoundId]);

        applyDressupIdBefore = randApplyDressupSoundId;
    }

    public void MoveMouthAndSayAbraCadabra() {
        fairyAnimator.SetTrigger("silent01");
        fairyAudio.Play();
    }


    void Update() {
        // Blends at 2 per second, so layer 2 takes 0.5 s to reach full weight or to drop back to
        // zero.
        Animweight = Mathf.MoveTowards(Animweight, fairyMoveMouth ? 1 : 0, Time.deltaTime * 2);
		fairyAnimator.SetLayerWeight(2, Animweight);

		if(fairyMoveMouth)
		{
			moveMouthDuration += Time.deltaTime;
			if(moveMouthDuration >= ( (m_timeToMoveMouth > 0) ? m_timeToMoveMouth : 2)) {
                m_timeToMoveMouth = -1;
				moveMouthDuration = 0f;
				fairyMoveMouth = false;
			}
		}
    }
}
