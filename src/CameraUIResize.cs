/*
 * Sizes the orthographic camera to half the screen height (integer division), so one world unit is
 * one pixel, and parks it far off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraUIResize : MonoBehaviour
{
	private void Start()
	{
		base.camera.orthographicSize = Screen.height / 2;
		base.transform.position = new Vector3(-9999f, -9999f, 0f);
	}
}
