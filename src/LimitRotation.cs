using UnityEngine;

public class LimitRotation : MonoBehaviour 
{
	public 	Vector3 minLimit;
	public 	Vector3 maxLimit;
	
	public	bool	frozen = false;

	private float	minX;
	private float 	maxX;

	private float	minY;
	private float 	maxY;

	private float	minZ;
	private float 	maxZ;

	// Use this for initialization
	void Awake () 
	{
		// Limits are offsets from the starting X angle; Update compares the angle relative to the
		// middle of the range, so limits across 0 hold.
		minX = transform.eulerAngles.x + minLimit.x;
		maxX = transform.eulerAngles.x + maxLimit.x;

		Debug.Log("X: " + minX + " < " + transform.eulerAngles.x + " < " + maxX);
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		float midX = (minX + maxX) * 0.5f;
		float x = midX + Mathf.DeltaAngle(midX, transform.eulerAngles.x);
		if (x < minX || x > maxX)
		{
			float newX = (x < minX) ? minX : maxX;

			transform.eulerAngles = new Vector3(newX, transform.eulerAngles.y, transform.eulerAngles.z);
			// Rotation is locked on hitting a limit, and unFreeze a second later clears the rotation
			// locks.
			rigidbody.freezeRotation = true;
			Invoke("unFreeze", 1f);
		}
	}

	void unFreeze()
	{
		rigidbody.constraints &= ~RigidbodyConstraints.FreezeRotation;
	}
}
