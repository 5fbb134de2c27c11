/*
 * Slides the object to an offset from its start position with LeanTween and spins its gear objects
 * while it moves. Open and Close set on and restart every gear's Rotate in the matching direction.
 * When the move tween completes, OnCompleteTween stops all gears.
 */
using UnityEngine;
using System.Collections;

public class Motor : CallaNixObject {
	
	public GameObject[] gears = new GameObject[4];
	
	private float[] gearSpeed = new float[4];
	
	private int index;
	
	private Vector3 initialPos;
	private CommandData commData;
	private bool on = false;
	private float tweenTime;

	private Hashtable optional;

	void Awake()
	{
		commandsArray = new string[] { "Open", "Close", "Switch" };

		optional = new Hashtable();
		optional.Add("ease", LeanTweenType.linear);
		// LeanTween calls this method by name when a move finishes.
		optional.Add("onComplete", "OnCompleteTween");
	}
	
	void Start () 
	{	
		initialPos = transform.position;
		
		commData = gameObject.GetComponent<CommandData>();

		if(commData)
			tweenTime = commData.tweenTime;
		else
			Debug.LogWarning("CommandData component not found on '" + gameObject.name + "'");
		
		// Stores each gear's base speed by index; gears needs at most four entries, each with a
		// Rotate, to fit gearSpeed.
		foreach(GameObject go in gears)
		{
			gearSpeed[index] = go.GetComponent<Rotate>().timeSec.x;
			
			index++;
		}
	}

	void Update () 
	{
	}
	
	public void Open ()
	{
		if(commData)
		{
			LeanTween.cancel(gameObject);
			
			if(commData.position != Vector3.zero)
			{
				Vector3 finalPos = initialPos+commData.position;
				LeanTween.move(gameObject, finalPos, tweenTime, optional);
			}
		}
		
		on = true;		
		GearsOn(true);
	}

	public void Close ()
	{
		if(commData)
		{
			LeanTween.cancel(gameObject);		
		
			if(commData.position != Vector3.zero)
				LeanTween.move(gameObject, initialPos, tweenTime, optional);
		}
		
		on = false;		
		GearsOn(false);
	}
	
	public void Switch()
	{
		if(on)
			Close();
		else
			Open();
	}
	
	void OnCompleteTween()
	{
		foreach(GameObject go in gears)
		{
			go.GetComponent<Rotate>().play = false;
		}
	}
	
	void GearsOn(bool activate)
	{
		index = 0;
		
		foreach(GameObject go in gears)
		{
			go.GetComponent<Rotate>().play = true;
			// Direction comes from on, set just before the call: a stored speed of 2 becomes 2
			// when opening and -2 when closing.
			go.GetComponent<Rotate>().timeSec = new Vector3(gearSpeed[index]*BoolToDirection(on), 0, 0);
			
			index++;
		}
	}

	
	int BoolToDirection(bool param)
	{
	    return (param) ? 1 : -1;
	}

}
