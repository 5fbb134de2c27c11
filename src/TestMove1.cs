using UnityEngine;

/// <summary>
/// Traces a Lissajous curve on the X axis setting, a circle on the Z setting, around the start
/// position.
/// </summary>
public class TestMove1 : CallaNixObject 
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

	public	float		degree = 0f;
	private float		radian;
	private float 		speed;

	public	bool 		play = true;

	private Vector3		initPosition;
	private float		xPos;
	private float		yPos;
	private float		zPos;

	// path sengments for gizmos drawn path of curve
	public int			gizmosPathSegments  	= 36;
	
	private bool		inEditor = true;

	// AXIS: cos, sin for x; sin for y
	// XZ:	 cos, sin for x & z; sin for y
	public enum axisEnum { X, Z };
	public axisEnum activeAxis = axisEnum.X;

	/// <summary>
	/// a and b set the X and Y frequencies; their ratio fixes the curve's shape.
	/// </summary>
	public int a = 2; // a = 2, b = 3
	public int b = 3; // b = 3, a = 2
	
	//numerator – more "petals"
	//denominator - less "chops" in the connective tissue
	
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
		commandsArray = new string[2] 
		{
			"Play",
			"Stop"
		};

		inEditor = false;
	}

	void Start () 
	{ 
		// start executing
		initPosition = GetInitPosition();	
		transform.position = GetNewPosition(degree);

		UpdateSpeed();
	}
	
	void Update () 
	{
	    if (play)
		{
			// update speed in every frame, so it gets even smoother
			// in play mode you can change the time value and it will
			// affect the object after next cycle
			// optimization to calculate speed only once
			if (!optimizeCalc)	UpdateSpeed();

	    	// degree is never wrapped, so it grows without bound while playing.
	    	degree 			+= speed * Time.deltaTime;
			transform.position 	= GetNewPosition(degree);

		}	
	}

	void UpdateSpeed()
	{
		// time can be set to zero, so we avoid errors
		speed = (timeSec != 0) ? ((activeAxis == axisEnum.X) ? 360f / Mathf.PI : 360f) / timeSec : 0;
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

	private Vector3 GetInitPosition()
	{
	    return transform.position;
	}

	// calculate new position with sin and cos
	private Vector3 GetNewPosition( float deg )
	{
	    radian = deg * TO_RAD;
	    if(activeAxis == axisEnum.X) // change x & y
	    {
			
			// For the X axis the angle is scaled by a*PI and b*PI; with a=2, b=3 x repeats twice
			// and y three times per cycle.
			xPos = initPosition.x - Mathf.Sin(radian* a * Mathf.PI) * radius * widthMultiplier;
			yPos = initPosition.y - Mathf.Cos(radian* b * Mathf.PI) * radius * heightMultiplier;
			zPos = initPosition.z;
	    }
	    else
	    {
			xPos = initPosition.x ;
			yPos = initPosition.y - Mathf.Sin(radian) * radius * heightMultiplier;
			zPos = initPosition.z + Mathf.Cos(radian) * radius * widthMultiplier;
	    }
	    return new Vector3(xPos, yPos, zPos);
	}

	// gizmos drawings
	private void OnDrawGizmos()
	{
		if (inEditor)
		{
			initPosition = GetInitPosition();
		}

		// default red
		Gizmos.color = Color.red;

		// from init to axis position
	    Gizmos.DrawLine(initPosition, GetNewPosition(0));

		if (gizmosPathSegments < 3) gizmosPathSegments = 3;

		// draw pathway
		float segmentSeq = ((activeAxis == axisEnum.X) ? 360f / Mathf.PI : 360f) / (float)gizmosPathSegments;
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
