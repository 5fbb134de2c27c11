/*
 * Turns a projectile into a short-lived burst when it hits anything other than the player. Physics
 * is frozen and a child named "Core" is hidden. The object is destroyed after 2 seconds, and one
 * piece is spawned with a random velocity and destroyed after the same delay.
 */
using UnityEngine;
using System;

public class ProjectileHandler : MonoBehaviour
{
	public GameObject part;
	
	void OnCollisionEnter(Collision collision) 
	{
		if(collision.collider.CompareTag("Player"))
		{
			return;
		}
		
		// Making the body kinematic and its collider a trigger stops further bounces during the 2
		// seconds before removal.
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		collider.isTrigger = true;
		
	
		Transform core = transform.Find("Core");
	
		if(core)
		{
			core.gameObject.SetActive(false);
		}
		
		Destroy(gameObject, 2f);
		
		GameObject _Part = (GameObject)Instantiate(part, transform.position, Quaternion.identity);
		
		// The vertical range of -5 to 20 sends the piece upward more often than down.
		_Part.rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 20), UnityEngine.Random.Range(-5f, 5f)); 
			
		Destroy(_Part, 2f);
    }
}
