/*
 * Drives a player character that runs along one world axis at a time, X or Z, with the other
 * horizontal coordinate pinned. Each FixedUpdate reads horizontal input from several sources, sets
 * velocity along the active axis, handles jumps, rope and edge hanging, and casts rays down, ahead
 * and behind to track ground, walls, edges and boxes. It then pushes these flags to the Animator
 * and publishes the axis and direction to the static Registry. Update turns the character through
 * iTween callbacks, counts down control lockout and hit frames, and eases off escalator speed.
 * Update reads the h stored by the previous FixedUpdate, and the axis-change methods rewrite the
 * deltaX/deltaZ values that CorrectPosInHAxis enforces every physics step.
 */
using UnityEngine;

/// <summary>
/// Start reads the Animator and CapsuleCollider with GetComponent and uses them without null
/// checks, so these attributes must keep those components present.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]

public class BotCtrl : CallaNixObject
{
	/// <summary>
	/// Which side a grabbed edge faces. SetEdgeFacing sets it and ReleaseHangObj clears it to None;
	/// FixedUpdate compares it with h to choose between dropping off and climbing up.
	/// </summary>
	public enum edgeEnum 
	{
		Right,
		Left,
		None
	}

	/// <summary>
	/// Written by checkWallSlide: the facing side while sliding down a wall, otherwise None.
	/// </summary>
	private enum wallEnum
	{
		Right,
		Left,
		None
	}

	public float DirectionDampTime = 0.15f;

	public float AnimSpeed = 1.2f;
	public float MoveSpeed = 0.5f;
	public float rotSpeed = 90.0f;
	public float JumpHeight = 70.0f;

	/// <summary>
	/// Facing flag. It is combined with positiveDirection into direction, and it picks a yaw of 0
	/// or 180 plus deltaAngle and directionAngle.
	/// </summary>
	public bool fw = true;
	/// <summary>
	/// Every branch tests only for "X", so any other value behaves as the Z axis.
	/// </summary>
	public string moveAxis = "Z";
	/// <summary>
	/// When false, movement along the axis is negated and directionAngle adds 180 to the yaw.
	/// </summary>
	public bool positiveDirection = true;
	/// <summary>
	/// StopNearWall overwrites this every physics step from defaultSpeed, so set defaultSpeed to
	/// change run speed at runtime.
	/// </summary>
	public float speed = 3.0f;
	/// <summary>
	/// Duration in seconds of the iTween turn started in Update.
	/// </summary>
	private float flipSpeed = 0.3f;

	/// <summary>
	/// Forward hits closer than this minus 0.05 stop horizontal motion, and PushFromWall nudges the
	/// body away while the front or back distance is below it.
	/// </summary>
	private float minDistFromWall = 1.4f;
	
	private wallEnum wallSlide = wallEnum.None;
	public edgeEnum edgeFacing = edgeEnum.None;

	/// <summary>
	/// FixedUpdate clamps downward velocity to this value.
	/// </summary>
	public float minVelocityY = -10f;
	/// <summary>
	/// Set to -1 when the forward ray hits nothing. The back ray uses the same convention.
	/// </summary>
	public int fwRayObjLayer = -1;
	public int backRayObjLayer = -1;

	public float SPEED_IN_WATER = 0.5f;

	/// <summary>
	/// These distances are reported when a ray finds nothing within its 10-unit range.
	/// </summary>
	private const float DEFAULT_DISTANCE_FW = 5.0f;
	private const float DEFAULT_DISTANCE_BK = 5.0f;	

	/// <summary>
	/// Only the height is applied, in Start.
	/// </summary>
	private const float COLL_HEIGHT = 3.8f;
	private const float COLL_RADIUS = 0.82f;	
	private const float COLL_CENTER_Y = 1.86f;
	private const float COLL_CENTER_Z = 0.5f;	

	/// <summary>
	/// Multiplier on defaultSpeed while a box is within 0.45 ahead: 3 × 0.375 = 1.125, doubled to
	/// 2.25 when the box is on layer 16.
	/// </summary>
	private const float SPEED_NEAR_BOX = 0.375f;

	/// <summary>
	/// Hit sets the counter to 3 and Update decrements it, so the IsHit animator flag stays set for
	/// three Updates and is cleared on the fourth.
	/// </summary>
	private const int IS_HIT_FRAMES_COUNT = 3;

	/// <summary>
	/// Start sets groundAudioDelay to this value, so no landing sound plays in the first second,
	/// and after each landing sound another can follow only once the delay has run out.
	/// </summary>
	private const float GROUND_AUDIO_DELAY = 1;

	/// <summary>
	/// waitForNextJumpTime becomes jumpDelay plus this value, and a new jump force is only queued
	/// once that counter is back at exactly 0.
	/// </summary>
	private const float MIN_INTERVAL_BETWEEN_JUMPS = 0.5f;

	/// <summary>
	/// PushFromWall pulls toward the wall until distanceFw is at most 0.23, and backs off whenever
	/// it is under 0.22.
	/// </summary>
	private float minDistOnWall = 0.21f;

	private float coinPitch = 1.0f;
	
	[System.NonSerialized]
	protected Animator animator;

	public int id;	


	public bool AudioInWater;

	//Capsule collider component
	private CapsuleCollider col;



	/// <summary>
	/// Horizontal input. It is normally between -1 and 1, but endless-run mode writes 2 and
	/// Settings.goSpeed can write any value. Update reads it one physics step late to decide
	/// turning.
	/// </summary>
	private float h;
	/// <summary>
	/// Overwritten with |h| after input is gathered. It drives the animator Speed and the footstep
	/// volume.
	/// </summary>
	public float v;
	/// <summary>
	/// Stick Y, updated only when the stick is read. Any value above 0.5 counts as a jump press.
	/// </summary>
	private float v_stick;
	/// <summary>
	/// Last button- or gesture-driven h. Once input stops it decays by 3 × fixedDeltaTime per step:
	/// from 1 at 0.02 s per step it reaches 0 on the 17th step.
	/// </summary>
	private float h_buffer;	
	private bool checkBuffer;
	
	private AnimatorStateInfo baseCurrentState;
	private AnimatorStateInfo baseNextState;
	private AnimatorStateInfo otherMovesCurrentState;

	public float jumpDelay;
	public bool useCurves;
	
	private Transform grabbableObj;
	private bool flip_fw = false;

	
	/// <summary>
	/// Pinned X coordinate while moving along Z. deltaZ is the pinned Z while moving along X.
	/// </summary>
	[HideInInspector]
	public float deltaX;
	[HideInInspector]
	public float deltaZ;
	/// <summary>
	/// Current yaw. During a turn the iTween update callback writes it; otherwise FixedUpdate
	/// recomputes it from fw.
	/// </summary>
	public float yRot;
	/// <summary>
	/// True between the iTween start and complete callbacks. While it is true, Update starts no new
	/// turn and FixedUpdate leaves the yaw alone.
	/// </summary>
	[HideInInspector]
	public bool isRotating = false;
	[HideInInspector]
	public float fromAngle;
	[HideInInspector]
	public float toAngle;
	/// <summary>
	/// 90 while moving along X, 0 along Z.
	/// </summary>
	public float deltaAngle = 0.0f;
	/// <summary>
	/// +1 or -1, the world-space sign of ahead on the active axis: fw false with positiveDirection
	/// true gives -1.
	/// </summary>
	public int direction;
	private float directionAngle;
	/// <summary>
	/// Set by axis changes and save restores. It is consumed in the first FixedUpdate with no turn
	/// in progress, which snaps the camera behind the character.
	/// </summary>
	private bool preparedToChangeCameraRotation = false;
	
	public bool disabledControls = false;
	/// <summary>
	/// Update counts this down only while it is between 0 and 1000, so a value of 1000 or more
	/// keeps controls locked until something else clears them. A dizzy state also keeps them locked
	/// when the timer reaches 0.
	/// </summary>
	public float timeToEnableControls = 0.0f;
	
	/// <summary>
	/// Base run speed, captured from speed in Start.
	/// </summary>
	[HideInInspector]
	public float defaultSpeed;

	public bool useAnalogJoystick = false;
	public bool usePlatformerControls = false;
	
	/// <summary>
	/// Physics steps spent in the air. A ground jump press leaves it at 0 for that step and raises
	/// it to 1, so the jump force is queued on the following step when count == 1. Setting it to 2
	/// skips that path.
	/// </summary>
	public int count;
	private RaycastHit hit;
	private RaycastHit hit_fw;
	/// <summary>
	/// Set only by a jump press and cleared only when ground lies within 2.5 of the ray origin and
	/// tim exceeds 0.2. Walking off a ledge leaves it false, and isOnGround covers that case.
	/// </summary>
	public bool inAir = false;
	private float tim;
	private bool enableTimer = false;
	
	/// <summary>
	/// Shared ray origin, rewritten before each cast.
	/// </summary>
	private Vector3 origin;
	
	/// <summary>
	/// Read by checkWallSlide in Update, so it holds the value from the last FixedUpdate.
	/// </summary>
	public float distanceFromGround;
	public float distanceFromGroundFw;
	
	public float distanceFw = DEFAULT_DISTANCE_FW;
	public float distanceBk = DEFAULT_DISTANCE_BK;
	
	/// <summary>
	/// |normal| component along the active axis of the forward hit. Values above 0.55 count as a
	/// wall.
	/// </summary>
	private float hitAngle;	
	private float groundAngle;
	
	/// <summary>
	/// While positive, ForceInJump supplies the horizontal velocity instead of input, and Update
	/// does not turn from input. It decays by fixedDeltaTime each step.
	/// </summary>
	[HideInInspector]
	public float thrustTime;
	/// <summary>
	/// checkWallSlide clears this unless a wall slide was already under way in the previous Update,
	/// so a true value survives only while sliding down a wall.
	/// </summary>
	public bool secondJump;

	
	
	private bool pushToMinDist;	


	
	/// <summary>
	/// Added to h before scaling: h 0, escalatorSpeed 0.5 and speed 3 give 1.5 units/s along the
	/// axis, times axisDirection.
	/// </summary>
	[HideInInspector]
	public float escalatorSpeed;
	
	[HideInInspector]
	public bool slowDownEscalatorSpeed;
	
	/// <summary>
	/// Escalator speed captured by ResetEscalatorSpeed. Update subtracts it per second, so easing
	/// to zero takes about one second.
	/// </summary>
	private float tmpEscalatorSpeed;
	
	private bool isFullOnWall = false;

	private float colRadius;


	private bool isNearEdge;

	/// <summary>
	/// Set when the animator enters Base.prie_krasto and cleared once the front ray finds ground
	/// within 2.5. It keeps NearEdge from firing again in the meantime.
	/// </summary>
	private bool isAfterEdgeAnimation;
	
	private bool isOnGround;
	private bool isNearWall;
	public bool isNearBox;
	
	public bool isOnEdge;

	[HideInInspector]
	public bool isHanging = false;	
	
	/// <summary>
	/// Expected to carry a Rope component. A tag of "edge" makes FixedUpdate treat the hang as an
	/// edge grab.
	/// </summary>
	public Transform hangObj;

	public bool isInTunnel = false;

	public bool isInWater = false;

	/// <summary>
	/// Vertical velocity after the minVelocityY clamp.
	/// </summary>
	public float velocityY;

	/// <summary>
	/// When the Jump bool is found set with this at 0, it becomes 2. FixedUpdate then counts down
	/// and clears Jump at 0, two steps later, unless something sets Jump again.
	/// </summary>
	private int jumpFrames = 0;

	public string fwRayObjTag;
	public string backRayObjTag;

	private int finalMask;
	
	private GameObject smoke;
	private ParticleSystem smokePS;	

	private int is_hit_current_frame = 0;
	/// <summary>
	/// Set by Hit when the character faces the source. It reverses the ForceInJump thrust and makes
	/// an axis change request a turn. It is cleared when the thrust ends.
	/// </summary>
	private bool pushBackwards;

	/// <summary>
	/// Blocks new jumps and repeated Hit calls. ForceInJump clears it on any step without thrust,
	/// so a hit lasts about one second.
	/// </summary>
	public bool isHit;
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
	public AudioClip attack;
	public AudioClip RunaudioGround;
	public AudioClip RunaudioWater;

	private float groundAudioDelay;

	/// <summary>
	/// Refreshed on every call of LeftInputActivated. rightBtnHoldTime works the same way in
	/// RightInputActivated.
	/// </summary>
	private float leftBtnHoldTime = 0;
	private float rightBtnHoldTime = 0;

	/// <summary>
	/// Editor-only mouse hold time on the left or right half of the screen. Both are zeroed while
	/// Registry.showControls is true.
	/// </summary>
	public float leftSideHoldTime = 0;
	public float rightSideHoldTime = 0;

	/// <summary>
	/// goLeft and goRight hold the remaining gesture push time, and goLeftTime and goRightTime the
	/// elapsed time. h ramps at 2 per second, reaching full strength after 0.5 s.
	/// </summary>
	private float goRight = 0;
	private float goRightTime = 0;

	private float goLeft = 0;
	private float goLeftTime = 0;

	public PlayOnUI playOnCntr;

	/// <summary>
	/// Registers command names matching the public Hit, DizzyOn and DizzyOff methods. It forces the
	/// Player tag, computes direction and the ray mask, and looks up a PlayOnUI under "UI Root
	/// (2D)/Camera"; if either object is missing, playOnCntr is left as it was.
	/// </summary>
	private void Awake()
	{
		commandsArray = new string[] {
			"Hit",
			"DizzyOn",
			"DizzyOff"
		};

		//Making sure the tag of the gameObject is "Player" 
		if( gameObject.tag != "Player" )
		{
			gameObject.tag = "Player";
		}

		SetDirection( );
		
		SetFinalMask( );	

		distanceFw = DEFAULT_DISTANCE_FW;
		distanceBk = DEFAULT_DISTANCE_BK;		

		GameObject ui11 = GameObject.Find( "UI Root (2D)/Camera" );
		if( ui11 )
		{
			Transform tr = ui11.transform.FindChild( "PlayOn (C)" );
			if( tr )
			{
				playOnCntr = tr.GetComponent< PlayOnUI >();
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Runs after Awake. It gives animator layer 1 full weight when it exists, pins the
		// off-axis coordinate to the spawn position, and writes save slot 0 only if that slot is
		// empty.
		animator = GetComponent<Animator> ();
		animator.speed = AnimSpeed;
		if (animator.layerCount >= 2)
		{
			animator.SetLayerWeight(1,1);			
		}
		
		col = GetComponent<CapsuleCollider>();

		colRadius = col.radius;

		col.height = COLL_HEIGHT;
		
		deltaX = transform.position.x;
		deltaZ = transform.position.z;
		
		defaultSpeed = speed;
		
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		
		deltaAngle = (moveAxis == "X") ? 90.0f : 0.0f;
		
		savePlayerData( );

		updateRegistry();

		groundAudioDelay = GROUND_AUDIO_DELAY;

		if( audio )
		{
			audio.pitch = Settings.FOOTSTEPS_PITCH;
		}		

		if( useCameraOffset )
		{
			Camera.main.GetComponent< CameraController >( ).useOffset = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{		
		// Turns around when the last h points against the facing while no thrust is active, or
		// when flip_fw requests a turn. h comes from the previous FixedUpdate.
		if( ( h > 0 && fw == false && thrustTime <= 0 ) || 
		    ( flip_fw == true && fw == false ) )
		{
			fw = true;
			if( isRotating == false )
			{
				fromAngle = yRot;
				// With positiveDirection false, adding 360 makes the turn to forward a decreasing
				// sweep, as it is with positiveDirection true. Along Z: from 0 + 360 = 360 down to
				// 180.
				if( positiveDirection == false && fw == true )
				{
					fromAngle += 360; 
				}
				toAngle = 0.0f + deltaAngle + directionAngle;
                iTween.ValueTo( gameObject, iTween.Hash( "from", fromAngle, "to",toAngle, "time", flipSpeed, "onstart", "startToValue", "oncomplete", "completeToValue", "onupdate", "updateToValue" ) );                
			}
			Registry.returnActiveAxis();
			flip_fw = false;
		}
		else if( ( h < 0 && fw == true && thrustTime <= 0 ) || 
				 ( flip_fw == true && fw == true ) )
		{
			fw = false;
			if( isRotating == false )
			{
				fromAngle = yRot;
				if( positiveDirection == false && fw == true )
				{
					fromAngle += 360; 
				}
				toAngle = 180.0f + deltaAngle + directionAngle;
                iTween.ValueTo( gameObject, iTween.Hash( "from", fromAngle, "to",toAngle, "time", flipSpeed, "onstart", "startToValue", "oncomplete", "completeToValue", "onupdate", "updateToValue" ) );                
			}
			Registry.returnActiveAxis();
			flip_fw = false;
		}
		
		checkWallSlide();		

		// Countdown of timed control lockout; see timeToEnableControls for the 1000 ceiling.
		if( timeToEnableControls > 0 && timeToEnableControls < 1000 )
		{
			timeToEnableControls -= Time.deltaTime;
		}
		else if( timeToEnableControls <= 0 )
		{
			timeToEnableControls = 0;
			if( isDizzy == false )
			{
				disabledControls = false;
			}
		}		

		if( is_hit_current_frame > 0 )
		{
			if( is_hit_current_frame == IS_HIT_FRAMES_COUNT - 1 )
			{
				Debug.Log( "Player velocity = " + rigidbody.velocity.y.ToString( "F6" ) );
			}
			is_hit_current_frame --;
		}
		else
		{
			animator.SetBool( "IsHit", false );
		}

		// Editor fallback for touch: holding the mouse on one half of the screen accumulates hold
		// time for that side and zeroes the other.
		if( Application.isEditor && Registry.showControls == false )
		{
			if( Input.GetMouseButton( 0 ) )
			{
				if( Input.mousePosition.x < Screen.width * 0.5f )
				{
					leftSideHoldTime += Time.deltaTime;
					rightSideHoldTime = 0;
				}
				else
				{
					leftSideHoldTime = 0;
					rightSideHoldTime += Time.deltaTime;
				}
			}
			if( Input.GetMouseButtonUp( 0 ) )
			{
				leftSideHoldTime = 0;
				rightSideHoldTime = 0;
			}
		}

		if( Registry.showControls == true )
		{
			leftSideHoldTime = 0;
			rightSideHoldTime = 0;
		}
		
		// Easing: escalatorSpeed 2 drops by 2 per second, and a step that would cross zero snaps
		// it to 0 and stops the easing.
		if( slowDownEscalatorSpeed )
		{
			bool isPositive = tmpEscalatorSpeed > 0;
			float tempEscSpeed = escalatorSpeed -= tmpEscalatorSpeed * Time.deltaTime;
			if( ( tempEscSpeed < 0 && isPositive ) || 
			    ( tempEscSpeed > 0 && isPositive == false ) )
			{
				escalatorSpeed = 0;
				slowDownEscalatorSpeed = false;
			}
			else
			{
				escalatorSpeed = tempEscSpeed;
			}
		}
	}
	
	private Vector3 jForce;
	private float jDelay;
	
	public float waitForNextJumpTime;
	
	public bool useCameraOffset;
	private float camPosOffset;
	private float prev_h;

	/// <summary>
	/// One physics step. In order: input, axis velocity or rope control, jump handling, ground ray
	/// and landing audio, off-axis pinning, yaw, animator flags, thrust, wall and edge rays, wall
	/// push-off, the fall clamp, gestures, footsteps, and the camera offset.
	/// </summary>
	void FixedUpdate()
	{		
		// Recomputed first so every ray this step uses the current facing.
		SetDirection( );

		float inputDirection = BoolToDirection( fw );
		float axisDirection = BoolToDirection( positiveDirection );

		float jumpHeight = 0;	


		VCButtonBase vbtn1 = VCButtonBase.GetInstance( "A" );
		VCAnalogJoystickBase stick = VCAnalogJoystickBase.GetInstance( "stick" );

		h = Input.GetAxis( "Horizontal" );
		v = Input.GetAxis( "Vertical" );
		// The stick is read only when the keyboard axes are idle. Its X is doubled and clamped, so
		// 0.3 deflection gives h 0.6.
		if( h == 0 && v == 0 && stick )
		{
			h = stick.AxisX;
			v = stick.AxisY;
			h *= 2f;
			h = Mathf.Clamp( h, - 1f, 1f );
			Debug.Log( "h=" + h );

			v_stick = v;
		}

		if( h != 0 )
		{
			h_buffer = 0;
		}

		bool leftActivated = false;
		// Button h grows with hold time: 0.25 s gives 0.5, full after 0.5 s. Right is evaluated
		// second, so it wins if both sides are held.
		if( LeftInputActivated() )
		{
			h = - Mathf.Clamp( Mathf.Max( leftBtnHoldTime, leftSideHoldTime ) * 2, 0, 1 );
			h_buffer = h;
			checkBuffer = false;
			leftActivated = true;
		}
		else
		{
			checkBuffer = true;
		}
		
		if( RightInputActivated() )
		{
			h = Mathf.Clamp( Mathf.Max( rightBtnHoldTime, rightSideHoldTime ) * 2, 0, 1 );
			h_buffer = h;
			checkBuffer = false;
		}
		else
		{
			// The buffer decays only when neither side is active.
			checkBuffer = true && leftActivated == false;
		}
		leftActivated = false;

		// Gesture pushes override button input. On the first step after GoLeft or GoRight the
		// elapsed time is still 0, so h ramps from the next step.
		if( goLeft > 0 )
		{
			if( goLeftTime > 0 )
			{
				h = - Mathf.Clamp( goLeftTime * 2, 0, 1 );
				h_buffer = h;
				checkBuffer = false;
				leftActivated = true;
			}
			else
			{
				checkBuffer = true;
			}
		}

		if( goRight > 0 )
		{
			if( goRightTime > 0 )
			{
				h = Mathf.Clamp( goRightTime * 2, 0, 1 );
				h_buffer = h;
				checkBuffer = false;
			}
			else
			{
				checkBuffer = true && leftActivated == false;
			}
		}

		if( checkBuffer == true && h_buffer != 0 )
		{
			if( Mathf.Abs( h_buffer ) < Time.fixedDeltaTime * 3 )
			{
				h_buffer = 0;
			}
			else
			{
				h_buffer -= ( h_buffer > 0 ? Time.fixedDeltaTime * 3 : - Time.fixedDeltaTime * 3 );	
			}
			h = h_buffer;
		}

		if( disabledControls )
		{
			h = v = 0;
		}

		directionAngle = ( positiveDirection ? 0 : 180 );

		// These overrides come after the disabledControls check, so they still move the character
		// while controls are locked.
		if( Settings.endlessRun )
		{
			h = 2f;
		}

		if( Settings.goSpeed != 0 )
		{
			h = Settings.goSpeed;
		}
		
		v = Mathf.Abs( h );
		
		if( jumpFrames > 0 )
		{
			jumpFrames --;
		}
		
		if( jumpFrames == 0 )
		{
			animator.SetBool( "Jump", false );
		}
		
		
		// Off-axis velocity is zeroed. With h 1, speed 3 and axisDirection -1 the result is -3
		// units/s along the axis.
		if( thrustTime <= 0 && isHanging == false )
		{
			if( moveAxis == "X" )
			{	
				rigidbody.velocity = new Vector3( ( h + escalatorSpeed ) * speed * axisDirection, rigidbody.velocity.y, 0 );			
			}
			else
			{	
				rigidbody.velocity = new Vector3( 0, rigidbody.velocity.y, ( h + escalatorSpeed ) * speed * axisDirection );									
			}
		}
		else if( isHanging == true && hangObj )
		{			
			if( thrustTime > 0 )
			{
				thrustTime = 0;			
			}

			if( h != 0 )
			{
				hangObj.transform.GetComponent< Rope >( ).movingDirection = ( h > 0 ? 1 : -1 );
			}
			else
			{
				hangObj.transform.GetComponent< Rope >( ).movingDirection = 0;
			}
			hangObj.transform.GetComponent< Rope >( ).userInput = ( h == 0 ? false : true );
		}
		
		if( Input.GetButtonDown( "Jump" ) || 
										v_stick > 0.5f || 
		    							InputData.jumpGesture ||
		    							( vbtn1 && vbtn1.PressBeganThisFrame ) )
		{
			// Jumping off a rope releases it and sets count to 2, so the count == 1 path below
			// does not queue a second jump.
			if( isHanging )
			{
				ReleaseHangObj();
				jumpHeight = 9.8f;
				count = 2;
			}
		}
		
		animator.SetBool( "ClimbUp", false );
		
		if( isOnEdge )
		{
			// On an edge, pushing away harder than 0.5 drops off, while pushing toward the edge
			// side by more than 0.1 climbs with a smaller 7.35 impulse.
			if( h < -0.5f && edgeFacing == edgeEnum.Right || 
			    h > 0.5f && edgeFacing == edgeEnum.Left )
			{
				if( isHanging )
				{
					ReleaseHangObj();
				}
			}

			if( h > 0.1f && edgeFacing == edgeEnum.Right || 
			    h < -0.1f && edgeFacing == edgeEnum.Left )
			{
				if( isHanging )
				{
					ReleaseHangObj();
					animator.SetBool( "ClimbUp", true );
					jumpHeight = 7.35f;
					count = 2;
				}
			}
		}
		
		// A ground press only marks the jump start; the force comes through count == 1 on the next
		// step, as traced at count.
		if( ( Input.GetButtonDown( "Jump" ) || 
									 v_stick > 0.5f ||
										InputData.jumpGesture ||
									 ( vbtn1 && vbtn1.PressBeganThisFrame ) ) && 
									 inAir == false )
		{
			if( Registry._debug ) 
			{
				Debug.Log( "Jump! > " + count );
			}
			inAir = true;
			enableTimer = true;
		}
		else if( ( Input.GetButtonDown( "Jump" ) || 
											 v_stick > 0.5f ||
										InputData.jumpGesture ||
											 ( vbtn1 && vbtn1.PressBeganThisFrame ) ) && 
											     inAir == true )
		{
			// A wall jump sets count to 1 in this same step, so the force below is queued now, and
			// it starts a 0.9 s thrust plus a turn away from the wall.
			if( isNearWall == true && secondJump == true )
			{
				count = 1;
				flip_fw = true;
				thrustTime = 0.9f;
			}
		}
		
		if( count == 1 && isInTunnel == false )
		{
			if( secondJump == true )
			{
				Debug.LogWarning( "secondJump=" + secondJump );
				animator.SetBool( "SecondJump", true );
				jumpHeight = 9.8f;

				secondJump = false;
			}
			else
			{
				jumpHeight = 9.8f;
			}

			animator.SetBool( "Jump", true );
		}
		else
		{
			animator.SetBool( "SecondJump", false );
		}
		
		// The force is JumpHeight × jumpHeight: 70 × 9.8 = 686 for a jump, 70 × 7.35 = 514.5 for a
		// climb. CancelInvoke keeps at most one delayed jump pending.
		if( jumpHeight > 0 && 
		    isHit == false && 
		    isDizzy == false && 
		    disabledControls == false &&
		    waitForNextJumpTime == 0 )
		{
			jForce = Vector3.up * JumpHeight * jumpHeight;
			jDelay = jumpDelay;
			CancelInvoke( "JumpAfterDelay" );
			Invoke( "JumpAfterDelay", jumpDelay );

			waitForNextJumpTime = jumpDelay + MIN_INTERVAL_BETWEEN_JUMPS;
			Debug.LogWarning( "waitForNextJumpTime=" + waitForNextJumpTime + " > " + Time.time );

			animator.SetBool( "Jump", true );
			PlayJumpAudio( );
		}

		// The gate above needs exactly 0, so the counter is snapped to 0 on the first step it is
		// no longer positive.
		if( waitForNextJumpTime > 0 )
		{
			waitForNextJumpTime -= Time.fixedDeltaTime;		
		}
		else
		{
			waitForNextJumpTime = 0;
		}

		if( inAir )
		{
			count ++;
		}
		else
		{
			// Landed: clear drag and wall-related state.
			count = 0;
			
			rigidbody.drag = 0;
			animator.SetBool( "OnWall", false );

			pushToMinDist = false;
			isFullOnWall = false;
		}
		
		// Ground ray starting 0.7 collider radii ahead and 1.5 up, cast 10 units down. A hit
		// within 2.5 means ground no more than 1 unit below the feet.
		bool isWasGround = isOnGround;
		if( moveAxis == "X" )
		{
			origin = transform.position + Vector3.right * direction * col.radius * 0.7f + Vector3.up * 1.5f;
		}
		else
		{
			origin = transform.position + Vector3.forward * direction * col.radius * 0.7f + Vector3.up * 1.5f;
		}
		if( Physics.Raycast( origin, -Vector3.up, out hit, 10f, finalMask ) == true )
		{
			if( hit.distance < 2.5f && tim > 0.2f )
			{
				inAir = false;
				enableTimer = false;
			}

			Debug.DrawLine( origin, hit.point, Color.red );
			
			if( hit.distance < 2.5f && isOnGround == false )
			{
				isOnGround = true;
			}
			else if( hit.distance >= 2.5f && isOnGround == true )
			{
				isOnGround = false;
			}			
			
			// While a delayed jump is pending, the character already reports off-ground.
			if( jDelay > 0 )
			{
				isOnGround = false;
			}

			if( hit.collider.CompareTag( "Water" ) )
			{
				AudioInWater = true;
			}
			else
			{
				AudioInWater = false;
			}
			
			distanceFromGround = hit.distance;
			
			if( inAir == true )
			{
				groundAngle = 0;
			}
			else
			{
				// GetHitAngle of a flat floor is 0. A normal of (0.6, 0.8, 0) on the X axis gives
				// 60.
				groundAngle = GetHitAngle( hit.normal ) * 100;
			}
		}
		else
		{
			isOnGround = false;
			groundAngle = 90;
		}

		animator.SetBool( "OnGround", isOnGround );

		// The landing sound needs the off-to-on transition plus an elapsed delay.
		if( isOnGround == true && isWasGround == false && groundAudioDelay == 0 )
		{
			PlayGroundAudio( );
			groundAudioDelay = GROUND_AUDIO_DELAY;
		}
		
		if( groundAudioDelay > 0 )
		{
			groundAudioDelay -= Time.fixedDeltaTime;
		}
		else
		{
			groundAudioDelay = 0;
		}

		if( enableTimer == true )
		{
			tim += Time.deltaTime;
		}
		else
		{
			tim = 0;
		}
		
		CorrectPosInHAxis( );
		
		// The highest yaw is 180 + 90 + 180 = 450, so one subtraction of 360 is enough.
		if( isRotating == false )
		{
			if( fw )
			{
				yRot = 0.0f + deltaAngle + directionAngle;
			}
			else
			{
				yRot = 180.0f + deltaAngle + directionAngle;
			}
			
			if( yRot >= 360 )
			{
				yRot -= 360;
			}
			
			transform.eulerAngles = new Vector3( 0, yRot, 0 );
			
			if( preparedToChangeCameraRotation )
			{
				Camera.main.GetComponent< CameraController >( ).changeRotation = true;
				Camera.main.GetComponent< CameraController >( ).ForceRotateBehindTarget( );
				preparedToChangeCameraRotation = false;
			}
		}
		
		if( animator )
		{
			// In water the animated speed is capped at 0.4, whatever the input.
			if( isInWater )
			{
				animator.SetFloat( "Speed", Mathf.Clamp( v, 0, 0.4f ) );
			}
			else
			{
				animator.SetFloat( "Speed", v );
			}
			animator.SetFloat( "Direction", ( fw == true ? 1 : -1 ) );
			
			baseCurrentState = animator.GetCurrentAnimatorStateInfo(0);
			baseNextState = animator.GetNextAnimatorStateInfo(0);
			
			if (animator.layerCount >= 2)
			{
				otherMovesCurrentState = animator.GetCurrentAnimatorStateInfo(1);
			}
			
			animator.SetBool( "OnEdge", isOnEdge );

			if( ( vbtn1 && vbtn1.PressBeganThisFrame ) && 
				inAir == false && 
				isInTunnel == false )
			{
				animator.SetBool( "Jump", true );
			}

			if( Input.GetButtonDown( "Jump" ) && inAir == false && isInTunnel == false )
			{
				animator.SetBool( "Jump", true );
			}

			// NearEdge only fires from idle or locomotion, and not again until
			// isAfterEdgeAnimation is cleared.
			if( ( baseCurrentState.IsName( "Base.Idle" ) || 
			      baseCurrentState.IsName( "Base.Locomotion" ) ) && 
			      isNearEdge == true &&
			      isAfterEdgeAnimation == false )
			{
				animator.SetBool( "NearEdge", true );
			}
			else
			{
				animator.SetBool( "NearEdge", false );
			}

			if( baseCurrentState.IsName( "Base.prie_krasto" ) )
			{
				isAfterEdgeAnimation = true;
			}

			if( isOnGround == true )
			{
				animator.SetBool( "OnWall", false );
			}

			animator.SetBool( "Forward", fw );
			animator.SetBool( "NearBox", isNearBox );

			animator.SetBool( "InAir", inAir );

			if( animator.GetBool( "Jump" ) == true && jumpFrames == 0 )
			{
				jumpFrames = 2;
			}
		}

		// ForceInJump runs after the input velocity so thrust overrides it. StopNearWall then can
		// still zero velocity against a wall and sets speed for the next step, and PushFromWall
		// uses the fresh ray distances.
		ForceInJump();
		
		StopNearWall( );
		CheckBackDistance( );
		CheckFrontEdge( );
		
		PushFromWall( );
		
		isOnEdge = ( isHanging && hangObj.tag == "edge" ? true : false );


		setAnimatorValues( );
		updateRegistry( );
		
		if( rigidbody.velocity.y < minVelocityY )
		{	
			rigidbody.velocity = new Vector3( rigidbody.velocity.x, minVelocityY, rigidbody.velocity.z );
		}
		velocityY = rigidbody.velocity.y;


		GoWithGestures( );

		// Footstep volume follows v only on the ground. A clip is swapped and restarted only when
		// the surface type changes.
		if( audio )
		{
			audio.volume = isOnGround == true ? v * Settings.FOOTSTEPS_MAX_VOLUME : 0;

			if( AudioInWater == true )
			{
				if( audio.clip != RunaudioWater )
				{
					audio.clip = RunaudioWater;
					audio.Play();
				}
			}
			else
			{
				if( audio.clip != RunaudioGround )
				{
					audio.clip = RunaudioGround;
					audio.Play();
				}
			}
		}


		// The camera offset grows while h rises, or while h is held at ±1 and the offset is inside
		// ±offsetLength. With no input for two steps it returns toward 0: offset 0.01, returnSpeed
		// 1 and 0.02 s steps would cross zero, so it snaps to 0.
		if( useCameraOffset )
		{
			if( prev_h < h || ( h == 1 && camPosOffset < offsetLength ) )
			{
				camPosOffset += Time.fixedDeltaTime * offsetSpeed;
			}
			if( prev_h > h || ( h == -1 && camPosOffset > - offsetLength ) )
			{
				camPosOffset -= Time.fixedDeltaTime * offsetSpeed;
			}

			if( returnToCenter == true && prev_h == h && h == 0 && camPosOffset != 0 )
			{
				float future = camPosOffset + Time.fixedDeltaTime * returnSpeed * ( camPosOffset < 0 ? 1 : -1 );

				if( ( camPosOffset < 0 && future > 0 ) ||
				    ( camPosOffset > 0 && future < 0 ) )
				{
					camPosOffset = 0;
				}
				else
				{
					camPosOffset = future;
				}
			}
			
			Camera.main.GetComponent< CameraController >( ).posOffset = new Vector3( camPosOffset * axisDirection, 0, 0 );
		
			prev_h = h;
		}
		
		// Mirrors the pending Invoke so the ground check knows a jump is about to fire.
		if( jDelay > 0 )
		{
			jDelay -= Time.fixedDeltaTime;
		}
	}

	public float offsetLength = 3.0f;
	public float offsetSpeed = 3.0f;
	public bool returnToCenter = true;
	public float returnSpeed = 1.0f;

	/// <summary>
	/// Invoked after jumpDelay and applies the force stored when the jump was queued.
	/// </summary>
	private void JumpAfterDelay()
	{
		Debug.LogWarning( "JumpAfterDelay(" + jForce + ") > " + Time.time );
		rigidbody.AddForce( jForce );
	}
	
	/// <summary>
	/// Callbacks named in the iTween hash from Update. The update callback writes each tweened yaw
	/// straight to the transform.
	/// </summary>
	private void startToValue()
	{
		isRotating = true;
	}

	private void completeToValue()
	{
		isRotating = false;
	}

	private void updateToValue( float newValue )
	{
		yRot = newValue;
		transform.eulerAngles = new Vector3( 0, yRot, 0 );
	}

	/// <summary>
	/// coords[0] becomes the pinned X when switching to Z, and coords[1] the pinned Z when
	/// switching to X.
	/// </summary>
	private void ChangeAxis( float[] coords )
	{
		if( moveAxis == "X" )
		{
			ChangeAxisToZ( coords[ 0 ] );
		}
		else
		{
			ChangeAxisToX( coords[ 1 ] );
		}
	}

	/// <summary>
	/// With a wall under 0.5 behind, fw is flipped first, which also swaps whether the right or the
	/// left turn is applied.
	/// </summary>
	private void ChangeAxisToRight0( float[] coords )
	{
		if( distanceBk < 0.5f )
		{
			fw = !fw;
		}
		
		if( fw == true )
		{
			ChangeAxisToRight( coords );
		}
		else
		{
			ChangeAxisToLeft( coords );
		}
	}
	/// <summary>
	/// A right turn inverts positiveDirection going from X to Z and keeps it going from Z to X;
	/// ChangeAxisToLeft does the opposite.
	/// </summary>
	private void ChangeAxisToRight( float[] coords )
	{
		if( moveAxis == "X" )
		{
			positiveDirection = !positiveDirection;
			ChangeAxisToZ( coords[ 0 ] );
		}
		else
		{
			ChangeAxisToX( coords[ 1 ] );
		}
	}

	private void ChangeAxisToLeft0( float[] coords )
	{
		if( distanceBk < 0.5f )
		{
			fw = !fw;
		}
		
		if( fw == true )
		{
			ChangeAxisToLeft( coords );
		}
		else
		{
			ChangeAxisToRight( coords );
		}
	}
	private void ChangeAxisToLeft( float[] coords )
	{
		if( moveAxis == "X" )
		{
			ChangeAxisToZ( coords[ 0 ] );						
		}
		else
		{
			positiveDirection = !positiveDirection;
			ChangeAxisToX( coords[ 1 ] );
		}
	}

	/// <summary>
	/// Pins X, then moves half a unit along Z with the sign of direction under the new settings. If
	/// a hit push is active, it cancels the thrust and requests a turn.
	/// </summary>
	private void ChangeAxisToZ( float xPos )
	{
		moveAxis = "Z";
		deltaAngle = 0;
		deltaX = xPos;
		rigidbody.position = new Vector3( deltaX, rigidbody.position.y, rigidbody.position.z + 0.5f * BoolToDirection( fw ) * BoolToDirection( positiveDirection ) );
		preparedToChangeCameraRotation = true;

		if( pushBackwards )
		{
			flip_fw = true;
			thrustTime = 0;			
		}
	}

	/// <summary>
	/// The X-axis twin of ChangeAxisToZ: pins Z and moves half a unit along X.
	/// </summary>
	private void ChangeAxisToX( float zPos )
	{
		moveAxis = "X";
		deltaAngle = 90;
		deltaZ = zPos;
		rigidbody.position = new Vector3( rigidbody.position.x + 0.5f * BoolToDirection( fw ) * BoolToDirection( positiveDirection ), rigidbody.position.y, deltaZ );
		preparedToChangeCameraRotation = true;

		if( pushBackwards )
		{
			flip_fw = true;
			thrustTime = 0;			
		}
	}
	/// <summary>
	/// Runs every physics step, so any sideways drift off the pinned coordinate is undone.
	/// </summary>
	private void CorrectPosInHAxis( )
	{
		if( moveAxis == "X" )
		{
			rigidbody.position = new Vector3( rigidbody.position.x, rigidbody.position.y, deltaZ );
		}
		else
		{
			rigidbody.position = new Vector3( deltaX, rigidbody.position.y, rigidbody.position.z );
		}
	}
	
	/// <summary>
	/// Forward ray at height 1.5 along direction. Tag and layer are recorded even for excluded
	/// objects, so boxes can still be detected. Closer than 1.35 stops motion; within 1.45 with an
	/// axis normal above 0.55 it counts as a wall. A slope whose normal has 0.5 on the axis does
	/// not.
	/// </summary>
	private void StopNearWall( )
	{
		origin = transform.position + Vector3.up * 1.5f;
		if( moveAxis == "X" )
		{			
			if( Physics.Raycast( origin, Vector3.right * direction, out hit_fw, 10f, finalMask ) == true )
			{
				fwRayObjTag = hit_fw.collider.gameObject.tag;
				fwRayObjLayer = hit_fw.collider.gameObject.layer;
				
				if( hit_fw.distance < minDistFromWall - 0.05f && 
					hit_fw.collider.gameObject.name != "AxisTrig" && 
					hit_fw.collider.gameObject.tag != "transparent" &&
					hit_fw.collider.gameObject.tag != "box" && 
					hit_fw.collider.gameObject.layer != 10 &&
					hit_fw.collider.gameObject.tag != "Enemy" )
				{	
					StopHorizontalMovement( );				
				}
				
				Debug.DrawLine( origin, hit_fw.point, Color.yellow );
				
				distanceFw = hit_fw.distance;
				
				hitAngle = GetHitAngle( hit_fw.normal );
				
				if( hitAngle > 0.55f && 
					distanceFw < minDistFromWall + 0.05f && 
					hit_fw.collider.gameObject.name != "AxisTrig" && 
					hit_fw.collider.gameObject.tag != "transparent" &&
					hit_fw.collider.gameObject.tag != "box" &&
					hit_fw.collider.gameObject.layer != 10 &&
					hit_fw.collider.gameObject.tag != "Enemy" )
				{
					rigidbody.velocity = new Vector3( 0, rigidbody.velocity.y, 0 );
					isNearWall = true;
				}
				else
				{
					isNearWall = false;
				}
			}
			else
			{
				fwRayObjTag = string.Empty;
				fwRayObjLayer = -1;
				distanceFw = DEFAULT_DISTANCE_FW;
				isNearWall = false;
			}
		}
		else
		{
			if( Physics.Raycast( origin, Vector3.forward * direction, out hit_fw, 10f, finalMask ) == true )
			{
				fwRayObjTag = hit_fw.collider.gameObject.tag;
				fwRayObjLayer = hit_fw.collider.gameObject.layer;
				if( hit_fw.distance < minDistFromWall - 0.05f && 
					hit_fw.collider.gameObject.name != "AxisTrig" && 
					hit_fw.collider.gameObject.tag != "transparent" &&
					hit_fw.collider.gameObject.tag != "box" && 
					hit_fw.collider.gameObject.layer != 10 &&
					hit_fw.collider.gameObject.tag != "Enemy" )
				{
					StopHorizontalMovement( );					
				}
				
				Debug.DrawLine( origin, hit_fw.point, Color.yellow );
				
				distanceFw = hit_fw.distance;
				
				hitAngle = GetHitAngle( hit_fw.normal );
				
				if( hitAngle > 0.55f && 
					distanceFw < minDistFromWall + 0.05f && 
					hit_fw.collider.gameObject.name != "AxisTrig" && 
					hit_fw.collider.gameObject.tag != "transparent" &&
					hit_fw.collider.gameObject.tag != "box" &&
					hit_fw.collider.gameObject.layer != 10 &&
					hit_fw.collider.gameObject.tag != "Enemy" )
				{
					rigidbody.velocity = new Vector3( 0, rigidbody.velocity.y, 0 );					
					isNearWall = true;
				}
				else
				{
					isNearWall = false;
				}
			}
			else
			{
				fwRayObjTag = string.Empty;
				fwRayObjLayer = -1;
				distanceFw = DEFAULT_DISTANCE_FW;
				isNearWall = false;
			}
		}

		// The box factor takes precedence over water when both apply.
		isNearBox = ( fwRayObjTag == "box" && distanceFw < 0.45f );

		speed = ( isNearBox == true ? defaultSpeed * SPEED_NEAR_BOX : ( isInWater == true ? defaultSpeed * SPEED_IN_WATER : defaultSpeed ) );
		
		if( isNearBox == true && fwRayObjLayer == 16 )
		{
			speed *= 2;
		}
	}

	/// <summary>
	/// Same ray cast backwards. It reuses hit_fw, so the forward hit data is overwritten.
	/// </summary>
	private void CheckBackDistance( )
	{
		origin = transform.position + Vector3.up * 1.5f;
		if( moveAxis == "X" )
		{			
			if( Physics.Raycast( origin, -Vector3.right * direction, out hit_fw, 10f, finalMask ) == true )
			{
				backRayObjTag = hit_fw.collider.gameObject.tag;
				backRayObjLayer = hit_fw.collider.gameObject.layer;

				Debug.DrawLine( origin, hit_fw.point, Color.magenta );
				
				distanceBk = hit_fw.distance;
			}
			else
			{
				backRayObjTag = string.Empty;
				backRayObjLayer = -1;
				distanceBk = DEFAULT_DISTANCE_BK;
			}
		}
		else
		{
			if( Physics.Raycast( origin, -Vector3.forward * direction, out hit_fw, 10f, finalMask ) == true )
			{
				backRayObjTag = hit_fw.collider.gameObject.tag;
				backRayObjLayer = hit_fw.collider.gameObject.layer;

				Debug.DrawLine( origin, hit_fw.point, Color.magenta );

				distanceBk = hit_fw.distance;
			}
			else
			{
				backRayObjTag = string.Empty;
				backRayObjLayer = -1;
				distanceBk = DEFAULT_DISTANCE_BK;
			}
		}
	}
		
	
	
	/// <summary>
	/// Ray down from 1.7 radii ahead. Ground farther than 2.5 while standing means an edge ahead. A
	/// miss leaves isNearEdge and distanceFromGroundFw unchanged.
	/// </summary>
	private void CheckFrontEdge( )
	{
		if( moveAxis == "X" )
		{
			origin = transform.position + Vector3.right * direction * col.radius * 1.7f + Vector3.up * 1.5f;
		}
		else
		{
			origin = transform.position + Vector3.forward * direction * col.radius * 1.7f + Vector3.up * 1.5f;
		}
		if( Physics.Raycast( origin, -Vector3.up, out hit, 10f, finalMask ) == true )
		{
			if( hit.distance > 2.5f && isOnGround == true )
			{
				isNearEdge = true;
			}
			else
			{
				isNearEdge = false;
			}

			if( hit.distance <= 2.5f && isAfterEdgeAnimation == true )
			{
				isAfterEdgeAnimation = false;
			}

			Debug.DrawLine( origin, hit.point, Color.blue );
			
			distanceFromGroundFw = hit.distance;
		}
	}
	
	/// <summary>
	/// Outside wall-hold mode and unless the front object is on layer 10, it backs away 0.01 per
	/// step from a front wall under 1.4 and steps 0.1 forward from a back wall under 1.4. At 1.0
	/// ahead and 0.02 s steps, reaching 1.4 takes 40 steps.
	/// </summary>
	private void PushFromWall( )
	{		
		if( pushToMinDist == false && 
		    isFullOnWall == false &&
			fwRayObjLayer != 10 )
		{				
			if( distanceFw < minDistFromWall )
			{
				if( moveAxis == "X" )
				{
					rigidbody.position = new Vector3( rigidbody.position.x - 0.01f * direction, rigidbody.position.y, deltaZ );
				}
				else
				{
					rigidbody.position = new Vector3( deltaX, rigidbody.position.y, rigidbody.position.z - 0.01f * direction );
				}
			}
			if( distanceBk < minDistFromWall )
			{
				if( moveAxis == "X" )
				{
					rigidbody.position = new Vector3( rigidbody.position.x + 0.1f * direction, rigidbody.position.y, deltaZ );
				}
				else
				{
					rigidbody.position = new Vector3( deltaX, rigidbody.position.y, rigidbody.position.z + 0.1f * direction );
				}
			}
		}
		
		if( pushToMinDist == true && distanceFw > minDistOnWall + 0.02f )
		{	
			if( moveAxis == "X" )
			{
				rigidbody.position = new Vector3( rigidbody.position.x + 0.02f * direction, rigidbody.position.y, deltaZ );
			}
			else
			{
				rigidbody.position = new Vector3( deltaX, rigidbody.position.y, rigidbody.position.z + 0.02f * direction );
			}
		}
		
		// This back-off applies in every mode, so the body never rests closer than about 0.22 to a
		// wall ahead.
		if( distanceFw < minDistOnWall + 0.01f )
		{	
			if( moveAxis == "X" )
			{
				rigidbody.position = new Vector3( rigidbody.position.x - 0.01f * direction, rigidbody.position.y, deltaZ );
			}
			else
			{
				rigidbody.position = new Vector3( deltaX, rigidbody.position.y, rigidbody.position.z - 0.01f * direction );
			}
		}
	}
	
	/// <summary>
	/// Thrust velocity is 2 × thrustTime × speed, decaying linearly: a hit at speed 3 starts at 6
	/// units/s and is 3 with 0.5 s left. Its sign is negated when pushBackwards is set.
	/// </summary>
	private void ForceInJump( )
	{
		if( thrustTime > 0 )
		{
			if( moveAxis == "X" )
			{
				rigidbody.velocity = new Vector3( 2 * thrustTime * speed * direction * BoolToDirection( pushBackwards == false ), rigidbody.velocity.y, 0 );
			}
			else
			{
				rigidbody.velocity = new Vector3( 0, rigidbody.velocity.y, 2 * thrustTime * speed * direction * BoolToDirection( pushBackwards == false ) );
			}
			thrustTime -= Time.fixedDeltaTime;
		}
		else
		{
			pushBackwards = false;
			isHit = false;
		}
	}
	
	/// <summary>
	/// Uses isNearWall and distanceFromGround from the last FixedUpdate.
	/// </summary>
	private void checkWallSlide( )
	{
		if( distanceFromGround > 2 )
		{
			if( rigidbody.velocity.y < 0 && isNearWall )
			{
				if( wallSlide == wallEnum.None )
				{
					secondJump = false;
				}

				wallSlide = ( fw == true ? wallEnum.Right : wallEnum.Left );
			}
			else
			{
				secondJump = false;
				wallSlide = wallEnum.None;
			}
		}
		else
		{
			secondJump = false;
			wallSlide = wallEnum.None;
		}
	}
	
	/// <summary>
	/// Unparents the body and restores gravity. If a rope is held, it also resets that rope's grab
	/// state. It handles a null hangObj and always clears edgeFacing.
	/// </summary>
	public void ReleaseHangObj( )
	{
		transform.parent = null;
		rigidbody.useGravity = true;		
		isHanging = false;
		
		if( hangObj )
		{
			hangObj.transform.GetComponent< Rope >( ).player = null;
			hangObj.transform.GetComponent< Rope >( ).timeToGrab = 1.0f;
			hangObj.transform.GetComponent< Rope >( ).inPosition = false;
			hangObj.transform.GetComponent< Rope >( ).userInput = false;
			hangObj.transform.GetComponent< Rope >( ).activated = false;
			hangObj.transform.GetComponent< Rope >( ).movingDirection = 0;
			hangObj = null;
		}
		edgeFacing = edgeEnum.None;
	}
	
	/// <summary>
	/// Returns the absolute normal component along the active axis, not an angle: 1 for a wall
	/// square to the axis, 0 for flat ground.
	/// </summary>
	private float GetHitAngle( Vector3 normal )
	{
		float angle = 0;
		
		if( moveAxis == "X" )
		{
			angle = Mathf.Abs( normal.x );
		}
		else
		{
			angle = Mathf.Abs( normal.z );
		}
		return angle;
	}

	private int BoolToDirection( bool param )
	{
		return ( param ? 1 : -1 );
	}

	private string BoolToString( bool param )
	{
		return ( param ? "true" : "false" );
	}

	/// <summary>
	/// Formats a vector as C# source text; GetPlayerData uses it to log a snippet that recreates a
	/// save slot.
	/// </summary>
	private string Vec3ToString( Vector3 param )
	{
		return "new Vector3 (" + param.x + "f, " + param.y + "f, " + param.z + "f)";
	}
	
	/// <summary>
	/// Keeps vertical velocity, so falls and jumps continue.
	/// </summary>
	private void StopHorizontalMovement( )
	{
		rigidbody.velocity = new Vector3( 0, rigidbody.velocity.y, 0 );			
	}
	
	/// <summary>
	/// A sec of 1000 or more locks controls until they are cleared elsewhere; see
	/// timeToEnableControls.
	/// </summary>
	public void DisableControls( float sec )
	{
		disabledControls = true;
		timeToEnableControls = sec;
	}
	
	/// <summary>
	/// Always faces backward, but sets velocity only while a thrust is active, using the current h,
	/// speed and direction.
	/// </summary>
	public void moveLeft( )
	{
		fw = false;
		
		if( thrustTime > 0 )
		{
			
			if( moveAxis == "X" )
			{	
				rigidbody.velocity = new Vector3( h * speed * direction, rigidbody.velocity.y, 0 );	
			}
			else
			{	
				rigidbody.velocity = new Vector3( 0, rigidbody.velocity.y, h * speed * direction );
			}
		}
	}
	
	private void setAnimatorValues( )
	{
		// For a rope, positive angles are divided by maxAngle and others by -minAngle, then the
		// sign is flipped when facing back: angle 20, maxAngle 40 and fw false give -0.5.
		animator.SetBool( "OnRope", ( isHanging && hangObj && isOnEdge == false ) );

		if( hangObj && isOnEdge == false )
		{		
			float angle = hangObj.transform.GetComponent< Rope >( ).currentAngle;
			float maxAngle = ( angle > 0 ? hangObj.transform.GetComponent< Rope >( ).maxAngle : - hangObj.transform.GetComponent< Rope >( ).minAngle );

			animator.SetFloat( "RopePosition", angle / maxAngle * BoolToDirection( fw ) );
		}
		else
		{
			animator.SetFloat( "RopePosition", 0f );
		}

		animator.SetBool( "InTunnel", isInTunnel );
	}

	public void SetEdgeFacing( bool param )
	{
		edgeFacing = ( param == true ? edgeEnum.Right : edgeEnum.Left );
	}

	/// <summary>
	/// Product of the two signs; see the direction field.
	/// </summary>
	private void SetDirection( )
	{
		direction = BoolToDirection( fw ) * BoolToDirection( positiveDirection );
	}

	/// <summary>
	/// Rays hit every layer except 2, 14 and the one named "enemy". If that name is missing,
	/// NameToLayer gives -1, and C# masks the shift count to 31, so bit 31 is excluded instead.
	/// </summary>
	private void SetFinalMask( )
	{
		int wireMask = 1 << 2;
		int iwbbMask = 1 << 14;
		int enemyMask = 1 << UnityEngine.LayerMask.NameToLayer( "enemy" );
		finalMask = ~( wireMask | iwbbMask | enemyMask );
	}
	
	
	/// <summary>
	/// Compares positions along the active axis and flips the result for negative runs, so true
	/// means the target is ahead in run terms. Along X, positive run, player x 2 and target x 5
	/// gives true.
	/// </summary>
	private bool IsLeftFromTarget( GameObject target )
	{
		bool is_left;
		if( moveAxis == "X" )
		{
			is_left = transform.position.x < target.transform.position.x;
		}
		else
		{
			is_left = transform.position.z < target.transform.position.z;
		}
		return ( positiveDirection == true ? is_left : !is_left );
	}
	
	/// <summary>
	/// Writes slot 0 only when it is empty, so an existing slot 0 is kept as the reset point.
	/// </summary>
	private void savePlayerData( )
	{
		int i = 0;
		
		if( Registry.playerData[ i ].Count == 0 )
		{
			Registry.playerData[ i ].Clear( );
			Registry.playerData[ i ].Add( "position", transform.position );
			Registry.playerData[ i ].Add( "rotation", transform.eulerAngles );
			Registry.playerData[ i ].Add( "fw", fw );
			Registry.playerData[ i ].Add( "positiveDirection", positiveDirection );
			Registry.playerData[ i ].Add( "deltaX", deltaX );
			Registry.playerData[ i ].Add( "deltaZ", deltaZ );
			Registry.playerData[ i ].Add( "yRot", yRot );
			Registry.playerData[ i ].Add( "deltaAngle", deltaAngle );
			Registry.playerData[ i ].Add( "moveAxis", moveAxis );
		}
	}

	/// <summary>
	/// Restores slot 0 straight onto the transform and fields. The stored values must have the
	/// types cast here.
	/// </summary>
	public void resetPlayerData( )
	{
		int i = 0;
		
		if( hangObj )
		{
			ReleaseHangObj( );
		}
		
		transform.position = ( Vector3 )Registry.playerData[ i ][ "position" ];
		transform.eulerAngles = ( Vector3 )Registry.playerData[ i ][ "rotation" ];
		fw = ( bool )Registry.playerData[ i ][ "fw" ];
		positiveDirection = ( bool )Registry.playerData[ i ][ "positiveDirection" ];
		deltaX = ( float )Registry.playerData[ i ][ "deltaX" ];
		deltaZ = ( float )Registry.playerData[ i ][ "deltaZ" ];
		yRot = ( float )Registry.playerData[ i ][ "yRot" ];
		deltaAngle = ( float )Registry.playerData[ i ][ "deltaAngle" ];
		moveAxis = ( string )Registry.playerData[ i ][ "moveAxis" ];
		
		preparedToChangeCameraRotation = true;
	}
	
	/// <summary>
	/// Checks only the upper bound of ind before reading the slot, and records it as the active
	/// save position.
	/// </summary>
	public void SetPlayerData( int ind )
	{
		int i = ind;
		if( i < Registry.playerData.Count  )
		{
			Registry.activeSavePos = i;

			if( hangObj )
			{
				ReleaseHangObj( );
			}
			
			transform.position = ( Vector3 )Registry.playerData[ i ][ "position" ];
			transform.eulerAngles = ( Vector3 )Registry.playerData[ i ][ "rotation" ];
			fw = ( bool )Registry.playerData[ i ][ "fw" ];
			positiveDirection = ( bool )Registry.playerData[ i ][ "positiveDirection" ];
			deltaX = ( float )Registry.playerData[ i ][ "deltaX" ];
			deltaZ = ( float )Registry.playerData[ i ][ "deltaZ" ];
			yRot = ( float )Registry.playerData[ i ][ "yRot" ];
			deltaAngle = ( float )Registry.playerData[ i ][ "deltaAngle" ];
			moveAxis = ( string )Registry.playerData[ i ][ "moveAxis" ];
			
			preparedToChangeCameraRotation = true;
		}
		else
		{
			Debug.LogWarning( "No save data for \"" + i + "\" key." );
		}
	}

	public void GetPlayerData( )
	{
		Debug.Log( "playerData[index].Clear ();\n" + 
				   "\t\tplayerData[index].Add (\"position\", " + Vec3ToString( transform.position ) + ");\n" +
				   "\t\tplayerData[index].Add (\"rotation\", " + Vec3ToString( transform.eulerAngles ) + ");\n" +
				   "\t\tplayerData[index].Add (\"fw\", " + BoolToString( fw ) + ");\n" +
				   "\t\tplayerData[index].Add (\"positiveDirection\", " + BoolToString( positiveDirection ) + ");\n" +
				   "\t\tplayerData[index].Add (\"deltaX\", " + deltaX + "f);\n" +
				   "\t\tplayerData[index].Add (\"deltaZ\", " + deltaZ + "f);\n" +
				   "\t\tplayerData[index].Add (\"yRot\", " + yRot + "f);\n" +
				   "\t\tplayerData[index].Add (\"deltaAngle\", " + deltaAngle + "f);\n" +
				   "\t\tplayerData[index].Add (\"moveAxis\", \"" + moveAxis + "\");\n\n" );
	}

	/// <summary>
	/// Clearing jumpGesture here limits a gesture jump to the one physics step that reads it.
	/// </summary>
	private void updateRegistry( )
	{
		Registry.playerMovementAxis = moveAxis;
		Registry.playerDirection = direction;

		InputData.jumpGesture = false;
	}

	/// <summary>
	/// Toggles every Renderer in the hierarchy, this object included.
	/// </summary>
	public void show( bool param )
	{
		Renderer[] rendArray = GetComponentsInChildren< Renderer >( );
		foreach( var rend in rendArray )
		{
			rend.enabled = param;
		}
	}
	
	/// <summary>
	/// Starts the one-second easing in Update; nothing happens when the speed is already 0.
	/// </summary>
	public void ResetEscalatorSpeed( )
	{
		if( escalatorSpeed != 0 )
		{
			tmpEscalatorSpeed = escalatorSpeed;
			slowDownEscalatorSpeed = true;
		}
	}

	/// <summary>
	/// The coin pitch comes from CollectibleAudio, unlike the other clips, which play at default
	/// pitch.
	/// </summary>
	public void PlayCoinAudio( )
	{
		if( coinAudio )
		{
			PlayClipAtPnt( coinAudio, transform.position, Registry.COLLECT_COIN_AUDIO_VOLUME, CollectibleAudio.GI().GetPitch() );
		}
	}

	public void PlayCoinAudioInMinigame( )
	{
		AudioSource.PlayClipAtPoint( coinAudio, transform.position, Registry.COLLECT_COIN_AUDIO_VOLUME );
	}

	/// <summary>
	/// Plays the coin sound three times, 0.1 s apart.
	/// </summary>
	public void PlayCoinAudioInMinigame2( )
	{
		Invoke( "PlayClipAtPntWidhtDelay", 0 );
		Invoke( "PlayClipAtPntWidhtDelay", 0.1f );
		Invoke( "PlayClipAtPntWidhtDelay", 0.2f );
	}

	private void PlayClipAtPntWidhtDelay( )
	{
		PlayClipAtPnt( coinAudio, transform.position, Registry.COLLECT_COIN_AUDIO_VOLUME, CollectibleAudio.GI().GetPitch() );
	}

	public void PlayCardAudio( )
	{
		if( cardAudio )
		{
			AudioSource.PlayClipAtPoint( cardAudio, transform.position );
		}
	}

	public void PlayKeyAudio( )
	{
		if( keyAudio )
		{
			AudioSource.PlayClipAtPoint( keyAudio, transform.position );
		}
	}

	public void PlayOuchAudio( )
	{
		if( ouchAudio )
		{
			AudioSource.PlayClipAtPoint( ouchAudio, transform.position );
		}
	}

	public void PlayBreakAudio( )
	{
		if( breakAudio)
		{
			AudioSource.PlayClipAtPoint( breakAudio, transform.position, 0.5f );
		}
	}

	public void PlayPickAudio( )
	{
		if( pickAudio)
		{
			AudioSource.PlayClipAtPoint( pickAudio, transform.position );
		}
	}
	
	public void PlayJumpAudio( )
	{
		if( jumpAudio)
		{
			AudioSource.PlayClipAtPoint( jumpAudio, transform.position );
		}
	}

	public void PlayGroundAudio( )
	{
		if( groundAudio )
		{
			AudioSource.PlayClipAtPoint( groundAudio, transform.position );
		}
	}

	public void PlayAttackAudio( )
	{
		if( attack )
		{
			AudioSource.PlayClipAtPoint( attack, transform.position );
		}
	}

	/// <summary>
	/// The temporary object is destroyed after the pitched clip length: a 1.2 s clip at pitch 1.5
	/// lasts 0.8 s.
	/// </summary>
	private GameObject PlayClipAtPnt (AudioClip clip, Vector3 position, float volume, float pitch)
		{
			GameObject tempGO = new GameObject(); // create the temp object
			tempGO.transform.position = position; // set its position
			tempGO.AddComponent<AudioSource>(); // add an audio source
			tempGO.audio.pitch = pitch;
			tempGO.audio.PlayOneShot( clip, volume);
			Destroy(tempGO,clip.length / pitch);
			return tempGO; // return the temp object
		}

	/// <summary>
	/// Ignored while already hit, but dependTarget is cleared either way. On the ground the
	/// knock-up is 9.8 × JumpHeight, halved for a "Bee" target, with no knock-up in the air. Facing
	/// the target sets pushBackwards, and the one-second thrust then carries the character away.
	/// </summary>
	public void Hit( )
	{		
		if( isHit == false )
		{
			ReleaseHangObj( );
			
			rigidbody.velocity = Vector3.zero;
			
			float jumpDir = ( isOnGround == true ? 9.8f : 0 );
			if( dependTarget.tag == "Bee" )
			{
				jumpDir /= 2;
			}
			
			bool isLeft = IsLeftFromTarget( dependTarget );
			if( ( isLeft == true && fw == true ) || 
				( isLeft == false && fw == false ) )
			{
				pushBackwards = true;
			}
			
			rigidbody.AddForce( Vector3.up * JumpHeight * jumpDir );
			
			animator.SetBool( "IsHit", true );
			isHit = true;
			is_hit_current_frame = IS_HIT_FRAMES_COUNT;
			thrustTime = 1;
			
			PlayOuchAudio( );
			
			if( Registry.dropCoin.GetComponent< Coin >( ) )
			{
				Registry.dropCoin.GetComponent< Coin >( ).Drop( isLeft );
			}

			Debug.Log( "Registry.enemiesKill: " + Registry.enemiesKill );
		}
		
		dependTarget = null;
	}

	/// <summary>
	/// Locks controls with no timer. Only DizzyOff releases the lock, because Update does not
	/// unlock while isDizzy is set.
	/// </summary>
	public void DizzyOn( )
	{
		isDizzy = true;
		animator.SetBool( "IsDizzy", true );
		disabledControls = true;
	}

	public void DizzyOff( )
	{
		isDizzy = false;
		animator.SetBool( "IsDizzy", false );
		disabledControls = false;
	}

	/// <summary>
	/// Refreshes leftBtnHoldTime, and is true when the virtual Left button or the left screen half
	/// is held. RightInputActivated mirrors it.
	/// </summary>
	private bool LeftInputActivated( )
	{
		bool is_activated = false;
		
		leftBtnHoldTime = 0;
		VCButtonBase leftBtn = VCButtonBase.GetInstance( "Left" );
		if( leftBtn && leftBtn.HoldTime > 0 )
		{
			leftBtnHoldTime = leftBtn.HoldTime;
			is_activated = true;
		}

		if( leftSideHoldTime > 0 )
		{
			is_activated = true;
		}
		
		return is_activated;
	}

	private bool RightInputActivated( )
	{
		bool is_activated = false;
		
		rightBtnHoldTime = 0;
		VCButtonBase rightBtn = VCButtonBase.GetInstance( "Right" );
		if( rightBtn && rightBtn.HoldTime > 0 )
		{
			rightBtnHoldTime = rightBtn.HoldTime;
			is_activated = true;
		}

		if( rightSideHoldTime > 0 )
		{
			is_activated = true;
		}
		
		return is_activated;
	}

	public void SetThrow( bool throwState )
	{
		animator.SetBool( "Throw", throwState );
	}

	/// <summary>
	/// Starts a left push and cancels any right push.
	/// </summary>
	public void GoLeft( float goTime )
	{
		goLeft = goTime;
		goLeftTime = 0;
		goRight = 0;
		goRightTime = 0;
	}

	/// <summary>
	/// Clears only the elapsed left time and leaves goLeft running. The right block runs later in
	/// FixedUpdate, so its h wins while both are active.
	/// </summary>
	public void GoRight( float goTime )
	{
		goRight = goTime;
		goRightTime = 0;
		goLeftTime = 0;
	}

	/// <summary>
	/// Pushes run only while airborne; on the ground both are cancelled at once.
	/// </summary>
	private void GoWithGestures( )
	{
		if( inAir == false )
		{
			goLeft = 0;
			goRight = 0;
			return;
		}

		if( goLeft > 0 )
		{
			goLeft -= Time.fixedDeltaTime;
			goLeftTime += Time.fixedDeltaTime;
		}
		else if( goLeft < 0 )
		{
			goLeft = 0;
		}
		
		if( goRight > 0 )
		{
			goRight -= Time.fixedDeltaTime;
			goRightTime += Time.fixedDeltaTime;
		}
		else if( goRight < 0 )
		{
			goRight = 0;
		}
	}
}
