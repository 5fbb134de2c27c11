/*
 * Scales the loading label and loading indicator to the screen height when the scene starts. It
 * also exposes calls that show or hide the front background and the loading pair, and each call
 * skips any reference left unassigned.
 */
using UnityEngine;
using System;
/// <summary>
/// Index scene class.
/// </summary>
public class IndexScene : MonoBehaviour
{
	public GameObject		frontBg;
	public GameObject		loadingLabel;
	public GameObject		loading;

	public GameObject[]		players = new GameObject[3];

	public GameObject		dog;
	public GameObject		dogShell;

	public GameObject		ball;

	public float			loadingDelay = 0;


	#region **	BLACK FADE VARIABLES
	public	GameObject  blackFader;

	// start fade tracking booleans
	private bool		fadeInStarted  = false;
	private bool		fadeOutStarted = false;

	// end fade out timer
	private float 		endFadeOutTimer = 0;

	// track the current fade action
	private string		fadeAction = string.Empty;
	
	[HideInInspector]
	public string selectPressed;
	
	/// <summary>
	/// Determines if level loading is done.
	/// </summary>
	private bool loadingLevel = false;

	
	#endregion
	void Awake (){
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start (){
		
		bool boolCheck = true;
		
		// Screens taller than 1500 pixels halve the label and double the indicator, and boolCheck
		// then stops the next branch from scaling them again. A 1600-pixel screen gets 0.5 and 2,
		// not also 0.75 and 1.5.
		if(Screen.currentResolution.height > 1500)
		{
			if ( loadingLabel )
			{
				loadingLabel.transform.localScale = new Vector3( loadingLabel.transform.localScale.x * 0.5f , loadingLabel.transform.localScale.y * 0.5f , 1.0f );
			}
			
			if ( loading )
			{
				loading.transform.localScale = new Vector3( loading.transform.localScale.x * 2f , loading.transform.localScale.y * 2f , 1.0f );
			}
			
			boolCheck = false;
		}
		
		// Heights from 701 to 1500 scale the label by 0.75 and the indicator by 1.5, while 700 or
		// less leaves both unscaled. Every branch sets z to 1 rather than scaling it.
		if(Screen.currentResolution.height > 700 && boolCheck)
		{
			if ( loadingLabel )
			{
				loadingLabel.transform.localScale = new Vector3( loadingLabel.transform.localScale.x * 0.75f , loadingLabel.transform.localScale.y * 0.75f , 1.0f );
			}
			
			if ( loading )
			{
				loading.transform.localScale = new Vector3( loading.transform.localScale.x * 1.5f , loading.transform.localScale.y * 1.5f , 1.0f );
			}
		}
	}
	/// <summary>
	/// Loads the level.
	/// </summary>
	private void LoadLevel()
	{
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update (){
	}

	public void ShowBg( bool show ){
		if(frontBg){
			NGUITools.SetActive(frontBg, show);
		}
	}
	
	public void ShowLoadingLabel(bool show){
		if(loadingLabel){
		    NGUITools.SetActive(loadingLabel, show);
		}
		
		if(loading){
			NGUITools.SetActive(loading, show);
		}
	}
}
