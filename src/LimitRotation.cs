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
		// Limits are offsets from the starting X angle; eulerAngles stays in 0 to 360, so limits
		// across 0 can never both hold.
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
		if (transform.eulerAngles.x < minX || transform.eulerAngles.x > maxX)
		{
			float newX = (transform.eulerAngles.x < minX) ? minX : maxX;

			transform.eulerAngles = new Vector3(newX, transform.eulerAngles.y, transform.eulerAngles.z);
			// Rotation is locked on hitting a limit, and unFreeze a second later clears only the Z
			// lock.
			rigidbody.freezeRotation = true;
			Invoke("unFreeze", 1f);
		}
	}

	void unFreeze()
	{
		rigidbody.constraints &= ~RigidbodyConstraints.FreezeRotationZ;
	}
}
