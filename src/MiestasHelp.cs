/*
 * Runs the tutorial help arrows. Awake finds the particle systems on the canvas, and Start finds
 * the arrows, makes them transparent and starts an endless bob. EnableArrow fades an arrow in; the
 * right, use, fire and jump arrows also get a particle burst, a sound and a scale-in. In
 * "01lvl_pony" the right arrow appears after 2 s, and all arrows fade once the player has moved
 * more than 5 units. The two finger coroutines move the finish particles and scale in a given
 * arrow with a looping bob.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class MiestasHelp : MonoBehaviour
{
	GameObject help_arrow_left;
	GameObject help_arrow_right;
	public GameObject help_arrow_jump;
	public GameObject help_arrow_fire;
	public GameObject help_arrow_use;
    /// <summary>
    /// Holds the left, right, jump, fire and use arrows; slots may be null when not found.
    /// </summary>
    private GameObject[] arrowsArray;
    /// <summary>
    /// Set once the arrows are hidden after the player moves, which ends the distance check.
    /// </summary>
    bool startMovingTimeIsSaved = false;
    /// <summary>
    /// Player x and z at Start, compared in the x-z plane.
    /// </summary>
    Vector2 initialPlayerPos;
    ParticleSystem m_particleBtnRight;
	ParticleSystem m_particleBtnFire;
	ParticleSystem m_particleFinishUI;
	ParticleSystem m_particleBtnJump;

	
    private bool m_found_player;

    private static Dictionary<string, int> gp;

    /// <summary>
    /// Each arrow's scale from the first time it was enabled, so a later enable scales back to that
    /// size even if the arrow is then shrunk to zero.
    /// </summary>
    private Dictionary<GameObject, Vector3> m_arrowScales = new Dictionary<GameObject, Vector3>();
	
	void Awake() {
		GameObject goCanvas = GameObject.Find("CanvasCardAlbumInLevels");
		if (goCanvas) {
			m_particleBtnRight = goCanvas.transform.FindChild("bottom-left-particles/ParticlesExplosionUI_NGUI 1").GetComponent<ParticleSystem>();
			m_particleBtnFire = goCanvas.transform.FindChild("bottom-right-particles/ParticlesExplosionUI_NGUI 1").GetComponent<ParticleSystem>();
            // With banner-on at 0 the fire particles move by (-80, +80): subtracting (80, -80, 0)
            // lowers x and raises y.
            if (PlayerPrefs.GetInt("banner-on", 0) == 0)
            {
                Vector3 pstBefore = m_particleBtnFire.transform.localPosition;
                pstBefore -= new Vector3(80, -80, 0);
                m_particleBtnFire.transform.localPosition = pstBefore;
            }
			m_particleFinishUI = goCanvas.transform.FindChild("finish-ui-particles/ParticlesExplosionUI_NGUI 1").GetComponent<ParticleSystem>();
			m_particleBtnJump = goCanvas.transform.FindChild("bottom-right-particles/ParticlesExplosionUI_NGUI 2").GetComponent<ParticleSystem>();		
		}
	}
	
	void Start()
	{	
		help_arrow_left = GameObject.Find("help_arrow_left");
		help_arrow_right = GameObject.Find("help_arrow_right");
        help_arrow_jump = GameObject.Find("help_arrow_jump");

        // Jump is always looked up by name; fire and use only when not assigned in the inspector.
        if (!help_arrow_fire)
        {
            help_arrow_fire = GameObject.Find("help_arrow_fire");
        }

        if (!help_arrow_use)
        {
            help_arrow_use = GameObject.Find("help_arrow_use");
        }

        arrowsArray = new GameObject[] { help_arrow_left, help_arrow_right, help_arrow_jump, help_arrow_fire, help_arrow_use };

        foreach (GameObject item in arrowsArray)
        {
            if (item)
            {
                // Zero duration makes each arrow transparent at once.
                TweenColor.Begin(item, 0.0f, new Color(1, 1, 1, 0));
                // Relative From tween: each arrow starts 50 units up from its spot and eases back,
                // in a yoyo loop with no end (-1).
                HOTween.From(item.transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(0, 50, 0), true).Ease(EaseType.EaseOutSine).Loops(-1, LoopType.Yoyo));
            }
        }
		
		if(Application.loadedLevelName == "01lvl_pony")
			EnableArrow(help_arrow_right, 2f);
		
		if(Registry.player != null)
        {
            initialPlayerPos = new Vector2(Registry.player.transform.position.x, Registry.player.transform.position.z);
        }

	}

	void Update()
	{
		if(Application.loadedLevelName == "01lvl_pony" && !startMovingTimeIsSaved)
		{
			// Needs Registry.player here. E.g. a start of (0, 0) and a position of (3, 4) give 5,
			// which is not above 5, so the arrows stay.
			if(Vector2.Distance(initialPlayerPos, new Vector2(Registry.player.transform.position.x, Registry.player.transform.position.z)) > 5f)
			{
                Debug.Log(Vector2.Distance(initialPlayerPos, new Vector2(Registry.player.transform.position.x, Registry.player.transform.position.z)));
                DisableArrow(help_arrow_left);
                DisableArrow(help_arrow_right);
                DisableArrow(help_arrow_fire);
                DisableArrow(help_arrow_use);
                DisableArrow(help_arrow_jump);
                startMovingTimeIsSaved = true;
            }
		}
	}

    public IEnumerator ShowFinishXFinger(GameObject arrow, float delay) {
        yield return new WaitForSeconds(delay);
        Vector3 pstBefore = m_particleFinishUI.transform.localPosition;
        // The particles go to (800, 218), or to (940, 142) when banner-on is 0 in the INTRODUCTION
        // tutorial state.
        pstBefore.x = 800;
        pstBefore.y = 218;
        if (PlayerPrefs.GetInt("banner-on", 0) == 0 && Registry.tutorialState == (int)TUTORIAL_STATUSES.INTRODUCTION)
        {
            pstBefore += new Vector3(140, -76, 0);
        }
        m_particleFinishUI.transform.localPosition = pstBefore;
        // Each call adds another TweenScale, which grows the arrow from zero to its current scale,
        // read before it is zeroed.
        TweenScale scale = arrow.gameObject.AddComponent<TweenScale>();
        scale.delay = 0.5f;
        scale.duration = 0.5f;
        scale.from = new Vector3(0, 0, 0);
        scale.to = arrow.transform.localScale;
        arrow.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(1);
        Sounds._Instance.PlayHappydAudio();
        // Deactivating, stopping, clearing and replaying restarts the burst from empty.
        m_particleFinishUI.gameObject.SetActive(false );
        m_particleFinishUI.Stop();
        m_particleFinishUI.Clear();
        m_particleFinishUI.Play();
        m_particleFinishUI.gameObject.SetActive(true);
        arrow.SetActive(true);
        // Bobs 0.6 units in y after a 1 s delay, looping with no end.
        HOTween.From(arrow.transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(0, 0.6f, 0), true).Ease(EaseType.EaseOutSine).Loops(-1, LoopType.Yoyo).Delay(1));
    }
    public IEnumerator ShowFinishNextBtnFinger(GameObject arrow, float delay)
    {
        yield return new WaitForSeconds(delay);
        Vector3 pstBefore = m_particleFinishUI.transform.localPosition;
        pstBefore.y = -28;
        // The particles go to (760, -28), or to (885, -98) when banner-on is 0 in the BLOCKS
        // tutorial state.
        pstBefore.x = 760;
        if (PlayerPrefs.GetInt("banner-on", 0) == 0 && Registry.tutorialState == (int)TUTORIAL_STATUSES.BLOCKS)
        {
            pstBefore += new Vector3(125, -70, 0);
        }
        m_particleFinishUI.transform.localPosition = pstBefore;
        TweenScale scale = arrow.gameObject.AddComponent<TweenScale>();
        scale.delay = 0.5f;
        scale.duration = 0.5f;
        scale.from = new Vector3(0, 0, 0);
        scale.to = arrow.transform.localScale;
        arrow.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(1);
        Sounds._Instance.PlayHappydAudio();
        m_particleFinishUI.gameObject.SetActive(false);
        m_particleFinishUI.Stop();
        m_particleFinishUI.Clear();
        m_particleFinishUI.Play();
        m_particleFinishUI.gameObject.SetActive(true);
        arrow.SetActive(true);
        HOTween.From(arrow.transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(0, 0.6f, 0), true).Ease(EaseType.EaseOutSine).Loops(-1, LoopType.Yoyo).Delay(1));
    }
	
	public void EnableArrow(GameObject arrow, float delay = 0.5f) {
		if(arrow)
		    base.StartCoroutine(EnableArrowHelpArrowWithFX(arrow, delay));
	}

    IEnumerator EnableArrowHelpArrowWithFX(GameObject arrow, float delay) {
        // find the apropriate particle system
        ParticleSystem useParticles = null;
        // The choice is by object name; the left arrow and any other name get no particles.
        switch (arrow.name) {
		case ("help_arrow_right"):
			useParticles = m_particleBtnRight;
			break;
		case ("help_arrow_use"):
		case ("help_arrow_fire"):
			useParticles = m_particleBtnFire;
			break;
		case ("help_arrow_jump"):
			useParticles = m_particleBtnJump;
			break;
        }

        // if we missed or that arrow doesn't need particles, revert most of the function
        // otherwise run particles
		if (useParticles == null) {
			TweenColor.Begin(arrow, 0.5f, new Color(1, 1, 1, 1));
			yield return null;
		} else {
			// A delay of 1.5 or more waits 1 s first and drops by one; e.g. 2 gives a 1 s wait and
			// then a 1 s scale delay. Smaller delays skip the wait.
			if (delay >= 1.5f) {
				yield return new WaitForSeconds(1.0f);
				delay--;
			}
			Sounds._Instance.PlayHappydAudio();
			useParticles.gameObject.SetActive(false);
			useParticles.Stop();
			useParticles.Clear();
			useParticles.Play();
			useParticles.gameObject.SetActive(true);
			TweenScale scale = arrow.gameObject.AddComponent<TweenScale>();
			// The color fade starts when this remaining delay ends, so the fade-in and the
			// scale-in begin together.
			scale.delay = delay;
			scale.duration = 0.5f;
			scale.from = new Vector3(0, 0, 0);
			Vector3 targetScale;
			if (!m_arrowScales.TryGetValue(arrow, out targetScale)) {
				targetScale = arrow.transform.localScale;
				m_arrowScales[arrow] = targetScale;
			}
			scale.to = targetScale;
			// Zeroed after the target scale is stored, so the next enable does not read zero as
			// its size.
			arrow.transform.localScale = Vector3.zero;
			yield return new WaitForSeconds(delay);
			TweenColor.Begin(arrow, 0.5f, new Color(1, 1, 1, 1));
		}
    }
	
	public void DisableArrow(GameObject arrow)
	{
		// Fades to alpha 0 over 0.5 s; the object stays active.
		if(arrow)
			TweenColor.Begin(arrow, 0.5f, new Color(1,1,1,0));
	}
}
