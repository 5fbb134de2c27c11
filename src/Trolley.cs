/*
 * Sets both wheels' Rotate timing from the body's x velocity, and silences its audio when the
 * trolley is nearly still.
 */
using UnityEngine;

public class Trolley : MonoBehaviour {
	
	public 	GameObject	wheel1;
	public 	GameObject	wheel2;
	
	Rotate 	rot1;
	Rotate	rot2;
	
	// Use this for initialization
	void Start () {
		if (wheel1 && wheel1.GetComponent<Rotate>())
			rot1 = wheel1.GetComponent<Rotate> ();
		if (wheel2 && wheel2.GetComponent<Rotate>())
			rot2 = wheel2.GetComponent<Rotate> ();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (rot1) {
			rot1.timeSec = new Vector3 (0, 0, 2.4f / rigidbody.velocity.x);
		}
		
		if (rot2) {
			rot2.timeSec = new Vector3 (0, 0, 2.4f / rigidbody.velocity.x);
		}
		
		if (audio) {
			// The volume is 1 above 0.2 units per second in either direction. Otherwise it is 0.
			if (Mathf.Abs (rigidbody.velocity.x) > 0.2f)
				audio.volume = 1;
			else
				audio.volume = 0;
			
		}
	}
}
