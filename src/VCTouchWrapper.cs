/*
 * Holds a changeable copy of one touch's finger id, phase and positions. It can be filled from a
 * Unity Touch, built from a bare screen position as a began touch on finger 0, or emptied with
 * Reset. Active is true only in the Began, Moved and Stationary phases.
 */
using UnityEngine;

public class VCTouchWrapper
{
	public int fingerId;
	public TouchPhase phase;
	public Vector2 position;
	public Vector2 deltaPosition;
	
	public bool visited;
	
	public bool debugTouch;
	
	public VCTouchWrapper()
	{
		this.visited = false;
		this.position = new Vector2();
		this.deltaPosition = new Vector2();
		// A new wrapper starts out Canceled with finger -1, so it is not Active. Reset leaves it
		// Ended instead.
		this.phase = TouchPhase.Canceled;
		this.fingerId = -1;
	}
	
	/* It's possible an old-format touch (i.e. just Input.mousePosition) was passed into VectorLine methods. */
	public VCTouchWrapper( Vector2 position )
	{
		this.visited = true;
		this.position = position;
		this.deltaPosition = new Vector2();
		this.fingerId = 0;
		this.phase = TouchPhase.Began;
	}
	
	public VCTouchWrapper( Touch touch )
	{
		Set( touch );
	}
	
	public void Reset()
	{
		this.visited = false;
		this.position = Vector2.zero;
		this.deltaPosition = Vector2.zero;
		this.phase = TouchPhase.Ended;
		this.fingerId = -1;
		debugTouch = false;
	}
	
	public bool Active
	{
		get
		{
			return (this.phase == TouchPhase.Began || this.phase == TouchPhase.Moved || this.phase == TouchPhase.Stationary);
		}
	}
	
	public void Set( Touch touch )
	{
		this.visited = true;
		this.position = touch.position;
		this.deltaPosition = touch.deltaPosition;
		this.phase = touch.phase;
		this.fingerId = touch.fingerId;
	}
}
