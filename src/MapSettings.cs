/*
 * Static fields shared between the drag scripts: drag timing, background start and stop positions,
 * measured distance, and whether the map is tweening.
 */
using UnityEngine;

public class MapSettings : MonoBehaviour {
	public static float dragTime;
	public static float minDragTime = 1.0f;
	public static Vector2 dragStartPos = Vector2.zero;
	public static Vector2 dragStopPos = Vector2.zero;
	public static float dragDistance = 0;
	public static float minDragDistance = 20;
	public static bool isTweening;
	public static bool testMode;
	public static int activeGate = 1;
}
