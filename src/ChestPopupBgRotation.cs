/*
 * Rotates the object about Z by a static angle that every active instance advances each frame;
 * OnEnable applies it at once, so a re-enabled background carries on from the shared angle.
 */
using UnityEngine;

public class ChestPopupBgRotation : MonoBehaviour
{
	public static float angle;

	public float rotationSpeed = 1f;

	private void OnEnable()
	{
		base.transform.localEulerAngles = new Vector3(0f, 0f, angle * rotationSpeed);
	}

	private void Update()
	{
		angle += Time.deltaTime;
		base.transform.localEulerAngles = new Vector3(0f, 0f, angle * rotationSpeed);
	}
}
