using UnityEngine;

/// <summary>
/// Moves the object along an ellipse around its start position, one full turn per timeSec seconds,
/// and can carry the player as a platform.
/// </summary>
public class CircularMovement : CallaNixObject
{


	//<summary>
	// Name: Circlular Move
	// version 1
	// Paremeters:
	// PARAMTER		TYPE		RANGE			DESCRIPTION
	// radius		float		0 -				Radius of the movement, outer limit of the shape
	// widthM		float		0 - 1			Width multiplier (distort the shape)
	// heightM		float		0 - 1			Height multiplier (distort the shape)
	// timeSec		float		0 -				Time to complete (sec)
	// activeAxis	int				 0 - 1			Axis of movement; 0 - x+y, 1 - z+y
	//</summary>

	// constant values
	private const float TO_RAD = (Mathf.PI / 180);

	// change to serializable
	[SerializeField]
	private	float		_timeSec = 6f;

	public	float		radius = 1f;
	public 	float		widthMultiplier = 1f;
	public  float		heightMultiplier = 1f;

	public	bool		optimizeCalc = true;
	public	bool		isPlatform = false;
	public	bool		returnOnStop = false;
	public	bool 		isInDefaultPosition = false;

	private float		defaultDegree;

	public	float		degree = 0f;
	private float		radian;
	private float 		speed;


	private Vector3		initPosition;
	private Vector3		prevPosition;
	private float		xPos;
	private float		yPos;
	private float		zPos;
	
	private Transform	tForm;

	public bool 		pauseOnVerticalBounds = false;
	private bool 		verticalRising = false;

	public bool 		pauseOnHorizontalBounds = false;
	private bool 		horizontalRising = false;

	public float 		vPauseTime = 1f;
	public float 		hPauseTime = 1f;


	// play 
	[SerializeField]
	private bool 		_play = true;
	public bool 		play
	{
	 	set
		{
	    	_play = value;

			// is platform will be moved
			// reset fall back flag
			isInDefaultPosition = false;

			// Picks the shorter direction back to the default angle once stopped; the shortest
			// signed angle from tmp_Degree to zero gives the direction.
			float tmp_Degree = degree - defaultDegree;

			// mechanism to check if should continue
			// to go forward or backwards
			moveForward =  	Mathf.DeltaAngle(tmp_Degree, 0f)
							> 0 ;
	 	}
	 	get
		{
			return _play;
		}
	}
	private bool 		moveForward = true;
	
	// path sengments for gizmos drawn path of curve
	public int			gizmosPathSegments  	= 36;
	
	private bool		inEditor = true;

	public float pause = 0f;

	// AXIS: cos, sin for x; sin for y
	// XZ:	 cos, sin for x & z; sin for y
	public enum axisEnum { X, Z };
	public axisEnum activeAxis = axisEnum.X;

	public float timeSec
	{
	    set
		{
	    	_timeSec = value;
			UpdateSpeed();
	 	}
	 	get
		{
			return _timeSec;
		}
	}
	
	void Awake() 
	{
		// prepare string array with available commands
		commandsArray = new string[3] 
		{
			"Play",
			"Stop",
			"Switch"
		};

		inEditor = false;

		// The inspector angle becomes the rest angle returnOnStop goes back to.
		defaultDegree 	= degree;
		tForm 			= transform;
	}

	void Start () 
	{ 
		// start executing
		initPosition = GetInitPosition();	
		prevPosition = tForm.position;
		// initPosition is the ellipse centre, so the object jumps onto the path at the start
		// angle.
		tForm.position = GetNewPosition(degree);

		UpdateSpeed();
	}
	
	void Update () 
	{
		// While pausing, no movement or direction tracking happens.
		if (pause >  0f)
		{
			pause -= Time.deltaTime;
			pause = (pause < 0f) ? 0 : pause;
			return;
		}

	    if (play)
		{
			// update speed in every frame, so it gets even smoother
			// in play mode you can change the time value and it will
			// affect the object after next cycle
			// optimization to calculate speed only once
			if (!optimizeCalc)	UpdateSpeed();

	    	// With timeSec 6 speed is 60 degrees per second.
	    	degree 			+= speed * Time.deltaTime;

			// make sure that degree will not bi bigger than 360
			degree = degree % 360;

			// calculate new position
			prevPosition 	= tForm.position;
			tForm.position 	= GetNewPosition(degree);

			// update new positions
			if (pauseOnVerticalBounds && heightMultiplier > 0f)
			{
				// if situation changed, pause at the point
				if (verticalRising != prevPosition.y < tForm.position.y)
				{
					pause = vPauseTime;
				}
			}

			verticalRising = (prevPosition.y < tForm.position.y);

			if (pauseOnHorizontalBounds && widthMultiplier > 0f)
			{
				 if(activeAxis == axisEnum.X)
				 {
					// check situation
					if (horizontalRising != prevPosition.x < tForm.position.x)
					{
						pause = hPauseTime;
					}
				 }
				 else if (horizontalRising != prevPosition.z < tForm.position.z)
				 {
					// check situation
					pause = hPauseTime;
				 }	
			}
			
			if (activeAxis == axisEnum.X)
			{
				horizontalRising = (prevPosition.x < tForm.position.x);
			}
			else
			{
				horizontalRising = (prevPosition.z < tForm.position.z);
			}

		}
		else if (returnOnStop && !isInDefaultPosition)
		{

			// reset platform to default position
			// update speed in every frame, so it gets even smoother
			// in play mode you can change the time value and it will
			// affect the object after next cycle
			// optimization to calculate speed only once
			if (!optimizeCalc)	UpdateSpeed();

			// Default is reached when the step crosses defaultDegree in either direction, then it
			// snaps to it exactly.
			float prevDegree = degree;

			// change degree
		    degree 			+= speed * Time.deltaTime * BoolToDirection(moveForward);

			// test if platform reached defualt position
			if (	Mathf.DeltaAngle(prevDegree, defaultDegree) *
					Mathf.DeltaAngle(degree, defaultDegree) <= 0
				)
			{
				degree = defaultDegree;
				isInDefaultPosition = true;
			}



				// make sure that degree will not bi bigger than 360
			degree = degree % 360;

			tForm.position = GetNewPosition(degree);
		}	
	}

	void UpdateSpeed()
	{
		// time can be set to zero, so we avoid errors
		speed = (timeSec != 0) ? 360f / timeSec : 0;
    }

	void OnTriggerEnter(Collider other)
	{
		// Parenting the player makes it ride along; leaving clears the parent.
		if (isPlatform)
			if (other.gameObject.tag == "Player")
				other.transform.parent = tForm;
	}

	void OnTriggerExit(Collider other)
	{
		if (isPlatform)
			if (other.gameObject.tag == "Player")
				other.transform.parent = null;
	}

	// some control methods
	public void Play()
	{
		play = true;
	}
	
	public void Stop()
	{
		play = false;
	}
	
	public void Switch()
	{
		play = !play;
	}

	private Vector3 GetInitPosition()
	{
	    return tForm.position;
	}

	public void UpdateInitPosition( Vector3 newPos )
	{
		initPosition = newPos;
	}

	// calculate new position with sin and cos
	private Vector3 GetNewPosition( float deg )
	{
	    radian = deg * TO_RAD;
	    if(activeAxis == axisEnum.X) // change x & y
	    {
			// Y subtracts the sine, so at 90 degrees the object sits radius*heightMultiplier below
			// the centre.
			xPos = initPosition.x + ((widthMultiplier == 0) ? 0 : (Mathf.Cos(radian)*radius*widthMultiplier));
			yPos = initPosition.y - ((heightMultiplier == 0) ? 0 : (Mathf.Sin(radian)*radius*heightMultiplier));
			zPos = initPosition.z;
	    }
	    else
	    {
			xPos = initPosition.x;
			yPos = initPosition.y - ((heightMultiplier == 0) ? 0 : (Mathf.Sin(radian)*radius*heightMultiplier));
			zPos = initPosition.z + ((widthMultiplier == 0) ? 0 : (Mathf.Cos(radian)*radius*widthMultiplier));
	    }
	    return new Vector3(xPos, yPos, zPos);
	}

	// map bool
	int BoolToDirection(bool param)
	{
		return param ? 1 : -1;
	}

	// gizmos drawings
	private void OnDrawGizmos()
	{
		// In the editor Awake has not run, so the centre follows the current transform.
		if (inEditor)
		{
			tForm = transform;
			initPosition = GetInitPosition();
		}

		// default red
		Gizmos.color = Color.red;

		// from init to axis position
	    Gizmos.DrawLine(initPosition, GetNewPosition(0));

		// Fewer than three segments cannot outline a closed shape.
		if (gizmosPathSegments < 3) gizmosPathSegments = 3;

		// draw pathway
		float segmentSeq = 360 / (float)gizmosPathSegments;
	    for(int i = 0; i < gizmosPathSegments; i++)
	    {
			Vector3 nextPosPath = (i < gizmosPathSegments - 1) ? 
													GetNewPosition(segmentSeq * (i+1)) :
													GetNewPosition(0);

	    	Gizmos.DrawLine(GetNewPosition(segmentSeq * i), nextPosPath);
	    }

		// green
		Gizmos.color = Color.green;
	    
		// draw pathway till current
	    Gizmos.DrawLine(initPosition, GetNewPosition(degree));

		// draw sphere on end
		float tmpRadius = 0.15f;
		Gizmos.DrawSphere(GetNewPosition(degree), tmpRadius);
	}
}
