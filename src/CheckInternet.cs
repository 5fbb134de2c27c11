/*
 * Polls a fixed web address with a WWW request every checkTimer seconds and publishes the result
 * to Settings.connectedToInternet, which the ad checks read. Any request error counts as offline.
 */
using UnityEngine;
using System.Collections;

public class CheckInternet : MonoBehaviour
{
	public static CheckInternet instance;

	public bool isConnectedToInternet;
	public float checkTimer = 5f;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		// checkTimer is read only here, so later changes do not alter the interval.
		InvokeRepeating ("PingService", 0.0f, checkTimer);
	}

	void PingService ()
	{
		StartCoroutine (PingGOOGLE ());
	}

	IEnumerator PingGOOGLE ()
	{
		WWW www = new WWW ("https://www.google.com");

		yield return www;

		if (www.error == string.Empty || www.error == null) {
			isConnectedToInternet = true;
		} else {
			isConnectedToInternet = false;
		}

		Settings.connectedToInternet = isConnectedToInternet;

	}
}
