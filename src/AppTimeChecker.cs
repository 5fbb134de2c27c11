/*
 * Stores pause and resume times through LivesController's timer storage and compares them on each
 * resume. Start runs the resume path once, so a launch is compared with the time saved at the last
 * pause or quit. Only a resume time earlier than the pause time changes anything. That gap is
 * spent in steps of the life recovery time, one life per step, and the remainder moves the lives
 * timer.
 */
using UnityEngine;
using System;

public class AppTimeChecker : MonoBehaviour {


    void Start()
    {
        OnApplicationPause(false);
    }

   
    void OnApplicationPause(bool pauseStatus) 
    {
        // Application has been paused
        if(pauseStatus)
        {
            this.appPaused = System.DateTime.Now;
        }
        // Application has been resumed
        else
        {
            this.appResumed = System.DateTime.Now;

			if (appPaused != System.DateTime.MinValue && appResumed != System.DateTime.MinValue){
           	 	//difference between paused and resumed 
            	int difference = (int)appResumed.Subtract(this.appPaused).TotalSeconds;
				if (difference < 0) {// if last Time Smaller than now - CHEAT

	                Debug.Log(" THERE WAS A CHEAT OF " + difference + " SEC");
					difference = Mathf.Abs(difference);
                	int livesCount = LivesController.GetHealthCount();
   
	                // The recovery time comes from game settings in minutes and defaults to "30".
	                // int.Parse throws if the stored text is not a whole number.
	                int timeFor1Life = int.Parse(Settings.getGameData("LivesRecoveryTimeMinutes", "30"));
                    Debug.Log("timeFor1Life: " + timeFor1Life);
                 
	                // For example, a gap of -100 seconds becomes 100. With 30 minutes per life and
	                // 3 lives, one pass leaves 2 lives and -1700 seconds, so the loop ends.
	                while ((livesCount > 0)&&(difference > 0)){
	                    livesCount--;
	                    difference -= (timeFor1Life * 60);
						if (livesCount == 0) {
	                        LivesController.DecreaseHealth(difference);
	                    }else {
	                        LivesController.DecreaseHealth(0);
	                    }
	                }

	                // Continuing the example, the lives timer moves back 1700 seconds. If the loop
	                // took the last life, or no lives were left to start with, the timer is left
	                // unchanged.
	                if (livesCount != 0) {
	                    DateTime curtime = LivesController.GetTimerData("LivesTimer");
	                    curtime = curtime.AddSeconds(difference);
	                    LivesController.SetTimerData("LivesTimer", curtime);
	                } 
				}
			}
        }
    }
	

    private void OnApplicationQuit()
    {
        // Quitting saves a pause time the same way a pause does, so the next launch has a
        // timestamp to compare with.
        this.OnApplicationPause(true);
    }

    /// <summary>
    /// The date the application was paused.
    /// </summary>
    private DateTime appPaused
    {
        get{
            // With nothing stored yet this returns MinValue, which the resume check treats as no
            // data.
            if(PlayerPrefs.HasKey("appPaused")){
                return LivesController.GetTimerData("appPaused");
            }

            return DateTime.MinValue;
        }

        set{
            LivesController.SetTimerData("appPaused", value);
        }
    }

    /// <summary>
    /// The date the application was resumed.
    /// </summary>
    private DateTime appResumed
    {
        get{
            if(PlayerPrefs.HasKey("appResumed")){
                return LivesController.GetTimerData("appResumed");
            }

            return DateTime.MinValue;
        }
        
        set{
            LivesController.SetTimerData("appResumed", value);
        }
    }
	
}
