using UnityEngine;

// A basic sprite implementation for debugging purposes.
public class SimpleSprite : SpriteRoot
{
	
}
