using UnityEngine;

/// <summary>
/// Marks the intro as playing and locks player controls; runs once.
/// </summary>
public class Action_Start_Intro : BaseAction
{
 	void	Start()
	{
	}
	
	//--- Stand Up In The City ---
	public override void Execute()
	{
		Registry.introIsPlaying = true;

		// Disable player controlls
		if( Registry.player ) {
			// Locks controls for 1.0, the value passed to DisableControls.
			Registry.player.GetComponent<BotCtrl>().DisableControls(1.0f);
		}
		
		// This action will be performed only once
		Disable();
	}
}
