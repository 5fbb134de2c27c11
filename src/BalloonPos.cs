/*
 * Pins this object at deltaPos from the registry player each frame and, for calcTime seconds,
 * stores its screen point and offset from screen centre in Settings.
 */
using UnityEngine;

public class BalloonPos : MonoBehaviour 
{
	public Vector3 deltaPos;

	private GameObject player;
	private Vector3 headPos = Vector3.zero;
	public float calcTime = 2.0f;
	
	void Start () 
	{
		player = Registry.player;
	}
	
	void Update () 
	{
		this.transform.position = player.transform.position + deltaPos;
	}
	
	void LateUpdate()
	{
		if(calcTime <= 0.0f)
			return;
		
		float width = Screen.width - 1;
		float height = Screen.height - 1;
		
		headPos = Camera.main.WorldToScreenPoint(this.transform.position);
		Settings.playerHeadPos = new Vector2(headPos.x, headPos.y);
		// For a 1920-wide screen, x 1000 gives (1000 - 959.5) / balloonScale.
		Settings.balloonDeltaPos = (new Vector2(headPos.x - width*0.5f, headPos.y - height*0.5f))/Settings.balloonScale;
		
		calcTime -= Time.deltaTime;
		if(calcTime < 0.0f){
			calcTime = 0.0f;
		}
	}
}
