/*
 * Moves the object vertically at speed units per second and wraps it between initPos.y + minPos
 * and initPos.y + maxPos. Example: starting at y 0 with a -1..1 range and speed 0.5, the object
 * passes 1 after about 2 s and then jumps to -1. ChangeDirection reverses travel, which moves the
 * wrap to the other end.
 */
using UnityEngine;

public class Cycle : MonoBehaviour {
	public float speed = .5f;

	private Vector3 initPos;
	private Vector3 newPos;
	public float minPos = -1f;
	public float maxPos = 1f;


	void Awake () {
		initPos = transform.position;
		if(minPos > maxPos){
			float tmp = minPos;
			minPos = maxPos;
			maxPos = tmp;
		}
	}

	void Start () {
	}

	void Update () {
		if(transform.position.y > initPos.y + maxPos && speed > 0){
			transform.position = new Vector3(transform.position.x, initPos.y + minPos, transform.position.z);
		}
		if(transform.position.y < initPos.y + minPos && speed < 0){
			transform.position = new Vector3(transform.position.x, initPos.y + maxPos, transform.position.z);
		}

		transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
	}

	public void ChangeDirection(){
		speed *= -1;
	}
}
