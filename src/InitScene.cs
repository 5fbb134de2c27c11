/*
 * Applies the chosen graphics quality at start. Each frame it then checks whether the PSDKSetup
 * component reports ready, and once it does, loads the configured scene after loadingTimeout
 * seconds. loadSceneStarted makes sure the load is scheduled at most once.
 */
using UnityEngine;

public class InitScene : BaseScene 
{
	public enum Quality : int{
		Low,
		Medium,
		High
	}
	

	public Quality graphicsQuality = Quality.Medium;
	
	public bool changeQuality = true;
	
	public bool loadScene = true;
	
	public string sceneToLoad = "";
	public float loadingTimeout = 1f;
	
	private bool loadSceneStarted = false;
	
	
	/// <summary>
	/// The PSDK setup is ready.
	/// </summary>
	private bool psdkIsReady = false;
	private PSDKSetup psdkSetupC = null;
	
	private GameObject psdkSetup = null;
	
	
	#region Initialization
	// Use this for initialization
	void Start ()
	{
		psdkSetup = GameObject.Find("PSDKSetup");
		
		if(psdkSetup != null){
			psdkSetupC = psdkSetup.GetComponent<PSDKSetup>();
		}
		
		if(changeQuality)
		{
			QualitySettings.SetQualityLevel ( QualityIndex(this.graphicsQuality) , true );
		}
	}
	#endregion
	
	// Update is called once per frame
	void Update ()
	{
		if(!loadSceneStarted)
		{
			// With no object named PSDKSetup, psdkIsReady stays false and no scene is ever
			// scheduled.
			if(psdkSetup != null)
			{
				psdkIsReady = psdkSetupC.psdkReady;
			}
			
			if(psdkIsReady){
				
				// A negative timeout is clamped to 0, so Invoke gets no negative delay.
				if(loadingTimeout < 0){
					loadingTimeout = 0;
				}
				
				// If loading is off or no scene name is set, nothing is scheduled and the check
				// repeats every frame.
				if(loadScene && sceneToLoad != string.Empty )
				{
					Invoke("LoadMainScene", loadingTimeout);
					loadSceneStarted = true;
				}
			}
		}
	}
	
	int QualityIndex(Quality qualityValue)
	{
		int index = Registry.MEDIUM_QUALITY;
		
		switch(qualityValue)
		{
		case Quality.Low:
			index = Registry.LOW_QUALITY;
			break;
		case Quality.Medium:
			index = Registry.MEDIUM_QUALITY;
			break;
		case Quality.High:
			index = Registry.HIGH_QUALITY;
			break;
		}
		
		return index;
	}
	
	private void LoadMainScene()
	{
		Application.LoadLevel(sceneToLoad);
	}
}
