using UnityEngine;

// A basic sprite implementation for debugging purposes.
public class SpriteRoot : MonoBehaviour
{
	public bool fakeMember = false;
	
	/// <summary>
	/// Empty body: calling it with either value leaves the sprite unchanged.
	/// </summary>
	public void Hide( bool val )
	{
		
	}
}
