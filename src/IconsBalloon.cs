/*
 * Shows the balloon icon that matches balloonMessage. Start passes the enum name to EnableIcon,
 * which activates each icon whose name up to its first underscore equals that text and deactivates
 * the rest.
 */
using System;
using UnityEngine;

public class IconsBalloon : MonoBehaviour
{
	public GameObject[] icons = new GameObject[3];
	
	public enum BalloonMessage {Angry, BlueCard, BlueKey, Jump, RedCard, RedKey, RunLeft, RunRight, 
		Switch, Throw, Wheel, Dog, None};
	
	public BalloonMessage balloonMessage = BalloonMessage.None;
	
	void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start()
	{	
		EnableIcon(balloonMessage.ToString());
		
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void EnableIcon(string iconId)
	{
		for(int i = 0; i < icons.Length; i++)
		{
			if(icons[i])
			{
				// Null slots are skipped. For None, only an icon named that way would show.
				NGUITools.SetActive(icons[i], GetFirstSegment(icons[i].name) == iconId);
			}
		}
	}
	
	private string GetFirstSegment(string goName)
	{
		// Splits on the underscore character; e.g. "Jump_icon" gives "Jump", and a name with no
		// underscore is returned whole.
		string[] a = goName.Split("_"[0]);
		string b = a[0];
		return b;
	}
}
