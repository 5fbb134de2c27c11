/*
 * Turns this object about the vertical axis to face the main camera while it is in front of the
 * camera, and hides its own renderer when it is behind.
 */
using UnityEngine;

public class BillboardLaub : MonoBehaviour 
{
	private Transform mainCamTransform;
	private Transform cachedTransform;
	private Renderer m_renderer;

	private void Awake() 
	{
		mainCamTransform = Camera.main.transform;
		cachedTransform = transform;

		// use the renderer of its first child if it has one
		if (cachedTransform.childCount > 0)
		{
			m_renderer = cachedTransform.GetChild(0).renderer;
		}
	}

	private void Update() 
	{
		// is mesh really visible?
		if (m_renderer != null) 
		{
			// Returns early while the first child's renderer is off screen; with no child, every
			// frame is handled.
			if (!m_renderer.isVisible) 
			{
				return;
			}
		}

		Vector3 relativePos;
		Vector3 mCamInstancePos = mainCamTransform.InverseTransformPoint(cachedTransform.position);

		if (mCamInstancePos.z >= 0.0f) 
		{
			relativePos = mainCamTransform.position - cachedTransform.position;
			// Only the height difference is left, so the object looks at the camera's x and z at
			// its own height: a camera at (2,5,0) and an object at (0,1,0) give the target
			// (2,1,0).
			relativePos.x = relativePos.z = 0.0f;
			cachedTransform.LookAt(mainCamTransform.position - relativePos);
			
			if (renderer !=  null)
			{
				renderer.enabled = true;
			}
		} 
		else 
		{
			if (renderer !=  null) 
			{
				renderer.enabled = false;
			}
		}
	}
}
