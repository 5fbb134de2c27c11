/*
 * Drives a Rigidbody along one horizontal axis at escalatorSpeed * speed * direction, keeping
 * vertical velocity and zeroing the other axis. Position constraints freeze the unused axis, and
 * direction is fixed in Start from the two booleans.
 */
using UnityEngine;

public class MovableObj : MonoBehaviour 
{
	public enum axisEnum{X, Z};
	
	public axisEnum _activeAxis;
	
	public bool forward = true;
	public bool positiveDirection = true;
	public float speed = 5;
	
	private int direction;
	
	[HideInInspector]
	public float escalatorSpeed;
	
	axisEnum activeAxis
	{
	    get { return _activeAxis; }
	    set 
	    { 
	        _activeAxis = value;
	        UpdateConstraints(); 
	    }
	}

	void Start () 
	{
		direction = GetDirection();
		
		UpdateConstraints();
	}

	void Update () 
	{
	}
	
    void FixedUpdate () 
    {
		// With escalatorSpeed at its default of 0 there is no horizontal motion; escalatorSpeed 1,
		// speed 5 and direction -1 give -5.
		if(activeAxis ==  axisEnum.X)
	    	rigidbody.velocity = new Vector3(escalatorSpeed*speed*direction, rigidbody.velocity.y, 0);
	    else
	    	rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, escalatorSpeed*speed*direction);
    }
    
    public void Disable () 
    {
		gameObject.SetActive(false);
    }
    
    void UpdateConstraints()
    {
		if(activeAxis == axisEnum.X)
		{
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
			rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
		}
    }
    
    int GetDirection()
    {
	    // Product of two signs: forward false with positiveDirection true gives -1, and both false
	    // gives 1.
	    return (BoolToDirection(forward))*(BoolToDirection(positiveDirection));
    }
    
    void SetDirection()
    {
	    direction = (BoolToDirection(forward))*(BoolToDirection(positiveDirection));
    }
    
    int BoolToDirection(bool param)
    {
	    return (param) ? 1 : -1;
    }

}
