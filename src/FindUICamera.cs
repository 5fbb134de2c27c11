/*
 * At Start, makes the scene object named "UICamera" this Canvas's world camera.
 */
using UnityEngine;

public class FindUICamera: MonoBehaviour
{
	void Start ()
	{
		GetComponent<Canvas>().worldCamera = GameObject.Find ("UICamera").camera;
	}
}
