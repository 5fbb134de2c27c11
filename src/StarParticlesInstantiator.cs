/*
 * Plays a burst of star sprites flying out from a start point while two images spin. Awake fills a
 * pool of 50 inactive copies picked at random from three prefabs. Each enable spins both images
 * and starts a self-rescheduling ShootStar coroutine that takes the pool's front star, pushes it
 * with a random 2D force, fades it and gives it a random scale, then returns it to the pool front
 * when the fade ends. After three rounds of 31 shots the coroutine stops; disabling stops it as
 * well and re-enables the wheel's close button.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;

public class StarParticlesInstantiator : MonoBehaviour {

    public Transform startPst;
    public GameObject myCreature1;
    public GameObject myCreature2;
    public GameObject myCreature3;
    public GameObject spin1;
    public GameObject spin2;
    public Holoville.HOTween.EaseType spinType;
    public ShopSpinCircle circleCntr;
    /// <summary>
    /// Stars shot in the current round; past 30 the round ends.
    /// </summary>
    private int counter = 0;
    /// <summary>
    /// Completed rounds; the third ends the effect.
    /// </summary>
    private int countOfSplashes = 0;
    private int amountOfAllImages = 50;
    private List<GameObject> myStuff = new List<GameObject>();
    public float minInterval = 0.1f, maxInterval = 0.3f;
    public float flyDistance = 1000f;
    public float flyDistanceMax = 400f;
    public float tweenDuration = 0.5f;
    public int spinDuration = 2;
    public float spinAmounts = 2f;
    public float starFadeOutAlpha = 0.4f;
    public Holoville.HOTween.EaseType starFadeEaseType = Holoville.HOTween.EaseType.EaseOutCirc;
    
    private void Awake() {
        // The pool is built only once; later enables reuse it.
        if (myStuff.Count == 0) {
            for (int i = 0; i < amountOfAllImages; i++) {
                // Integer Random.Range excludes its upper bound, so rand is 0, 1 or 2.
                int rand = Random.Range(0, 3);
                GameObject g = rand == 0 ? myCreature1 : rand == 1 ? myCreature2 : myCreature3;
                
                var go = Instantiate(g, startPst.position, Quaternion.identity) as GameObject;
                go.SetActive(false);
                go.transform.SetParent(transform);
                go.transform.localScale = Vector3.one;
                myStuff.Add(go);
            }
        }
    }
    
    private void OnEnable() {
        countOfSplashes = 0;
        counter = 0;
        StartCoroutine(ShootStar(Random.Range(minInterval, maxInterval)));
        TweenParms parms = new TweenParms();
        parms.Ease(spinType);
        // With spinAmounts 2, spin1 turns 720° and spin2 -705°; both tweens last tweenDuration ×
        // spinDuration, 1 s by default.
        parms.Prop("localEulerAngles", new Vector3(0f, 0f, 360f * spinAmounts));
        HOTween.To(spin1.transform, tweenDuration * spinDuration, parms);
        
        parms.Prop("localEulerAngles", new Vector3(0f, 0f, -360f * spinAmounts + 15f));
        HOTween.To(spin2.transform, tweenDuration * spinDuration, parms);
    }
    
    private void OnDisable() {
        StopAllCoroutines();
        circleCntr.closeButton.interactable = true;
    }
    
    private IEnumerator ShootStar(float delay) {
        yield return new WaitForSeconds(delay);
        // Fires only when the front star is idle; if it is still flying, this tick skips the shot
        // and reschedules.
        if (myStuff.Count != 0 && !myStuff[0].activeSelf) {
                
            GameObject currStar = myStuff[0];
            // Taken out while flying and put back at the front when its fade ends, so a finished
            // star is the next one shot.
            myStuff.RemoveAt(0);
                
            //make it visible
            currStar.SetActive(true);
                
            //get random diriection
            Vector3 randDirection = Vector3.zero;
            randDirection.x = Random.Range(-1f, 1f);
            randDirection.y = Random.Range(-1f, 1f);
            randDirection = randDirection.normalized;
            // Direction is random in x and y, normalised, then scaled to a length drawn between
            // flyDistance and flyDistanceMax.
            randDirection *= Random.Range(flyDistance, flyDistanceMax);
                
                
            currStar.transform.position = startPst.position;
            TweenParms parms = new TweenParms();
            // Velocity is cleared before the push so a reused star drops its earlier motion.
            currStar.rigidbody2D.velocity = Vector2.zero;
            currStar.rigidbody2D.AddForce(randDirection);
                
            Color finishColor;
            finishColor = Color.white;
            finishColor.a = starFadeOutAlpha;
            parms.Prop("color", finishColor);
            parms.Ease(starFadeEaseType);
                
            parms.OnComplete(delegate() {
                // Colour goes back to opaque white so the next use fades from full alpha.
                currStar.GetComponent<UnityEngine.UI.Image>().color = Color.white;
                currStar.SetActive(false);
                myStuff.Remove(currStar);
                myStuff.Insert(0, currStar);
            });
                
            HOTween.To(currStar.GetComponent<UnityEngine.UI.Image>(), tweenDuration, parms);
                
                
            float scale = Random.Range(0.4f, 1f);
            currStar.transform.localScale = Vector3.one * scale;
                
            counter++;
        }
            
        // 31 shots end a round and a 0.5 s pause follows; after the third round StopAllCoroutines
        // also cancels the coroutine just started.
        if (counter > 30) {
            StartCoroutine(ShootStar(.5f));
            counter = 0;
            countOfSplashes++;
            if (countOfSplashes >= 3) {
                StopAllCoroutines();
            }
        }
        else {
            StartCoroutine(ShootStar(Random.Range(minInterval, maxInterval)));
        }
    }
}
