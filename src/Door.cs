/*
 * Moves and rotates the object between its start pose and an offset pose read from a CommandData
 * component on the same object, tweening over its tweenTime. The pose is captured in Start, so
 * Open and Close are relative to where the object began. Without CommandData, only the on flag
 * changes.
 */
using UnityEngine;
using DG.Tweening;

public class Door : CallaNixObject {

	private Vector3 initialPos;
	private Vector3 initialRot;
	
	private CommandData commData;

	private bool on = false;

	private float tweenTime;
	
	void Awake()
	{
		commandsArray = new string[] { "Open", "Close", "Switch" };
	}
	
	void Start () 
	{	
		initialPos = transform.position;
		initialRot = transform.eulerAngles;
		
		commData = gameObject.GetComponent<CommandData>();
		
		if(commData)
			tweenTime = commData.tweenTime;
		else
			Debug.LogWarning("CommandData component not found on '" + gameObject.name + "'");
	}
	
	public void Open ()
	{
		if(commData)
		{
			LeanTween.cancel(gameObject);
			
			// A zero offset skips that channel; for example, position (0, 3, 0) with rotation zero
			// only slides the door 3 units up.
			if(commData.position != Vector3.zero)
			{
				Vector3 finalPos = initialPos+commData.position;
				transform.DOMove(finalPos, tweenTime);
			}
			
			if(commData.rotation != Vector3.zero)
			{
				Vector3 finalRot = initialRot+commData.rotation;
				transform.DORotate(finalRot, tweenTime);
			}

			if(audio && !on)
				audio.Play();
		}

		on = true;
	}

	public void Close ()
	{
		if(commData)
		{
			LeanTween.cancel(gameObject);		
		
			if(commData.position != Vector3.zero)
				transform.DOMove(initialPos, tweenTime);
			
			if(commData.rotation != Vector3.zero)
				transform.DORotate(initialRot, tweenTime);
			
			if(audio && on)
				audio.Play();
		}

		on = false;
	}
	
	public void Switch()
	{
		if(on)
			Close();
		else
			Open();
	}
}
