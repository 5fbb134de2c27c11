/*
 * Pony model that raises the static OnPonyClicked event with its id when clicked or when Return is
 * pressed, unless Settings.isInPonySwap is set. It can also tween back to its starting pose, or
 * onto the registered player's pose; finishing the latter raises OnChangePony.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SelectPony : MonoBehaviour {
	public static event Action<int> OnPonyClicked;
	public static event Action<int> OnChangePony;

	public int id;

	public Vector3 initPosition;
	public Quaternion initRotation;

	public string theName = "Player";

	// Use this for initialization
	void Start () {
		// Captured in Start so that MoveToInitPosition returns to the pose held when the scene
		// began.
		initPosition = this.transform.position;
		initRotation = this.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		// Every active instance polls Return, so one press raises OnPonyClicked once per pony.
		if (Input.GetKeyDown(KeyCode.Return)) {
			OnMouseDown();
		}
	}

	void OnMouseDown() {
		if (Settings.isInPonySwap) {
			return;
		}
		if (Registry._debug) {
			Debug.LogWarning(theName + " with id=" + id + " pressed! > " + Time.time);
		}
		if(OnPonyClicked != null)
			OnPonyClicked (id);
	}

	#region helper functions
	public void MoveToInitPosition() {
		this.transform.DOMove(initPosition, 2f);
		this.transform.DORotate(initRotation.eulerAngles, 2f);
	}
	public void MoveToCenter() {
		if(Registry.player == null)
			return;
		this.transform.DOMove(Registry.player.transform.position, 2f);
		this.transform.DORotate(Registry.player.transform.rotation.eulerAngles, 2f).OnComplete(myCompleteFunction);
	}
	
	void myCompleteFunction() {
		Debug.LogWarning("Finished!!!");
		if(OnChangePony != null)
			OnChangePony (id);
	}
	#endregion
}
