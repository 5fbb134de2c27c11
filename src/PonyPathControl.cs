/*
 * Scrubs a pony along an SWS spline by writing the tween's fullPosition directly instead of
 * letting it play, stopping at up to five waypoints. Start samples each waypoint's tween position
 * into the wp progress fields. The button handlers pick one of these as targetPos and set a
 * direction flag, and Update advances progress until it lands within POS_DELTA, when SetActivePos
 * records the arrival. With usePlayerCamera, the player object follows the pony's x and is tweened
 * out to cameraDeltaPosObj at the first waypoint and back before the next move. Update, LateUpdate
 * and MoveCameraToDeltaPos do nothing for a pony whose ponyId differs from
 * CharacterSelection.activePonyId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PonyPathControl : MonoBehaviour {

	/// <summary>
	/// Окрестность, в рамках которого пони достигла в точку назначения
	/// </summary>
    const float POS_DELTA = 0.05f;

    public GameObject model;
    SWS.splineMove move;
    public float progress = 0;
    public float wp1Progress = 0.73f;
    public float wp2Progress = 1.92f;
    public float wp3Progress = 5.69f;
    public float wp4Progress;
    public float wp5Progress;
    public bool toLeft = false;

    public int ponyId = 1;
    public int initPos = 1;
    public bool readyToRun = true;
    public bool moveToRight = false;
    public bool moveToLeft = false;
    public float distanceToTarget = 0;
    public float speedMultiplier = 10;
    public int posIndex1 = 1;
    public int posIndex2 = 3;
    public int posIndex3 = 5;
    public int posIndex4 = 7;
    public int posIndex5 = 9;

    public bool isMovingToPos_1;
    public bool isMovingToPos_2;
    public bool isMovingToPos_3;
    public bool isMovingToPos_4;
    public bool isMovingToPos_5;
    public int isInPos = 0;

    public float targetPos = 0;
    public bool usePlayerCamera;


    public PonyCtrl ponyControl;
    bool speedUp = false;
    bool speedDown = false;

    public GameObject characterSelection;
    public GameObject cameraDeltaPosObj;

    public bool preparingToRun;
    public int delayedPos = 0;

    static DG.Tweening.Core.DOSetter<float> hb;
    static DG.Tweening.Core.DOSetter<float> hc;

    public DressUpCategoriesRemake shopCntr;

    public static event System.Action<string> OnAreaSelect;


    // Use this for initialization
    void Start () {
		FindUIElements();

        move = GetComponent<SWS.splineMove>();
        if (null != move)
        {
            move.StartMove();

            // Each GoToWaypoint jumps the tween, so its fullPosition can then be read as that
            // waypoint's progress; a jump must come before its read. The last jump to the start
            // point, followed by Pause, leaves the tween resting where progress begins.
            move.GoToWaypoint(posIndex1);
            wp1Progress = move.tween.fullPosition;
            move.GoToWaypoint(posIndex2);
            wp2Progress = move.tween.fullPosition;
            move.GoToWaypoint(posIndex3);
            wp3Progress = move.tween.fullPosition;
            move.GoToWaypoint(posIndex4);
            wp4Progress = move.tween.fullPosition;
            move.GoToWaypoint(posIndex5);
            wp5Progress = move.tween.fullPosition;

            move.GoToWaypoint(GetInitPos());
            isInPos = GetInitPos();

            MoveCameraToDeltaPos();
            move.Pause(0);

            progress = move.tween.fullPosition;
        }

        if (null == ponyControl)
        {
            Debug.Log("You should set pony ctrl in unity inspector");
            // Falls back to a child named pony_prefab_SelectMenu when no PonyCtrl was assigned.
            ponyControl = transform.Find("pony_prefab_SelectMenu").GetComponent<PonyCtrl>();
        }

        if (usePlayerCamera)
        {
            DisablePlayer(Registry.player);
        }
    }

    public void GoToMap() {

        StartCoroutine(GoToMapFromStart());
    }

    /// <summary>
    /// After a short wait, hides the right-arrow button and shows its left one, snaps this pony to
    /// spline point 7 and shifts it one unit left. It then sends the active pony toward the map
    /// waypoint with yaw 90 and calls Enable(false) on the ShopController's
    /// DressUpCategoriesRemake.
    /// </summary>
    public IEnumerator GoToMapFromStart()
    {
        yield return new WaitForSeconds(0.01f);

        ShopNavUI btnToRightSide = GameObject.Find("Canvas").transform.Find("arrow-right-to-map-levels").GetComponent<ShopNavUI>();
        btnToRightSide.leftBtn.SetActive(true);
        btnToRightSide.gameObject.SetActive(false);

        GetComponent<SWS.splineMove>().ChangePositionToPoint(7);
        transform.position -= new Vector3(1, 0, 0);

        moveToRight = false;
        toLeft = true;
        isInPos = 7;
        initPos = 7;
        progress = 12.86935f;

        GameObject activePony = characterSelection.GetComponent<CharacterSelection>().GetActivePonyWrapper();
        activePony.GetComponent<PonyPathControl>().NextBtnClickHandler();
        Vector3 ponyRot = activePony.transform.localEulerAngles;
        ponyRot.y = 90;
        activePony.transform.localEulerAngles = ponyRot;

        GameObject.Find("ShopController").GetComponent<DressUpCategoriesRemake>().Enable(false);
    }

	// Update is called once per frame
	void Update () {
        if (null != characterSelection && CharacterSelection.activePonyId != ponyId)
        {
            return;
        }

        // The step per frame is deltaTime·10·speedMultiplier/100: at multiplier 20, progress moves
        // 2 tween units per second, and at 10 one unit. Progress is clamped to the tween's full
        // duration, which stays 0 while no tween exists.
        float speed = speedMultiplier / 100;
        float duration = 0;
        if (move.tween != null)
        {
            duration = move.tween.Duration(true);
        }

        if (Input.GetKey("k") || moveToLeft)
        {
            progress -= Time.deltaTime * 10 * speed;
            progress = Mathf.Clamp(progress, 0, duration);
            move.tween.fullPosition = progress;
        }

        if (Input.GetKey("l") || moveToRight)
        {
            progress += Time.deltaTime * 10 * speed;
            progress = Mathf.Clamp(progress, 0, duration);
            move.tween.fullPosition = progress;
        }

        if (moveToLeft || moveToRight)
        {
            // Arrival is any frame where progress lands within POS_DELTA of targetPos. Both flags
            // clear, the arrival is recorded, and MovingToPos(0) clears every isMovingToPos flag
            // as long as no posIndex is 0.
            if (progress > targetPos - POS_DELTA && progress < targetPos + POS_DELTA)
            {
                moveToLeft = false;
                moveToRight = false;
                SetActivePos();
                MovingToPos(0);
            }
        }

        // A move raises ponyControl.speed to 1 and sets multiplier 20, and stopping resets speed 1
        // to 0. Within one unit of the target, speed becomes distanceToTarget, so 0.4 left gives
        // 0.4, and under 0.5 the multiplier drops back to 10.
        if (null != ponyControl)
        {
            if ( moveToLeft || moveToRight )
            {
                if (ponyControl.speed < 1)
                {
                    ponyControl.speed = 1;
                    speedMultiplier = 20;
                }
            }
            else
            {
                if ( ponyControl.speed == 1)
                {
                    ponyControl.speed = 0;
                }
            }

            if (distanceToTarget < 1 && ponyControl.speed > 0)
            {
                ponyControl.speed = distanceToTarget;

                //smooth speed down system
                if (distanceToTarget < 0.5)
                {
                    speedMultiplier = 10;
                }
            }
        }

		if ( usePlayerCamera )
		{
			// The player tracks the pony's x everywhere except at the first waypoint, where the
			// offset tween from MoveCameraToDeltaPos controls its x.
			if (isInPos != posIndex1)
			{
				Registry.player.transform.SetPositionX( transform.GetPositionX() );
			}
		}

        // Computed last, so the speed easing above uses the distance from the previous frame.
        distanceToTarget = System.Math.Abs( progress - targetPos );
	}

    /// <summary>
    /// Runs after Update, so the model faces this frame's direction of travel: yaw 180 for left and
    /// 0 for right. With no move, the last facing stays.
    /// </summary>
    void LateUpdate()
    {
        if (null != characterSelection && CharacterSelection.activePonyId != ponyId)
        {
            return;
        }

        if (Input.GetKey("k") || moveToLeft)
        {
            toLeft = true;
        }

        if (Input.GetKey("l") || moveToRight)
        {
            toLeft = false;
        }

        if (model)
        {
            Vector3 rotToLeft = model.transform.localEulerAngles;
            rotToLeft.y = toLeft ? 180 : 0;
            model.transform.localEulerAngles = rotToLeft;
        }
    }

    /// <summary>
    /// Snaps the player to the pony's x, then tweens it over one second to cameraDeltaPosObj's x
    /// with InOutSine easing.
    /// </summary>
    void MoveCameraToDeltaPos()
    {
        if (null != characterSelection && CharacterSelection.activePonyId != ponyId)
        {
            return;
        }

        if (usePlayerCamera)
        {
            Registry.player.transform.SetPositionX(transform.GetPositionX());
        }

		if (usePlayerCamera && cameraDeltaPosObj)
		{
			Debug.LogWarning("Tweeninam! > obj=" + gameObject.name);
			DOTween.To( (x)=>{ Registry.player.transform.SetPositionX(x); }, transform.GetPositionX(), cameraDeltaPosObj.transform.GetPositionX(), 1f ).SetEase(Ease.InOutSine);
		}
    }

    /// <summary>
    /// Tweens the player from its current x back to the pony's over one second, and on completion
    /// ReturnedFromDeltaPos starts any deferred move. Without usePlayerCamera and cameraDeltaPosObj
    /// there is no tween and no callback.
    /// </summary>
    void MoveCameraFromDeltaPos()
    {
		if (usePlayerCamera && cameraDeltaPosObj)
		{
			Debug.LogWarning("Tweeninam! > obj="+gameObject.name);
			DOTween.To( (x)=>{ Registry.player.transform.SetPositionX(x); }, Registry.player.transform.GetPositionX(), transform.GetPositionX(), 1f ).SetEase(Ease.InSine).OnComplete(ReturnedFromDeltaPos);
		}
    }

    /// <summary>
    /// Runs the move that was put off until the camera returned, then allows new moves. delayedPos
    /// 0 runs none, and 2 from the map button runs MoveToPos2.
    /// </summary>
    void ReturnedFromDeltaPos()
    {
        if (delayedPos == 1) MoveToPos1();
        if (delayedPos == 2) MoveToPos2();
        if (delayedPos == 3) MoveToPos3();
        if (delayedPos == 4) MoveToPos4();
        if (delayedPos == 5) MoveToPos5();

		preparingToRun = false;
		readyToRun = true;
    }

	public void NextBtnClickHandler()
	{
		MapBtnClickHandler();
	}

	public void PrevBtnClickHandler()
	{
		PonyBtnClickHandler();
	}

    /// <summary>
    /// When not ready, delayedPos 0 means the camera's return starts no move, and the return tween
    /// starts only if preparingToRun is false. OnAreaSelect is raised with "Pony" in both cases.
    /// </summary>
    public void PonyBtnClickHandler()
    {
        Debug.LogWarning("1 > " + Time.time);

        if (readyToRun)
        {
			MoveToPos1();
        }
        else
        {
            delayedPos = 0;
            
            if (!preparingToRun)
            {
                MoveCameraFromDeltaPos();
            }
        }

		if (null != OnAreaSelect)
		{
			OnAreaSelect("Pony");
		}
    }

    /// <summary>
    /// Does nothing when the pony is already at the map waypoint, so OnAreaSelect fires only when a
    /// move is made or deferred. When not ready, the move waits as delayedPos 2 until the camera
    /// returns.
    /// </summary>
    public void MapBtnClickHandler()
    {
        if (isInPos != posIndex2)
        {
            if (readyToRun)
            {
                MoveToPos2();
            }
            else
            {
                delayedPos = 2;

                if (!preparingToRun)
                {
                    MoveCameraFromDeltaPos();
                }
            }

			if (null != OnAreaSelect)
			{
				OnAreaSelect("Map");
			}
        }
    }

    /// <summary>
    /// Sets isInPos to 0 for the trip and heads right when progress is below the target, otherwise
    /// left. MoveToPos2 to MoveToPos5 follow the same steps with their own waypoint.
    /// </summary>
    void MoveToPos1()
    {
        targetPos = wp1Progress;
        ResetActivePos();
        MovingToPos(posIndex1);

        if (progress < targetPos)
        {
            moveToRight = true;
            moveToLeft = false;
        }
        else
        {
            moveToRight = false;
            moveToLeft = true;
        }
    }

    void MoveToPos2()
    {
        targetPos = wp2Progress;
        ResetActivePos();
        MovingToPos(posIndex2);

        if (progress < targetPos)
        {
            moveToRight = true;
            moveToLeft = false;
        }
        else
        {
            moveToRight = false;
            moveToLeft = true;
        }
    }

    void MoveToPos3()
    {
        targetPos = wp3Progress;
        ResetActivePos();
        MovingToPos(posIndex3);

        if (progress < targetPos)
        {
            moveToRight = true;
            moveToLeft = false;
        }
        else
        {
            moveToRight = false;
            moveToLeft = true;
        }
    }

    void MoveToPos4()
    {
        targetPos = wp4Progress;
        ResetActivePos();
        MovingToPos(posIndex4);

        if (progress < targetPos)
        {
            moveToRight = true;
            moveToLeft = false;
        }
        else
        {
            moveToRight = false;
            moveToLeft = true;
        }
    }

    void MoveToPos5()
    {
        targetPos = wp5Progress;
        ResetActivePos();
        MovingToPos(posIndex5);

        if (progress < targetPos)
        {
            moveToRight = true;
            moveToLeft = false;
        }
        else
        {
            moveToRight = false;
            moveToLeft = true;
        }
    }

    /// <summary>
    /// Raises only the flag whose posIndex matches pos. Equal posIndex values would raise more than
    /// one flag, and a pos that matches none leaves all of them cleared.
    /// </summary>
    void MovingToPos(int pos)
    {
        isMovingToPos_1 = false;
        isMovingToPos_2 = false;
        isMovingToPos_3 = false;
        isMovingToPos_4 = false;
        isMovingToPos_5 = false;

        if (pos == posIndex1) isMovingToPos_1 = true;
        if (pos == posIndex2) isMovingToPos_2 = true;
        if (pos == posIndex3) isMovingToPos_3 = true;
        if (pos == posIndex4) isMovingToPos_4 = true;
        if (pos == posIndex5) isMovingToPos_5 = true;
    }

    /// <summary>
    /// Arriving at posIndex1 also starts the camera offset tween, and arriving at posIndex4 forces
    /// the right-facing yaw.
    /// </summary>
    void SetActivePos()
    {
        if (isMovingToPos_1)
        {
            isInPos = posIndex1;
            MoveCameraToDeltaPos();
        }

        if (isMovingToPos_2)
        {
            isInPos = posIndex2;
        }

        if (isMovingToPos_3)
        {
            isInPos = posIndex3;
        }

        if (isMovingToPos_4)
        {
            isInPos = posIndex4;
            if (toLeft) toLeft = false;
        }

        if (isMovingToPos_5)
        {
            isInPos = posIndex5;
        }
    }

    void ResetActivePos()
    {
        isInPos = 0;
    }

    /// <summary>
    /// Maps initPos 1 to 4 onto posIndex2 to posIndex5; 0 or any other value gives posIndex1. So
    /// the default initPos 1 starts the pony at posIndex2, which is 3.
    /// </summary>
    int GetInitPos()
    {
        int init = posIndex1;
        if (initPos == 1)
        {
            init = posIndex2;
        }
        if (initPos == 2)
        {
            init = posIndex3;
        }
        if (initPos == 3)
        {
            init = posIndex4;
        }
        if (initPos == 4)
        {
            init = posIndex5;
        }

        return init;
    }

    /// <summary>
    /// Takes the player out of play while this pony is shown: its tag becomes Invisible, gravity is
    /// switched off, its collider becomes a trigger and BotCtrl is told to hide it.
    /// </summary>
    private void DisablePlayer(GameObject go)
    {
        go.tag = "Invisible";

        if (go.rigidbody)
        {
            go.rigidbody.useGravity = false;
        }

        if (go.collider)
        {
            go.collider.isTrigger = true;
        }

        go.GetComponent<BotCtrl>().show(false);
    }

	/// <summary>
	/// Overwrites any inspector value. If no CharacterSelection object exists, the field becomes
	/// null and the ponyId checks no longer stop this pony.
	/// </summary>
	void FindUIElements()
	{
		characterSelection = GameObject.Find("CharacterSelection");
	}
}
