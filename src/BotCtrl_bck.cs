/*
 * Drives a side-scrolling player character built on a Rigidbody, an Animator and a capsule
 * collider, moving along one world axis (X or Z) at a time while the other horizontal coordinate
 * is pinned. FixedUpdate merges keyboard axes, an on-screen stick and buttons, screen-half mouse
 * holds and gesture timers into one horizontal value h. It turns h into velocity, jumps, wall
 * slides and rope hanging, then raycasts down, forward and back to refresh the ground, wall and
 * edge flags that it passes to the Animator. Update starts iTween turn tweens when facing flips
 * and counts down the control lock and escalator slowdown. Axis switches, hits and dizziness
 * arrive through outside calls, and spawn and respawn state is kept in Registry.playerData.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
[RequireComponent (typeof(Animator))]
[RequireComponent (typeof(CapsuleCollider))]

public class BotCtrl_bck : CallaNixObject
{	
	public float DirectionDampTime = 0.15f;
	public float AnimSpeed = 1.2f;
	public float MoveSpeed = 0.5f;
	public float rotSpeed = 90.0f;
	public float JumpHeight = 70.0f;
	public float speed = 3f;
	private float flipSpeed = 0.3f;
	private const float COLL_HEIGHT = 3.02f;
	private const float COLL_RADIUS = 0.82f;
	private const float COLL_CENTER_Y = 1.41f;
	private const float COLL_CENTER_Z = 0.5f;
	/// <summary>
	/// Speed multiplier used while a "box" is directly ahead; with defaultSpeed 3 the character
	/// moves at 1.125.
	/// </summary>
	private const float SPEED_NEAR_BOX = 0.375f;
	/// <summary>
	/// Number of FixedUpdate-independent Update frames the "IsHit" animator flag is kept after Hit.
	/// </summary>
	private const int IS_HIT_FRAMES_COUNT = 3;
	
	// Components
	[System.NonSerialized]
	protected Animator animator;
	public int id;
	private CapsuleCollider col;
	
	private float h;
	private float v;
	private float v_stick;
	/// <summary>
	/// Last held horizontal value; when no input holds it, FixedUpdate decays it toward zero so
	/// release is not instant.
	/// </summary>
	private float h_buffer;
	private bool checkBuffer;
	private AnimatorStateInfo baseCurrentState;
	private AnimatorStateInfo baseNextState;
	private AnimatorStateInfo otherMovesCurrentState;
	public float jumpDelay;
	public bool useCurves;
	
	public enum edgeEnum { Right, Left, None };
	private enum wallEnum { Right, Left, None };
	
	private Transform grabbableObj;
	private bool flip_fw = false;
	[HideInInspector]
	public float deltaX;
	[HideInInspector]
	public float deltaZ;
	/// <summary>
	/// Current yaw in degrees, written either by the iTween callback while turning or by
	/// FixedUpdate when idle.
	/// </summary>
	public float yRot = 0f;
	[HideInInspector]
	public bool isRotating = false;
	[HideInInspector]
	public float fromAngle = 0f;
	[HideInInspector]
	public float toAngle = 0f;
	/// <summary>
	/// Yaw offset of the movement axis: 0 for Z, 90 for X, set by ChangeAxisToZ/ChangeAxisToX and
	/// Start.
	/// </summary>
	public float deltaAngle = 0f;
	public bool fw = true;
	public string moveAxis = "Z";
	public bool positiveDirection = true;
	/// <summary>
	/// Signed world direction of facing: fw sign times positiveDirection sign, so fw false and
	/// positiveDirection true gives -1; raycasts and pushes use it.
	/// </summary>
	public int direction;
	private float directionAngle = 0f;
	private bool preparedToChangeCameraRotation = false;
	public bool disabledControls = false;
	public float timeToEnableControls;
	[HideInInspector]
	public float defaultSpeed;
	public bool useAnalogJoystick = false;
	public bool usePlatformerControls = false;
	public int count = 0;
	private RaycastHit hit;
	private RaycastHit hit_fw;
	public bool inAir = false;
	/// <summary>
	/// Seconds since a jump began; landing is only accepted once it exceeds 0.2, so the ground ray
	/// right after take-off cannot end the jump.
	/// </summary>
	private float tim = 0f;
	private bool enableTimer = false;
	private Vector3 origin;
	public float distanceFromGround = 0f;
	public float distanceFromGroundFw = 0f;
	private float hitAngle = 0f;
	private float groundAngle = 0f;
	[HideInInspector]
	public float thrustTime = 0f;
	public bool secondJump = false;
	private bool pushToMinDist = false;
	[HideInInspector]
	public float escalatorSpeed = 0f;
	[HideInInspector]
	public bool slowDownEscalatorSpeed = false;
	private float tmpEscalatorSpeed;
	private bool isFullOnWall = false;
	private float colRadius = 0f;
	private bool isNearEdge = false;
	private bool isAfterEdgeAnimation = false;
	private bool isOnGround = false;
	private bool isNearWall = false;
	/// <summary>
	/// Forward and back ray distances; both fall back to 1 when the ray hits nothing within 10
	/// units.
	/// </summary>
	private float distanceFw = 1f;
	private float distanceBk = 1f;
	public bool isNearBox;
	/// <summary>
	/// Wall distances: normal standing clearance and the closer clearance kept while sliding on a
	/// wall.
	/// </summary>
	private float minDistFromWall = 0.4f;
	private float minDistOnWall = 0.21f;
	private wallEnum wallSlide = wallEnum.None;
	public bool isOnEdge = false;
	public edgeEnum edgeFacing = edgeEnum.None;
	public float minVelocityY = -10;
	[HideInInspector]
	public bool isHanging = false;
	public Transform hangObj;
	public bool isInTunnel;
	public bool isInWater = false;

	public float velocityY;

	/// <summary>
	/// Steps left before the "Jump" animator flag is cleared.
	/// </summary>
	private int jumpFrames = 0; 
	public string fwRayObjTag = string.Empty;
	public string backRayObjTag = string.Empty;
	public int fwRayObjLayer = -1;
	public int backRayObjLayer = -1;
	/// <summary>
	/// Layer mask for every ray in this class, built once by SetFinalMask.
	/// </summary>
	private int finalMask;
	public float SPEED_IN_WATER = 0.5f;
	private GameObject smoke;
	private ParticleSystem smokePS;
	
	private int is_hit_current_frame = 0;
	private bool pushBackwards;
	public bool isHit = false;
	[HideInInspector]
	public bool isDizzy = false;
	
	public AudioClip coinAudio;
	public AudioClip cardAudio;
	public AudioClip keyAudio;
	public AudioClip ouchAudio;
	public AudioClip breakAudio;
	public AudioClip pickAudio;
	public AudioClip jumpAudio;
	public AudioClip groundAudio;
	private float coinPitch = 1f;
	/// <summary>
	/// Cooldown in seconds between landing sounds.
	/// </summary>
	private float groundAudioDelay;
	private const float GROUND_AUDIO_DELAY = 1f;

	float leftBtnHoldTime;
	float rightBtnHoldTime;
	public float leftSideHoldTime;
	public float rightSideHoldTime;

	/// <summary>
	/// Gesture move durations; a value above zero means the gesture is running.
	/// </summary>
	private float goRight = -1f;
	private float goRightTime;
	private float goLeft = -1f;
	private float goLeftTime;

	/// <summary>
	/// Jump impulse and delay stored so JumpAfterDelay, run by Invoke, can apply the force later.
	/// </summary>
	Vector3 jForce;
	float jDelay;

	public bool useCameraOffset = false;
	public float offsetLength = 3f;
	public float offsetSpeed = 3f;
	public bool returnToCenter = true;
	public float returnSpeed = 1f;
	float camPosOffset = 0f;
	float prev_h;
	
	void Awake () {
		// Fills commandsArray, a field of the base class, with the three public method names Hit,
		// DizzyOn and DizzyOff.
		commandsArray = new string[3] { "Hit", "DizzyOn", "DizzyOff" };
		
		if (gameObject.tag != "Player")
			gameObject.tag = "Player";
		
		// Direction and mask are set here so raycasts have valid values before the first
		// FixedUpdate.
		SetDirection ();
		SetFinalMask ();
	}
	
	void Start ()
	{
		
		// Layer 1 of the Animator, when present, is given full weight so its moves blend over the
		// base layer.
		animator = GetComponent<Animator> ();
		animator.speed = AnimSpeed;
		if (animator.layerCount > 1)
			animator.SetLayerWeight (1, 1f);
		col = GetComponent<CapsuleCollider> ();
		// colRadius keeps the radius from the prefab before the collider center and height are
		// overwritten with the constants.
		colRadius = col.radius;
		col.center = new Vector3 (0, COLL_CENTER_Y, COLL_CENTER_Z);
		col.height = COLL_HEIGHT;
		deltaX = transform.position.x;
		deltaZ = transform.position.z;
		defaultSpeed = speed;
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

		// A scene that starts on the X axis needs the 90 degree yaw offset.
		deltaAngle = moveAxis == "X" ? 90f : 0f;
		
		//initial player data saving
		savePlayerData ();
		
		updateRegistry ();
		groundAudioDelay = GROUND_AUDIO_DELAY;

		if (audio)
			audio.pitch = Settings.FOOTSTEPS_PITCH;

		if (useCameraOffset)
			Camera.main.GetComponent<CameraController> ().useOffset = true;
	}
	
	void Update ()
	{
		// Because && binds tighter than ||, the turn starts either on rightward input while facing
		// back with no thrust running, or when flip_fw forces it.
		if (h > 0f && !fw && thrustTime <= 0f ||  flip_fw && !fw) {
			
			fw = true;
			
			// If a tween is already running, fw still changes but no new tween starts; FixedUpdate
			// snaps yRot once the running tween completes.
			if (!isRotating) {
				fromAngle = yRot;
				
				// This adds 360 to the start angle so the tween takes the short way round when the
				// negative direction puts the target near 360.
				if (!positiveDirection && fw)
					fromAngle += 360f;
				
				
				// Example: on the X axis (deltaAngle 90) with positiveDirection false
				// (directionAngle 180), turning forward targets 270 and turning back targets 450;
				// FixedUpdate later wraps 450 to 90.
				toAngle = (0f + deltaAngle + directionAngle);
				
				//	run rotation tween
				iTween.ValueTo (gameObject, iTween.Hash 
				                ("from", fromAngle, 
				                 "to", toAngle, 
				                 "time", flipSpeed, 
				                 "onstart", "startToValue", 
				                 "oncomplete", "completeToValue", 
				                 "onupdate", "updateToValue"
				                 ));
			}
			
			Registry.returnActiveAxis ();
			
			flip_fw = false;
		} else if (h < 0f && fw && thrustTime <= 0f ||  flip_fw && fw) {
			
			fw = false;
			
			if (!isRotating) {
				fromAngle = yRot;
				
				if (!positiveDirection && fw)
					fromAngle += 360f;
				
				toAngle = (180f + deltaAngle + directionAngle);
				
				//	run rotation tween
				iTween.ValueTo (gameObject, iTween.Hash 
				                ("from", fromAngle, 
				                 "to", toAngle, 
				                 "time", flipSpeed, 
				                 "onstart", "startToValue", 
				                 "oncomplete", "completeToValue", 
				                 "onupdate", "updateToValue"
				                 ));
			}
			
			Registry.returnActiveAxis ();
			flip_fw = false;
		}
		
		col.height = COLL_HEIGHT;
		checkWallSlide ();

		// Values of 1000 or more are not counted down, so such a lock stays until something else
		// clears it; at zero or below controls return unless dizzy.
		if (timeToEnableControls > 0 && timeToEnableControls < 1000) {
			timeToEnableControls -= Time.deltaTime;
		} else if (timeToEnableControls <= 0) {
			timeToEnableControls = 0;
			
			if (!isDizzy)
				disabledControls = false;
		}

		#region is_hit
		// Counts the hit flag down; IsHit is cleared on the first frame the counter is zero.
		if (is_hit_current_frame > 0) {
			if (is_hit_current_frame == IS_HIT_FRAMES_COUNT - 1)
				Debug.Log ("Player velocity = " + rigidbody.velocity.y.ToString ("F6"));

			is_hit_current_frame--;
		} else {
			animator.SetBool ("IsHit", false);
		}
		#endregion

		// In the editor, holding the mouse on the left or right half of the screen stands in for
		// the on-screen buttons, feeding the hold times read by LeftInputActivated and
		// RightInputActivated.
		if (Application.isEditor && !Registry.showControls) {
			if (Input.GetMouseButton (0) == true) {	
				Vector3 mousePos = Input.mousePosition;
				
				if (mousePos.x < Screen.width * 0.5f) {
					leftSideHoldTime += Time.deltaTime;
					rightSideHoldTime = 0f;
				} else {
					leftSideHoldTime = 0f;
					rightSideHoldTime += Time.deltaTime;
				}
			}

			if (Input.GetMouseButtonUp (0)) {
				leftSideHoldTime = 0f;
				rightSideHoldTime = 0f;
			}
		}
		// While the on-screen controls are shown, mouse-hold input is ignored.
		if (Registry.showControls) {
			leftSideHoldTime = 0f;
			rightSideHoldTime = 0f;
		}


		// Slows the escalator speed by its starting value per second, so it reaches zero in about
		// one second; a step that would cross zero sets it to zero and stops the slowdown.
		if (slowDownEscalatorSpeed) {
			bool wasGreater = tmpEscalatorSpeed > 0f ? true : false;
			float newEscalatorSpeed = escalatorSpeed - (tmpEscalatorSpeed * Time.deltaTime);

			if ((newEscalatorSpeed < 0f && wasGreater) || (newEscalatorSpeed > 0f && !wasGreater)) {
				escalatorSpeed = 0f;
				slowDownEscalatorSpeed = false;
			} else {
				escalatorSpeed = newEscalatorSpeed;
			}
		}
	}
	
	void FixedUpdate () {
		// Order matters here: direction is refreshed first because the velocity, raycasts and
		// pushes later in this step depend on it.
		SetDirection ();
		float b = BoolToDirection (positiveDirection);
		float d = 0f;
		
		VCButtonBase button = VCButtonBase.GetInstance ("A");
		VCAnalogJoystickBase stick = VCAnalogJoystickBase.GetInstance ("stick");
		
		h = Input.GetAxis ("Horizontal");
		v = Input.GetAxis ("Vertical");
		
		// The stick is read only when the keyboard axes are idle; its X is doubled and clamped, so
		// half deflection already gives full speed.
		if (h == 0 && v == 0 && stick) {
			h = stick.AxisX;
			v = stick.AxisY;
			h *= 2f;
			h = Mathf.Clamp (h, -1f, 1f);
			Debug.Log ("h=" + h);
			
			v_stick = v;
		}
		
		// Any fresh axis input discards the decaying buffer.
		if (h != 0f)
			h_buffer = 0f;
		
		bool isInput = false;
		// Held buttons ramp h up with hold time: 0.25 s gives 0.5 and full speed comes after 0.5
		// s; right is checked second, so it wins when both are held.
		if (LeftInputActivated ()) {
			h = -Mathf.Clamp (Mathf.Max (leftBtnHoldTime, leftSideHoldTime) * 2f, 0f, 1f);
			h_buffer = h;
			checkBuffer = false;
			isInput = true;
		} else {
			checkBuffer = true;
		}
		
		if (RightInputActivated ()) {
			h = Mathf.Clamp (Mathf.Max (rightBtnHoldTime, rightSideHoldTime) * 2f, 0f, 1f);
			h_buffer = h;
			checkBuffer = false;
		} else {
			// The buffer is decayed only when neither side is held in this step.
			checkBuffer = !isInput;
		}

		isInput = false;
		// Gesture moves use the same ramp, from the time elapsed since GoLeft/GoRight; on the
		// first step goLeftTime is still zero, so the buffer decays instead.
		if (goLeft > 0f) {
			if (goLeftTime > 0f) {
				h = -Mathf.Clamp (goLeftTime * 2f, 0f, 1f);
				h_buffer = h;
				checkBuffer = false;
				isInput = true;

			} else {
				checkBuffer = true;
			}
		}
		
		if (goRight > 0f) {
			if (goRightTime > 0f) {
				h = Mathf.Clamp (goRightTime * 2f, 0f, 1f);
				h_buffer = h;
				checkBuffer = false;
			} else {
				checkBuffer = !isInput;
			}
		}

		// With no held input the buffer shrinks by 3 per second toward zero; at a 0.02 s step, 1.0
		// fades out in 17 steps.
		if (checkBuffer && h_buffer != 0f) {
			if (Mathf.Abs (h_buffer) < Time.fixedDeltaTime * 3f)
				h_buffer = 0f;
			else
				h_buffer -= h_buffer > 0f ? Time.fixedDeltaTime * 3f : -Time.fixedDeltaTime * 3f;

			h = h_buffer;
		}
		
		if (disabledControls) {
			h = v = 0f;
		}
		
		directionAngle = positiveDirection ? 0f : 180f;
		
		// Endless-run mode forces twice the normal input, so the character runs on its own at
		// double speed.
		if (Settings.endlessRun) {
			h = 2f;
		}
		
		// Vertical input is discarded here; v becomes the input magnitude used for the Speed
		// parameter and footstep volume.
		v = Mathf.Abs (h);
		
		if (jumpFrames > 0) 
			jumpFrames--;
		
		if (jumpFrames == 0) {
			animator.SetBool ("Jump", false);
		}
		
			
		//	auto movement
		if (thrustTime <= 0 && !isHanging) {
			if (moveAxis == "X") {
				rigidbody.velocity = new Vector3 ((h + escalatorSpeed) * speed * b, rigidbody.velocity.y, 0f);
			} else {
				rigidbody.velocity = new Vector3 (0f, rigidbody.velocity.y, (h + escalatorSpeed) * speed * b);
			}
		}
		else if (isHanging && hangObj) {
			
			if (thrustTime > 0f) 
				thrustTime = 0f;
			
			
			if (h != 0)
				hangObj.transform.GetComponent<Rope> ().movingDirection = h > 0f ? 1 : -1;
			else {
				hangObj.transform.GetComponent<Rope> ().movingDirection = 0;
			}
			
			
			hangObj.transform.GetComponent<Rope> ().userInput = h == 0 ? false : true;
		}
		
		//	JUMP
		if (Input.GetButtonDown("Jump") || v_stick>0.5f || InputData.jumpGesture || (button && button.PressBeganThisFrame)) {
			// Jumping off a rope releases it and sets d directly; count 2 skips the count==1 jump
			// branch below so the force is not applied twice.
			if (isHanging)
			{				
				ReleaseHangObj ();
				d = 9.8f;
				count = 2;
			}
		}
		
		animator.SetBool ("ClimbUp", false);
		
		// On a ledge, pushing away by more than 0.5 drops off, while pushing toward the wall by
		// more than 0.1 climbs up with a smaller impulse (7.35).
		if (isOnEdge) {
			
			if (h < -0.5 && edgeFacing == edgeEnum.Right || h > 0.5 && edgeFacing == edgeEnum.Left) {
				if (isHanging)
					ReleaseHangObj ();
			}
			
			
			if (h > 0.1 && edgeFacing == edgeEnum.Right || h < -0.1 && edgeFacing == edgeEnum.Left) {
				if (isHanging) {
					ReleaseHangObj ();
					
					animator.SetBool ("ClimbUp", true);
					d = 7.35f;
					count = 2;
				}
			}
		}
		
		// A grounded press only marks the jump; the force comes on a later step through count. In
		// the air, a press while next to a wall with secondJump armed starts a wall jump: forced
		// turn, 0.9 s of thrust and an immediate count of 1.
		if (Input.GetButtonDown("Jump") || v_stick>0.5f || InputData.jumpGesture || (button && button.PressBeganThisFrame)) {
			if (!inAir) {
				if (Registry._debug)
					Debug.Log ("Jump! > " + count);

				inAir = true;
				enableTimer = true;
			} else if (isNearWall && secondJump) {
				count = 1;
				flip_fw = true;
				thrustTime = 0.9f;
			}
		}
		
		// count is 0 on the ground and grows by one every airborne step, so after a ground press
		// it equals 1 on the next step, giving d 9.8; a wall jump sets it to 1 in the same step
		// and gets the stronger 14.7.
		if (count == 1 && !isInTunnel)
		{
			if (secondJump)
			{
				animator.SetBool ("SecondJump", true);
				d = 14.7f;
				secondJump = false;
			}
			else
			{
				d = 9.8f;
				}
				animator.SetBool ("Jump", true);
		}else
		{
			animator.SetBool ("SecondJump",false);
		}
		
		// The impulse is JumpHeight times d; with JumpHeight 70 and d 9.8 that is 686, applied
		// after jumpDelay by Invoke. Hits, dizziness and locked controls cancel it.
		if (d > 0 && !isHit && !isDizzy && !disabledControls) {
			jForce = Vector3.up * JumpHeight * d;
			jDelay = jumpDelay;
			Invoke ("JumpAfterDelay", jumpDelay);
			
			animator.SetBool ("Jump", true);
			
			PlayJumpAudio ();
		}
		
		
		if (inAir) {
			count++;
			// Falling next to a wall, off the ground, gives high drag for a slide; if still
			// farther than 0.23 from the wall, PushFromWall moves the body in, otherwise it counts
			// as fully on the wall.
			if (rigidbody.velocity.y < 0 && isNearWall && !isOnGround && !isOnEdge) 
			{
				rigidbody.drag = 10f; 
				animator.SetBool ("OnWall", true);
				pushToMinDist = distanceFw > (minDistOnWall + 0.02f) ? true : false;
				if (!pushToMinDist)
					isFullOnWall = true;
			} else 
			{
				rigidbody.drag = 0f;
				animator.SetBool ("OnWall", false);
				pushToMinDist = false;
				isFullOnWall = false;
			}
		}else 
		{
			count = 0; 
			rigidbody.drag = 0f;
			animator.SetBool ("OnWall", false);
			pushToMinDist = false;
			isFullOnWall = false;
		}
		

			// Grounded state before this step's ground ray, used to detect the landing moment for
			// the sound.
			bool onGround = isOnGround;

		//	sprawdzanie pozycji postaci w swiecie
		if (moveAxis == "X")
			origin = transform.position + (Vector3.right * direction * col.radius * 0.7f) + (Vector3.up * 1.5f);
		else
			origin = transform.position + (Vector3.forward * direction * col.radius * 0.7f) + (Vector3.up * 1.5f);
		
	//	w dole	
		if (Physics.Raycast (origin, -Vector3.up, out hit, 10f, finalMask)) 
		{
			// Landing needs the ray to be within 2.5 and the jump timer past 0.2 s.
			if (hit.distance < 2.5f && tim > 0.2f) {
				inAir = false;
				enableTimer = false;
			}
			
			Debug.DrawLine (origin, hit.point, Color.red);
			// Hysteresis: grounded below 2, airborne at 2.5 or more. A distance between 2 and 2.5
			// keeps whichever state it already had.
			if (hit.distance < 2f && !isOnGround) {
				isOnGround = true;
			}else if (hit.distance >= 2.5f && isOnGround) 
				isOnGround = false;
			
			// During a pending delayed jump the character is treated as off the ground.
			if (jDelay > 0f)
				isOnGround = false;
			
			distanceFromGround = hit.distance;
			
			// groundAngle is the axis part of the floor normal scaled by 100, so flat ground gives
			// 0; it is zeroed while airborne.
			if (inAir) 
				groundAngle = 0f;
			else
				groundAngle = GetHitAngle (hit.normal) * 100f;
			
		}else
		{
			// Nothing within 10 units below counts as off the ground, with groundAngle set to 90.
			isOnGround = false;
			groundAngle = 90f;
			}
		
        animator.SetBool("OnGround", isOnGround);


        // The landing sound plays on the step isOnGround turns true, at most once per
        // GROUND_AUDIO_DELAY seconds.
        if (isOnGround && !onGround && groundAudioDelay == 0f) {
			PlayGroundAudio ();
			groundAudioDelay = GROUND_AUDIO_DELAY;
		}
		
		if (groundAudioDelay > 0f) {
			groundAudioDelay -= Time.fixedDeltaTime;
		} else
			groundAudioDelay = 0f;
		
		
		if (enableTimer) {
			// Time.deltaTime inside FixedUpdate returns the fixed step, so tim advances by
			// fixedDeltaTime.
			tim += Time.deltaTime;
		} else {
			tim = 0;
		}
		
		// Pins the off-axis coordinate to deltaX or deltaZ every step so the body cannot drift off
		// its lane.
		CorrectPosInHAxis ();
		
		// While no tween runs, yaw is snapped to the facing angle and wrapped once below 360.
		if (!isRotating) {
			if (fw) {
				yRot = (0f + deltaAngle + directionAngle);
			} else
				yRot = (180f + deltaAngle + directionAngle);
			
			
			if ((yRot) >= 360f )
				yRot -= 360f;
			
			transform.eulerAngles = new Vector3(0f, yRot, 0f);
			
			// The camera is told to turn only after the body has stopped rotating following an
			// axis switch or respawn.
			if (preparedToChangeCameraRotation) {
				Camera.main.GetComponent<CameraController> ().changeRotation = true;
				preparedToChangeCameraRotation = false;
			}
		}
		
		if (animator) {
					
			// In water the Speed parameter is capped at 0.4.
			if (isInWater)
				animator.SetFloat ("Speed", Mathf.Clamp (v, 0f, 0.4f));
			else
				animator.SetFloat ("Speed", v);
			animator.SetFloat ("Direction", fw ? 1 : -1);
			
			baseCurrentState = animator.GetCurrentAnimatorStateInfo (0);
			baseNextState = animator.GetNextAnimatorStateInfo (0);
			
			
			if (animator.layerCount > 1)
				otherMovesCurrentState = animator.GetCurrentAnimatorStateInfo (1);
			
			
			animator.SetBool ("OnEdge", isOnEdge);
			
			//	duplicated because of gesture input
			if (button && button.PressBeganThisFrame && !inAir && !isInTunnel)
			{
				animator.SetBool ("Jump", true);
			}
			if (Input.GetButtonDown("Jump") && !inAir && !isInTunnel)
			{
				animator.SetBool ("Jump", true);
			}
			
			
			// The near-edge pose is allowed only from Idle or Locomotion and not again until the
			// edge animation has been reset by CheckFrontEdge.
			if ((baseCurrentState.IsName ("Base.Idle") || baseCurrentState.IsName ("Base.Locomotion")) && isNearEdge && !isAfterEdgeAnimation)
			{
				animator.SetBool ("NearEdge", true);
			}
			else
				animator.SetBool ("NearEdge", false);
			
			// Entering the state named "Base.prie_krasto" marks the edge animation as played.
			if (baseCurrentState.IsName ("Base.prie_krasto")) {
				isAfterEdgeAnimation = true;
			}
			
			//When the character is on the ground, it should not play the wall slide animation
			if (isOnGround) {
				animator.SetBool ("OnWall", false);
			}
			
			animator.SetBool ("Forward", fw);
			animator.SetBool ("NearBox", isNearBox);
			animator.SetBool ("InAir", inAir);
			
			
			// A Jump flag set this step is held for two steps before being cleared at the top of
			// FixedUpdate.
			if (animator.GetBool ("Jump") && jumpFrames == 0) {
				jumpFrames = 2;
			}
			
		}
		
		// These run after velocity is set so thrust, wall stops and pushes can override it in the
		// same step.
		ForceInJump ();
			
		StopNearWall ();
		CheckBackDistance ();
		CheckFrontEdge ();
		PushFromWall ();
		
		// hangObj is only dereferenced when isHanging is true, because && short-circuits.
		isOnEdge = isHanging && hangObj.tag == "edge";
		
		if (!isInTunnel) {
			col.radius = isOnGround ? COLL_RADIUS : COLL_RADIUS;

		} else 
		{
			col.radius = COLL_RADIUS;
		}
		
		setAnimatorValues ();
		updateRegistry ();

		// Caps fall speed at minVelocityY (default -10).
		if (rigidbody.velocity.y < minVelocityY) {
			rigidbody.velocity = new Vector3 (rigidbody.velocity.x, minVelocityY, rigidbody.velocity.z);
		}
		velocityY = rigidbody.velocity.y;
		
		GoWithGestures ();
		if (audio) {
			// Footsteps scale with input magnitude and go silent in the air or in water.
			audio.volume = isOnGround && !isInWater ? v * Settings.FOOTSTEPS_MAX_VOLUME : 0f;
		}

		if (useCameraOffset) {
			// The camera offset grows while h rises, or while h is pinned at 1 and below
			// offsetLength; it shrinks in the mirrored case.
			if (prev_h < h || h == 1 && camPosOffset < offsetLength) {
				camPosOffset += Time.fixedDeltaTime * offsetSpeed;
			}
			if (prev_h > h || h == -1 && camPosOffset > -offsetLength) {
				camPosOffset -= Time.fixedDeltaTime * offsetSpeed;
			}

			// With no input for two steps in a row, the offset eases back toward zero at
			// returnSpeed and is set to zero instead of overshooting.
			if (returnToCenter && prev_h == h && h == 0f && camPosOffset != 0f) {
				float toCenter = camPosOffset + Time.fixedDeltaTime * returnSpeed * (camPosOffset < 0f ? 1 : -1);

				if ((camPosOffset < 0f && toCenter > 0f) || (camPosOffset > 0f && toCenter < 0f))
					camPosOffset = 0f;
				else
					camPosOffset = toCenter;
			}
			// The offset is multiplied by the axis sign b so it leads in the positive-direction
			// sense of the lane.
			Camera.main.GetComponent<CameraController> ().posOffset = new Vector3 (camPosOffset * b, 0f, 0f);
			prev_h = h;
		}

		// Counts down the jump delay that keeps isOnGround false.
		if (jDelay > 0f)
			jDelay -= Time.fixedDeltaTime;
		
	}

	void JumpAfterDelay () {
		rigidbody.AddForce (jForce);
	}
	
	#region ROTATION_CALLS
	/// <summary>
	/// Callbacks named in the iTween hash in Update; isRotating blocks FixedUpdate from overwriting
	/// yaw mid-tween.
	/// </summary>
	void startToValue()
	{
		isRotating = true;
	}
	
	void completeToValue()
	{
		isRotating = false;
	}
	
	void updateToValue(float newValue)
	{
		yRot = newValue;
		transform.eulerAngles = new Vector3(0f, yRot, 0f);
	}
	#endregion
		
	/// <summary>
	/// coords[0] is the X to lock when switching to Z, coords[1] the Z to lock when switching to X.
	/// </summary>
	void ChangeAxis (float[] coords) {
		if (moveAxis == "X")
			ChangeAxisToZ (coords [0]);
		else
			ChangeAxisToX (coords [1]);
	}
	
	/// <summary>
	/// With a wall closer than 0.5 behind, facing is flipped first, which also swaps which of right
	/// or left is taken.
	/// </summary>
	void ChangeAxisToRight0 (float[] coords) {
		if (distanceBk < 0.5)
			fw = !fw;
		
		if (fw)
			ChangeAxisToRight (coords);
		else
			ChangeAxisToLeft (coords);
	}
	
	/// <summary>
	/// Turning right flips positiveDirection only when leaving the X axis, and turning left only
	/// when leaving Z, so the lane sign follows the new heading.
	/// </summary>
	void ChangeAxisToRight (float[] coords) {
		if (moveAxis == "X") {
			positiveDirection = !positiveDirection;
			ChangeAxisToZ (coords [0]);
		} else
			ChangeAxisToX (coords [1]);
	}
	
	void ChangeAxisToLeft0 (float[] coords) {
		if (distanceBk < 0.5)
			fw = !fw;
		
		if (fw)
			ChangeAxisToLeft (coords);
		else
			ChangeAxisToRight (coords);
	}
	
	void ChangeAxisToLeft (float[] coords) {
		if (moveAxis == "X") {
			ChangeAxisToZ (coords [0]);
		} else {
			positiveDirection = !positiveDirection;
			ChangeAxisToX (coords [1]);
		}
	}
	
	/// <summary>
	/// Locks X, sets the Z-axis yaw and nudges the body 0.5 along Z by fw times positiveDirection,
	/// so it clears the turn point; a knock-back in progress is turned into a flip.
	/// </summary>
	void ChangeAxisToZ (float xPos) {
		moveAxis = "Z";
		deltaAngle = 0f;
		deltaX = xPos;
		
		rigidbody.position = new Vector3 (deltaX, rigidbody.position.y, rigidbody.position.z + (0.5f * BoolToDirection (fw) * BoolToDirection (positiveDirection)));
		preparedToChangeCameraRotation = true;
		
		if (pushBackwards) {
			flip_fw = true;
			thrustTime = 0f;
		}
	}
	
	void ChangeAxisToX (float zPos) {
		moveAxis = "X";
		deltaAngle = 90f;
		deltaZ = zPos;
		
		rigidbody.position = new Vector3 (rigidbody.position.x + (0.5f * BoolToDirection (fw) * BoolToDirection (positiveDirection)), rigidbody.position.y, deltaZ);
		preparedToChangeCameraRotation = true;
		
		if (pushBackwards) {
			flip_fw = true;
			thrustTime = 0f;
		}
	}
	
	/// <summary>
	/// Only the off-axis coordinate is rewritten; Y and the travel coordinate come from physics.
	/// </summary>
	void CorrectPosInHAxis () {
		if (moveAxis == "X")
			rigidbody.position = new Vector3 (rigidbody.position.x, rigidbody.position.y, deltaZ);
		else
			rigidbody.position = new Vector3 (deltaX, rigidbody.position.y, rigidbody.position.z);
	}
	
	/// <summary>
	/// Casts forward from 0.5 above the feet. Closer than 0.35 stops horizontal motion; within 0.45
	/// and with the normal's axis part above 0.55 the character is flagged as near a wall. Objects
	/// named "AxisTrig", tagged "transparent", "box" or "Enemy", or on layer 10 are excluded from
	/// both.
	/// </summary>
	void StopNearWall () {
				
		origin = transform.position + (Vector3.up * 0.5f);
		
		//	przed soba
		if (moveAxis == "X") {
			if (Physics.Raycast (origin, Vector3.right * direction, out hit_fw, 10f, finalMask)) {
				fwRayObjTag = hit_fw.collider.gameObject.tag;
				fwRayObjLayer = hit_fw.collider.gameObject.layer;
				
				if (hit_fw.distance < (minDistFromWall - 0.05f) && hit_fw.collider.gameObject.name != "AxisTrig" && hit_fw.collider.gameObject.tag != "transparent" && hit_fw.collider.gameObject.tag != "box" && hit_fw.collider.gameObject.layer != 10 && hit_fw.collider.gameObject.tag != "Enemy") {
					StopHorizontalMovement ();
				}
				
				Debug.DrawLine (origin, hit_fw.point, Color.yellow);
				distanceFw = hit_fw.distance;
				hitAngle = GetHitAngle (hit_fw.normal);
				if (hitAngle > 0.55f && distanceFw < (minDistFromWall + 0.05f) && hit_fw.collider.gameObject.name != "AxisTrig" && hit_fw.collider.gameObject.tag != "transparent" && hit_fw.collider.gameObject.tag != "box" && hit_fw.collider.gameObject.layer != 10 && hit_fw.collider.gameObject.tag != "Enemy") {
					rigidbody.velocity = new Vector3 (0f, rigidbody.velocity.y, 0f);
					isNearWall = true;
				}else {
					isNearWall = false;
				}
			} else {
				fwRayObjTag = string.Empty;
				fwRayObjLayer = -1;
				distanceFw = 1f;
				isNearWall = false;
			}
			
			
		} else {
			if (Physics.Raycast (origin, Vector3.forward * direction, out hit_fw, 10f, finalMask)) {
				fwRayObjTag = hit_fw.collider.gameObject.tag;
				fwRayObjLayer = hit_fw.collider.gameObject.layer;
				if (hit_fw.distance < (minDistFromWall - 0.05f) && hit_fw.collider.gameObject.name != "AxisTrig" && hit_fw.collider.gameObject.tag != "transparent" && hit_fw.collider.gameObject.tag != "box" && hit_fw.collider.gameObject.layer != 10 && hit_fw.collider.gameObject.tag != "Enemy") {
					StopHorizontalMovement ();
				}
				
				Debug.DrawLine (origin, hit_fw.point, Color.yellow);
				distanceFw = hit_fw.distance;
				hitAngle = GetHitAngle (hit_fw.normal);
				if (hitAngle > 0.55f && distanceFw < (minDistFromWall + 0.05f) && hit_fw.collider.gameObject.name != "AxisTrig" && hit_fw.collider.gameObject.tag != "transparent" && hit_fw.collider.gameObject.tag != "box" && hit_fw.collider.gameObject.layer != 10 && hit_fw.collider.gameObject.tag != "Enemy") {
					rigidbody.velocity = new Vector3 (0f, rigidbody.velocity.y, 0f);
					isNearWall = true;
				} else {
					isNearWall = false;
				}
			} else {
				fwRayObjTag = string.Empty;
				fwRayObjLayer = -1;
				distanceFw = 1f;
				isNearWall = false;
			}
		}
		
		// A box within 0.45 ahead slows the character to 0.375 of defaultSpeed, water to
		// SPEED_IN_WATER; a box on layer 16 doubles that, so defaultSpeed 3 gives 1.125 or 2.25.
		isNearBox = fwRayObjTag == "box" && distanceFw < 0.45f ? true : false;
		speed = isNearBox ? defaultSpeed * SPEED_NEAR_BOX : (isInWater ? defaultSpeed * SPEED_IN_WATER : defaultSpeed);
		
		//	if near box and near trolley
		if (isNearBox && fwRayObjLayer == 16)
			speed *= 2f;
	}
	
	/// <summary>
	/// Casts backward from 0.5 above the feet; distanceBk decides whether
	/// ChangeAxisToRight0/ChangeAxisToLeft0 flip facing. It reuses hit_fw as scratch.
	/// </summary>
	void CheckBackDistance () {
		
		origin = transform.position + (Vector3.up * 0.5f);
		
		//	za soba
		if (moveAxis == "X") {
			if (Physics.Raycast (origin, -Vector3.right * direction, out hit_fw, 10f, finalMask)) {
				backRayObjTag = hit_fw.collider.gameObject.tag;
				backRayObjLayer = hit_fw.collider.gameObject.layer;
				Debug.DrawLine (origin, hit_fw.point, Color.magenta);
				distanceBk = hit_fw.distance;
			} else {
				backRayObjTag = string.Empty;
				backRayObjLayer = -1;
				distanceBk = 1f;
			}
		} else {
			if (Physics.Raycast (origin, -Vector3.forward * direction, out hit_fw, 10f, finalMask)) {
				backRayObjTag = hit_fw.collider.gameObject.tag;
				backRayObjLayer = hit_fw.collider.gameObject.layer;
				Debug.DrawLine (origin, hit_fw.point, Color.magenta);
				distanceBk = hit_fw.distance;
			} else {
				backRayObjTag = string.Empty;
				backRayObjLayer = -1;
				distanceBk = 1f;
			}
			
		}
	}
	
	/// <summary>
	/// Casts down from 1.7 radii ahead; a drop of more than 2.5 while grounded means an edge is
	/// close. If the ray misses entirely both flags keep their last values.
	/// </summary>
	void CheckFrontEdge () {
		
		if (moveAxis == "X")
			origin = transform.position + (Vector3.right * direction * col.radius * 1.7f) + (Vector3.up * 1.5f);
		else
			origin = transform.position + (Vector3.forward * direction * col.radius * 1.7f) + (Vector3.up * 1.5f);
		
		
	//	przed soba	
		if (Physics.Raycast (origin, -Vector3.up, out hit, 10f, finalMask)) {
			
			if (hit.distance > 2.5f && isOnGround) {
				isNearEdge = true;
			} else {
				isNearEdge = false;
			}			
			
			if (hit.distance <= 2.5f && isAfterEdgeAnimation) {
				isAfterEdgeAnimation = false;
			}
			
			
			Debug.DrawLine (origin, hit.point, Color.blue);
			distanceFromGroundFw = hit.distance;
		}
	}
	
	/// <summary>
	/// Three position nudges per step: step back 0.01 when closer than 0.4 and not sliding (layer
	/// 10 excepted), step 0.02 toward the wall while sliding farther than 0.23, and step back 0.01
	/// whenever closer than 0.22.
	/// </summary>
	void PushFromWall () {
		
		if (!pushToMinDist && !isFullOnWall && fwRayObjLayer != 10 && distanceFw < minDistFromWall) {
						
			if (moveAxis == "X")
				rigidbody.position = new Vector3 (rigidbody.position.x - 0.01f * direction, rigidbody.position.y, deltaZ);
			else
				rigidbody.position = new Vector3 (deltaX, rigidbody.position.y, rigidbody.position.z - 0.01f * direction);
		}
		
		if (pushToMinDist && distanceFw > minDistOnWall + 0.02f) {
			
			if (moveAxis == "X")
				rigidbody.position = new Vector3 (rigidbody.position.x + 0.02f * direction, rigidbody.position.y, deltaZ);
			else
				rigidbody.position = new Vector3 (deltaX, rigidbody.position.y, rigidbody.position.z + 0.02f * direction);
		}
		
		//	oddalenie od sciany jak jest za blisko
		if (distanceFw < minDistOnWall + 0.01f) {
			
			if (moveAxis == "X")
				rigidbody.position = new Vector3 (rigidbody.position.x - 0.01f * direction, rigidbody.position.y, deltaZ);
			else
				rigidbody.position = new Vector3 (deltaX, rigidbody.position.y, rigidbody.position.z - 0.01f * direction);
		}
	}
	
	/// <summary>
	/// Thrust velocity is 2 times thrustTime times speed, signed by direction and reversed for
	/// knock-back; it falls off linearly, so 0.9 s of thrust at speed 3 starts at 5.4. When thrust
	/// ends, the knock-back and hit flags are cleared.
	/// </summary>
	void ForceInJump () {
		if (thrustTime > 0f) {
			if (moveAxis == "X") {
				//	przyśpieszenie w przedzie
				rigidbody.velocity = new Vector3 (2f * thrustTime * speed * direction * BoolToDirection (!pushBackwards), rigidbody.velocity.y, 0f);
			} else {
				rigidbody.velocity = new Vector3 (0f, rigidbody.velocity.y, 2f * thrustTime * speed * direction * BoolToDirection (!pushBackwards));
			}
			
			thrustTime -= Time.fixedDeltaTime;
		} else {
			pushBackwards = false;
			isHit = false;
		}
	}
	
	/// <summary>
	/// Runs in Update on the wall flag and ground distance that FixedUpdate last set. The first
	/// step of falling next to a wall more than 1 above the ground arms secondJump; any other case
	/// disarms it.
	/// </summary>
	void checkWallSlide () {
		
		//	jak dystans do podloza wiekszy niz
		if (distanceFromGround > 1f) {
			
			//	jak poruszasz sie w dół i masz sciane przed soba
			if (rigidbody.velocity.y < 0 && isNearWall) {
				if (wallSlide == wallEnum.None) {
					//jesli jestes 1raz w takim stanie to naladuj skok turbo
					secondJump = true;
				}
				wallSlide = fw ? wallEnum.Right : wallEnum.Left;
			}else {
				secondJump = false;
				wallSlide = wallEnum.None;
			}
		} else {
			secondJump = false;
			wallSlide = wallEnum.None;
			
		}
	}
	
	/// <summary>
	/// Unparents the body, restores gravity and resets the Rope so it can't grab again for one
	/// second.
	/// </summary>
	public void ReleaseHangObj () {
		
		transform.parent = null;
		
		rigidbody.useGravity = true;
		
		isHanging = false;
		
		if (hangObj) {
			hangObj.transform.GetComponent<Rope> ().player = null;
			hangObj.transform.GetComponent<Rope> ().timeToGrab = 1f;
			hangObj.transform.GetComponent<Rope> ().inPosition = false;
			hangObj.transform.GetComponent<Rope> ().userInput = false;
			
			hangObj.transform.GetComponent<Rope> ().activated = false;
			hangObj.transform.GetComponent<Rope> ().movingDirection = 0;
			
		}
		
		hangObj = null;
		edgeFacing = edgeEnum.None;
	}
	
	/// <summary>
	/// Returns the absolute part of the normal along the travel axis: 1 for a wall facing the lane,
	/// 0 for flat floor.
	/// </summary>
	float GetHitAngle (Vector3 normal) {
		
		float angle = 0f;
		if (moveAxis == "X") {
			angle = Mathf.Abs (normal.x);
		} else {
			angle = Mathf.Abs (normal.z);
		}
		
		return angle;
	}
	
	int BoolToDirection (bool param) {
		return param ? 1 : -1;
	}
	
	#region DEBUG_AREA
	/// <summary>
	/// Formatting helpers for the text GetPlayerData logs.
	/// </summary>
	string BoolToString (bool param) {
		return param ? "true" : "false";
	}
	
	string Vec3ToString (Vector3 param) {
		return ("new Vector3 (" + param.x + "f, " + param.y + "f, " + param.z + "f)");
	}
	
	#endregion
	
	
	void StopHorizontalMovement () {
		rigidbody.velocity = new Vector3 (0.0f, rigidbody.velocity.y, 0.0f);
	}
	
	/// <summary>
	/// Sets a control lock that Update counts down; see the 1000 rule there.
	/// </summary>
	public void DisableControls (float sec) {
		disabledControls = true;
		timeToEnableControls = sec;
	}
	
	/// <summary>
	/// Only acts during thrust, replacing its velocity with the current input times speed and
	/// direction.
	/// </summary>
	public void moveLeft () {
		fw = false;
		if (thrustTime > 0) {
			if (moveAxis == "X") {
				rigidbody.velocity = new Vector3 (h * speed * direction, rigidbody.velocity.y, 0f);
			} else {
				rigidbody.velocity = new Vector3 (0f, rigidbody.velocity.y, h * speed * direction);
			}
		}
	}
	
	/// <summary>
	/// RopePosition is the swing angle divided by maxAngle when positive, otherwise by the negated
	/// minAngle, then signed by facing; angle 15 with maxAngle 30 while facing back gives -0.5.
	/// </summary>
	void setAnimatorValues () {
		animator.SetBool ("OnRope", isHanging && hangObj && !isOnEdge);
		
		if (hangObj && !isOnEdge) {
			float angle = hangObj.transform.GetComponent<Rope> ().currentAngle;
			float rope_angle = angle > 0 ? hangObj.transform.GetComponent<Rope> ().maxAngle : -hangObj.transform.GetComponent<Rope> ().minAngle;
			
			animator.SetFloat ("RopePosition", (angle / rope_angle) * BoolToDirection (fw));
		} else {
			animator.SetFloat ("RopePosition", 0f);
		}
		
		animator.SetBool ("InTunnel", isInTunnel);
	}
	
	public void SetEdgeFacing (bool param) {
		edgeFacing = param ? edgeEnum.Right : edgeEnum.Left;
	}
	
	void SetDirection () {
		direction = BoolToDirection (fw) * BoolToDirection (positiveDirection);
	}

	/// <summary>
	/// Excludes layers 2 and 14 and the layer named "enemy" from every ray. If no layer has that
	/// name, NameToLayer returns -1 and C# takes the shift count modulo 32, so bit 31 is excluded
	/// instead.
	/// </summary>
	void SetFinalMask ()
	{
		int ignoreRaycast = 1 << 2;
		int lavaLayer = 1 << 14;
	    int enemyLayer = 1 << LayerMask.NameToLayer("enemy");
		finalMask = ~(ignoreRaycast | lavaLayer | enemyLayer);
	}
	
	/// <summary>
	/// Compares positions along the active axis and inverts the result on a negative lane, so
	/// "left" means behind in lane terms.
	/// </summary>
	private bool IsLeftFromTarget (GameObject target) {
		bool left;
		
		if (moveAxis == "X") {
			left = transform.position.x < target.transform.position.x;
		} else {
			left = transform.position.z < target.transform.position.z;
		}

		return positiveDirection ? left : !left;
	}

	/// <summary>
	/// Slot 0 holds the start state used by resetPlayerData.
	/// </summary>
	void savePlayerData ()
	{
		int index = 0;
		
		if (Registry.playerData [index].Count == 0) {
			Registry.playerData [index].Clear ();
			Registry.playerData [index].Add ("position", transform.position);
			Registry.playerData [index].Add ("rotation", transform.eulerAngles);
			Registry.playerData [index].Add ("fw", fw);
			Registry.playerData [index].Add ("positiveDirection", positiveDirection);
			Registry.playerData [index].Add ("deltaX", deltaX);
			Registry.playerData [index].Add ("deltaZ", deltaZ);
			Registry.playerData [index].Add ("yRot", yRot);
			Registry.playerData [index].Add ("deltaAngle", deltaAngle);
			Registry.playerData [index].Add ("moveAxis", moveAxis);
		}
	}
	
	/// <summary>
	/// Restores slot 0 after dropping any rope; the camera is re-aimed once the body is not
	/// rotating.
	/// </summary>
	public void resetPlayerData ()
	{		
		int index = 0;

		if (hangObj) {
			ReleaseHangObj ();
		}
		
		transform.position = (Vector3)Registry.playerData [index] ["position"];
		transform.eulerAngles = (Vector3)Registry.playerData [index] ["rotation"];
		fw = (bool) Registry.playerData [index] ["fw"];
		positiveDirection = (bool) Registry.playerData [index] ["positiveDirection"];
		deltaX = (float) Registry.playerData [index] ["deltaX"];
		deltaZ = (float) Registry.playerData [index] ["deltaZ"];
		yRot = (float) Registry.playerData [index] ["yRot"];
		deltaAngle = (float) Registry.playerData [index] ["deltaAngle"];
		moveAxis = (string) Registry.playerData [index] ["moveAxis"];
		
		preparedToChangeCameraRotation = true;
	}
	
	public void SetPlayerData (int ind)
	{
		int index = ind;
		
		// Indexes at or beyond the list count only log a warning and leave the player where it is.
		if (index < Registry.playerData.Count) {
			
			Registry.activeSavePos = index;
			
			if (hangObj) {
				ReleaseHangObj ();
			}
			
			transform.position = (Vector3)Registry.playerData [index] ["position"];
			transform.eulerAngles = (Vector3)Registry.playerData [index] ["rotation"];
			fw = (bool) Registry.playerData [index] ["fw"];
			positiveDirection = (bool) Registry.playerData [index] ["positiveDirection"];
			deltaX = (float) Registry.playerData [index] ["deltaX"];
			deltaZ = (float) Registry.playerData [index] ["deltaZ"];
			yRot = (float) Registry.playerData [index] ["yRot"];
			deltaAngle = (float) Registry.playerData [index] ["deltaAngle"];
			moveAxis = (string) Registry.playerData [index] ["moveAxis"];
			
			preparedToChangeCameraRotation = true;
		} else {
			Debug.LogWarning ("No save data for \"" + index + "\" key.");
		}
	}
	
	/// <summary>
	/// Logs C# statements that rebuild the current state as a playerData entry.
	/// </summary>
	public void GetPlayerData ()
	{
		Debug.Log ("playerData[index].Clear ();\n\t\tplayerData[index].Add (\"position\", " + Vec3ToString (transform.position) + ");\n\t\tplayerData[index].Add (\"rotation\", " + Vec3ToString (transform.eulerAngles) + ");\n\t\tplayerData[index].Add (\"fw\", " + BoolToString (fw) + ");\n\t\tplayerData[index].Add (\"positiveDirection\", " + BoolToString (positiveDirection) + ");\n\t\tplayerData[index].Add (\"deltaX\", " + deltaX + "f);\n\t\tplayerData[index].Add (\"deltaZ\", " + deltaZ + "f);\n\t\tplayerData[index].Add (\"yRot\", " + yRot + "f);\n\t\tplayerData[index].Add (\"deltaAngle\", " + deltaAngle + "f);\n\t\tplayerData[index].Add (\"moveAxis\", \"" + moveAxis + "\");\n\n");
	}

	private void updateRegistry ()
	{
		Registry.playerMovementAxis = moveAxis;
		Registry.playerDirection = direction;
		// Runs at the end of each FixedUpdate, after the jump checks, so a gesture jump is
		// consumed once.
		InputData.jumpGesture = false;
	}

	public void show (bool param)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer> ();
		
		foreach (Renderer renderer in renderers) {
			renderer.enabled = param;
		}
	}

	/// <summary>
	/// Starts the gradual slowdown in Update from the current speed; a zero speed needs none.
	/// </summary>
	public void ResetEscalatorSpeed() {
		if (escalatorSpeed != 0f) {
			tmpEscalatorSpeed = escalatorSpeed;
			slowDownEscalatorSpeed = true;
		}
	}

#region AUDIO_METHODS
	public void PlayCoinAudio() {
		if (coinAudio) {

			PlayClipAtPnt (coinAudio, transform.position, Registry.COLLECT_COIN_AUDIO_VOLUME, CollectibleAudio.GI ().GetPitch ());
		}
	}
	public void PlayCoinAudioInMinigame() {
		AudioSource.PlayClipAtPoint (coinAudio, transform.position, Registry.COLLECT_COIN_AUDIO_VOLUME);
	}
	
	/// <summary>
	/// Plays the coin sound three times, 0.1 s apart.
	/// </summary>
	public void PlayCoinAudioInMinigame2() {
		Invoke("PlayClipAtPntWidhtDelay", 0f);
		Invoke("PlayClipAtPntWidhtDelay", 0.1f);
		Invoke("PlayClipAtPntWidhtDelay", 0.2f);
	}
	
	private void PlayClipAtPntWidhtDelay() {
		PlayClipAtPnt (coinAudio, transform.position, Registry.COLLECT_COIN_AUDIO_VOLUME, CollectibleAudio.GI ().GetPitch ());
	}

	public void PlayCardAudio() {
		if (cardAudio) {
			AudioSource.PlayClipAtPoint (cardAudio, transform.position);
		}
	}
	
	public void PlayKeyAudio() {
		if (keyAudio) {
			AudioSource.PlayClipAtPoint (keyAudio, transform.position);
		}
	}
	
	public void PlayOuchAudio() {
		if (ouchAudio) {
			AudioSource.PlayClipAtPoint (ouchAudio, transform.position);
		}
	}
	
	public void PlayBreakAudio() {
		if (breakAudio) {
			AudioSource.PlayClipAtPoint (breakAudio, transform.position, 0.5f);
		}
	}
	
	public void PlayPickAudio() {
		if (pickAudio) {
			AudioSource.PlayClipAtPoint (pickAudio, transform.position);
		}
	}
	
	public void PlayJumpAudio() {
		if (jumpAudio) {
			AudioSource.PlayClipAtPoint (jumpAudio, transform.position);
		}
	}
	
	public void PlayGroundAudio() {
		if (groundAudio) {
			AudioSource.PlayClipAtPoint (groundAudio, transform.position);
		}
	}

	/// <summary>
	/// Plays through a temporary object with its own pitch and destroys it after clip length
	/// divided by pitch, e.g. a 1 s clip at pitch 2 lasts 0.5 s.
	/// </summary>
	GameObject PlayClipAtPnt(AudioClip clip, Vector3 position, float volume, float pitch) {
		GameObject go = new GameObject ();
		go.transform.position = position;
		go.AddComponent<AudioSource> ();
		go.audio.pitch = pitch;
		go.audio.PlayOneShot (clip, volume);
		Destroy (go, clip.length / pitch);
		return go;
	}
#endregion

	/// <summary>
	/// Ignored while a hit is still in progress. On the ground it adds an upward impulse of
	/// JumpHeight times 9.8, halved for a "Bee" target, and none in the air; facing the target sets
	/// knock-back, and thrustTime 1 lets ForceInJump carry it. dependTarget, from the base class,
	/// is cleared either way.
	/// </summary>
	public void Hit () {
		if (!isHit) {

			ReleaseHangObj ();

			rigidbody.velocity = Vector3.zero;
			float hit_force = isOnGround ? 9.8f : 0f;
			if (dependTarget.tag == "Bee")
				hit_force /= 2f;

			bool isLeft = IsLeftFromTarget (dependTarget);

			if (isLeft && fw || !isLeft && !fw)
				pushBackwards = true;

			rigidbody.AddForce (Vector3.up * JumpHeight * hit_force);
			animator.SetBool ("IsHit", true);

			isHit = true;
			
			is_hit_current_frame = IS_HIT_FRAMES_COUNT;
			thrustTime = 1f;
			
			PlayOuchAudio ();
			
			if (Registry.dropCoin.GetComponent<Coin> ()) {
				Registry.dropCoin.GetComponent<Coin> ().Drop (isLeft);
			}
			
		}
		
		dependTarget = null;
	}
	
	/// <summary>
	/// Update will not lift the control lock while isDizzy is set, so controls stay off until
	/// DizzyOff.
	/// </summary>
	public void DizzyOn () {
		isDizzy = true;
		animator.SetBool ("IsDizzy", true);
		disabledControls = true;
	}

	public void DizzyOff () {
		isDizzy = false;
		animator.SetBool ("IsDizzy", false);
		disabledControls = false;
	}
	
	#region JOYSTICK_CONTROLLER
	/// <summary>
	/// Hold time is reset each call so a released button stops contributing; mouse hold time alone
	/// also counts as input.
	/// </summary>
	private bool LeftInputActivated() {
		bool inputActivated = false;
		
		leftBtnHoldTime = 0f;
		
		VCButtonBase leftBtn = VCButtonBase.GetInstance("Left");
		if (leftBtn && leftBtn.HoldTime > 0f) {
			leftBtnHoldTime = leftBtn.HoldTime;
			inputActivated = true;
		}
		
		if (leftSideHoldTime > 0f) {
			inputActivated = true;
		}
		
		return inputActivated;
	}
	
	private bool RightInputActivated() {
		bool inputActivated = false;
		
		rightBtnHoldTime = 0f;  
		
		VCButtonBase rightBtn = VCButtonBase.GetInstance("Right");
		if (rightBtn && rightBtn.HoldTime > 0f) {
			rightBtnHoldTime = rightBtn.HoldTime;
			inputActivated = true;
		}
		
		if (rightSideHoldTime > 0f) {
			inputActivated = true;
		}
		
		return inputActivated;
	}
	#endregion
	
	#region GESTURE_CONTROLLER
	public void SetThrow (bool throwState) {
		animator.SetBool ("Throw", throwState);
	}
		
	/// <summary>
	/// Starts a gesture move of goTime seconds, ramped up by FixedUpdate from zero elapsed time.
	/// </summary>
	public void GoLeft (float goTime) {
		goLeft = goTime;
		goLeftTime = 0f;
		goRight = 0f;
		goRightTime = 0f;
	}
	
	public void GoRight (float goTime) {
		goRight = goTime;
		goRightTime = 0f;
		goLeftTime = 0f;
	}
	
	/// <summary>
	/// Gesture moves only count down in the air; on landing both are cancelled.
	/// </summary>
	private void GoWithGestures () {
		if (!inAir) {
			goLeft = 0f;
			goRight = 0f;
			return;			
		}
		
		if (goLeft > 0f) {
			goLeft -= Time.fixedDeltaTime;
			goLeftTime += Time.fixedDeltaTime;
		} else if (goLeft < 0f) {
			goLeft = 0f;
		}
		
		if (goRight > 0f) {
			goRight -= Time.fixedDeltaTime;
			goRightTime += Time.fixedDeltaTime;
		} else if (goRight < 0f) {
			goRight = 0f;
		}
	}
	#endregion
}
