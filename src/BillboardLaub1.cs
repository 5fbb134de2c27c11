/*
 * Turns this object about the x axis toward the main camera, and shows its renderer only while the
 * object is on or above the camera's local horizontal plane.
 */
using UnityEngine;

public class BillboardLaub1 : MonoBehaviour 
{
	private Transform mainCamTransform, cachedTransform;

	private void Start() 
	{
		mainCamTransform = Camera.main.transform;
		cachedTransform = transform;
	}

	private void Update() 
	{
		Vector3 relativePos;
		Vector3 mCamInstancePos = mainCamTransform.InverseTransformPoint(cachedTransform.position);

		if (mCamInstancePos.y >= 0.0f) 
		{
			relativePos = mainCamTransform.position - cachedTransform.position;
			relativePos.z = relativePos.y = 0.0f;
			cachedTransform.LookAt(mainCamTransform.position - relativePos);

			renderer.enabled = true;
		} 
		else 
		{
			renderer.enabled = false;
		}
	}
}
