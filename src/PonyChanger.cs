/*
 * Walks the player pony toward one of four waypoints chosen from an on-screen button bar, and
 * swaps the active pony when a static one is picked. OnGUI sets one state flag and a starting
 * goSpeed. Update then recomputes the x distance each frame and writes a signed, distance-scaled
 * goSpeed into Settings. SelectPony events drive the swap: a click shows the other static pony in
 * the player's place and toggles the player. The change event then switches the player in Registry
 * and raises OnPonyChanged.
 */
using UnityEngine;
using DG.Tweening;

public class PonyChanger : MonoBehaviour 
{
	public static event System.Action OnPonyChanged;

	public GameObject selectWayPoint;
	public GameObject wellWayPoint;
	public GameObject shopWayPoint;
	public GameObject feedWayPoint;

	public float distance = 0;
	public bool selectState;
	public bool wellState;
	public bool shopState;
	public bool feedState;

	public GameObject staticPony0;
	public GameObject staticPony1;

	// Use this for initialization
	void Start () 
	{
		DisableStaticPony(0);
	}

	// Update is called once per frame
	void Update () 
	{
        // Later checks overwrite earlier ones, so if several flags were set the feed waypoint
        // wins. With no flag set, distance keeps its last value.
        if (selectState && null != selectWayPoint)
        {
            distance = selectWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
        }

        if (wellState && null != wellWayPoint)
        {
            distance = wellWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
        }

        if (shopState && null != shopWayPoint)
        {
            distance = shopWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
        }

        if (feedState && null != feedWayPoint)
        {
            distance = feedWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
        }

        // Speed is |distance| clamped to 0.25..2 and halved, and its sign depends on whether the
        // target lies on the player's positive side. A gap of 3 gives 1, a gap of 0.6 gives 0.3,
        // and under 0.25 the pony stops.
        if (Mathf.Abs(distance) < 0.25f)
        {
            Settings.goSpeed = 0;
        }
        else if (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0)
        {
            Settings.goSpeed = Mathf.Clamp(Mathf.Abs(distance), 0.25f, 2f) / 2f;
        }
        else
        {
            Settings.goSpeed = -Mathf.Clamp(Mathf.Abs(distance), 0.25f, 2f) / 2f;
        }
	}

	void OnEnable()
	{
		// Handlers are attached only while enabled and are detached in OnDisable, so a disabled
		// changer ignores pony clicks and changes.
		SelectPony.OnPonyClicked += HandlePonyClicked;
		SelectPony.OnChangePony += HandleChangePony;
	}

	void OnDisable()
	{
		SelectPony.OnPonyClicked -= HandlePonyClicked;
		SelectPony.OnChangePony -= HandleChangePony;
	}

	void OnGUI() {

        if (Settings.gameIsPaused)
        {
            return;
        }

		// The bar sits in a bottom-left group half the screen wide. Ponies starts with the
		// distance-scaled speed, while the other buttons start at ±1 until the next Update
		// rescales it.
		GUI.BeginGroup(new Rect(10, Screen.height - 60, Screen.width/2, 60));

		GUILayout.BeginHorizontal();

		{
			if (GUILayout.Button("\n--- Ponies ---\n"))
            {
				selectState = true;
				wellState = false;
				shopState = false;
				feedState = false;
				if(null != selectWayPoint)
				{
					distance = selectWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
				}

				string direction = (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0) ? "right" : "left";

				if (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0)
				{
					Settings.goSpeed = Mathf.Clamp(Mathf.Abs(distance), 0.25f, 2f) / 2f;
				}
				else
				{
					Settings.goSpeed = -Mathf.Clamp(Mathf.Abs(distance), 0.25f, 2f) / 2f;
				}

				Debug.Log("Select > " + direction);
            }

			if (GUILayout.Button("\n--- Dress Up ---\n"))
            {
				selectState = false;
				wellState = false;
				shopState = true;
				feedState = false;
				if(null != shopWayPoint)
				{
					distance = shopWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
				}

				string direction = (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0) ? "right" : "left";

				if (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0)
				{
					Settings.goSpeed = 1;
				}
				else
				{
					Settings.goSpeed = -1;
				}
            }

			if (GUILayout.Button("\n--- Well ---\n"))
            {
				selectState = false;
				wellState = true;
				shopState = false;
				feedState = false;
				if(null != wellWayPoint)
				{
					distance = wellWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
				}

				string direction = (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0) ? "right" : "left";

				if (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0)
				{
					Settings.goSpeed = 1;
				}
				else
				{
					Settings.goSpeed = -1;
				}
            }

			if (GUILayout.Button("\n--- Feed ---\n"))
            {
				selectState = false;
				wellState = false;
				shopState = false;
				feedState = true;
				if(null != feedWayPoint)
				{
					distance = feedWayPoint.transform.position.x - Registry.player.gameObject.transform.position.x;
				}

				string direction = (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0) ? "right" : "left";

				if (distance * Registry.player.GetComponent<BotCtrl>().positiveDirection.GetIntDirection() > 0)
				{
					Settings.goSpeed = 1;
				}
				else
				{
					Settings.goSpeed = -1;
				}
            }
		}

		GUILayout.EndHorizontal();

		GUI.EndGroup();


        if (GUI.Button(new Rect(Screen.width - 110, Screen.height - 70, 100, 60), "\n--- Level 01 ---\n"))
        {
            Application.LoadLevel("01lvl_pony");
        }
    }

	/// <summary>
	/// Hides the static pony whose id matches and shows the other: id 0 hides staticPony0 and shows
	/// staticPony1. Any id other than 0 or 1 shows both.
	/// </summary>
	void DisableStaticPony(int id)
	{
		if (null != staticPony0)
		{
			staticPony0.SetActive(id != 0);
		}

		if (null != staticPony1)
		{
			staticPony1.SetActive(id != 1);
		}
	}

	/// <summary>
	/// The static pony that was not clicked is placed on the player's pose and sent to its start
	/// spot, the player's active state is flipped, and the clicked pony moves to center.
	/// isInPonySwap stays true until HandleChangePony clears it.
	/// </summary>
	void HandlePonyClicked (int id)
	{
		Debug.LogWarning("" + this.name + " > Pony with id=" + id + " is clicked. "+Time.time);
		Settings.isInPonySwap = true;

		GameObject newPony = ( id == 0 ) ? staticPony1 : staticPony0;

		if (null != newPony && null != Registry.player)
		{
			newPony.transform.position = Registry.player.transform.position;
			newPony.transform.rotation = Registry.player.transform.rotation;

			newPony.SetActive(true);
			newPony.GetComponent<SelectPony>().MoveToInitPosition();
		}

		if (null != Registry.player)
		{
			Registry.player.SetActive(!Registry.player.activeSelf);
		}

		GameObject currentPony = ( id == 0 ) ? staticPony0 : staticPony1;

		if (null != currentPony)
		{
			currentPony.GetComponent<SelectPony>().MoveToCenter();
		}
	}

	/// <summary>
	/// Switches the Registry player to the chosen id, shows only the other static pony, ends the
	/// swap and notifies OnPonyChanged subscribers.
	/// </summary>
	void HandleChangePony (int id)
	{
		int oldPonyId = Registry.settings.GetComponent<Registry>().activePlayerId;
		if (null != Registry.settings)
		{
			int newPonyId = id;
			Registry.settings.GetComponent<Registry>().ChangePlayer(newPonyId);

			DisableStaticPony(newPonyId);
		}

		Settings.isInPonySwap = false;

		if (null != OnPonyChanged)
		{
			OnPonyChanged();
		}
    }
}
