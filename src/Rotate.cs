/*
 * Spins the object about its local x, y and z axes, each at one full turn per timeSec component,
 * while play is true. When stopped with returnOnStop set, it eases back each frame toward the
 * rotation captured in Start until within 0.2 degrees; Stop clears isInDefaultPosition so that
 * return runs again after each stop.
 */
using UnityEngine;

public class Rotate : CallaNixObject 

{
	public 	bool		returnOnStop = false;
	public 	bool 		isInDefaultPosition = false;

	public 	bool 		play = true;

	// change for a serializable field
	[SerializeField]
	private Vector3	_timeSec;
	public Vector3 timeSec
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



	// Axis must be rotated aroung the axis
	private Vector3		speed;
	private Quaternion 	initRotation;
	/// <summary>
	/// Refers to the same Transform as tForm, not a snapshot of its state.
	/// </summary>
	private Transform	initTransform;
	private Transform	tForm;
	private bool		optimizeCalc = true;

	void Awake() 
	{
		// prepare string array with available commands
		commandsArray = new string[5] 
		{
			"Play",
			"Stop",
			"Enable",
			"Disable",
			"Switch"
		};

		tForm = transform;
	}

	void Start () 
	{ 
		initRotation = GetInitRotation();
		initTransform = GetInitTransform();

		UpdateSpeed();
	}
	
	void Update () 
	{
		if (this.play)
		{
			if (optimizeCalc)
			{
				// A zero time leaves that axis still, and its speed component is then never read.
				if (timeSec.x != 0)
					tForm.RotateAround(tForm.position, tForm.right, Time.deltaTime * speed.x);

				if (timeSec.y != 0)
					tForm.RotateAround(tForm.position, tForm.up, Time.deltaTime * speed.y);

				if (timeSec.z != 0)
					tForm.RotateAround(tForm.position, tForm.forward, Time.deltaTime * speed.z);
			}
			else
			{
				if (timeSec.x != 0)
					tForm.RotateAround(tForm.position, tForm.right, Time.deltaTime * 360 / timeSec.x);

				if (timeSec.y != 0)
					tForm.RotateAround(tForm.position, tForm.up, Time.deltaTime * 360 / timeSec.y);

				if (timeSec.z != 0)
					tForm.RotateAround(tForm.position, tForm.forward, Time.deltaTime * 360 / timeSec.z);
			}
	    }
		else if (returnOnStop && !isInDefaultPosition)
		{
			// Moves a fraction of the remaining angle each frame, about 8% at 60 fps, so the
			// return slows as it nears the start rotation.
			tForm.rotation = Quaternion.Lerp(tForm.rotation, initRotation, Time.deltaTime * 5f);

			// if almost default set nice defaults
			if (Quaternion.Angle(tForm.rotation, initRotation) < 0.2f)
			{
				isInDefaultPosition = true;
			}	
		}	
	}

	void UpdateSpeed()
	{
		// Degrees per second per axis; timeSec (0, 4, -2) gives y 90 and z -180, the sign setting
		// the direction.
		speed = new Vector3(360 / timeSec.x, 360 / timeSec.y, 360 / timeSec.z);
    }
	
	// some control methods
	public void Play()
	{
		play = true;
	}

	public void Stop()
	{
		play = false;
		isInDefaultPosition = false;
	}

	public void Enable()
	{
		Play();
	}
	
	public void Disable()
	{
		Stop();
	}
	
	public void Switch()
	{
		if (play)
		{
			Stop();
		}
		else
		{
			Play();
		}
	}

	private Quaternion GetInitRotation()
	{
	    return tForm.rotation;
	}

	private Transform GetInitTransform()
	{
	    return tForm;
	}

	public void ResetRotation()
	{
		tForm.rotation = initRotation;
	}
}
