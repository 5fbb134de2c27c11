/*
 * Schedules local Android notifications when the app is paused or quits, and cancels them when it
 * resumes. One notification (id 5) fires once lives are full again, and four others (ids 1 to 4)
 * fire one, two, four and five days later. Scheduling sets PlayerPrefs flags so
 * CancelNotifications knows which ids to cancel. The first instance clears those flags in Start
 * and keeps itself across scene loads.
 */
using UnityEngine;
using Area730.Notifications;

public class NotificationCreator : MonoBehaviour
{
	public static NotificationCreator instance;
	

	void Start(){
		// The first instance clears leftover scheduling flags and becomes the shared one; a later
		// copy on another object destroys its own object.
		if (instance == null)
		{
			if(PlayerPrefs.HasKey("notificationHealth")){
				PlayerPrefs.DeleteKey("notificationHealth");
			}
			if(PlayerPrefs.HasKey("notificationDaily")){
				PlayerPrefs.DeleteKey("notificationDaily");
			}
			instance = this;
		}else if (instance.gameObject != gameObject){
			Destroy (gameObject);
		}
		RegisterNotifications ();
		DontDestroyOnLoad (instance.gameObject);
	}

	void OnApplicationQuit()
	{
		CreateHealthNotification();
		CreateDailyNotifications();
	}

	void OnApplicationPause(bool pauseStatus) {
		// Going to the background schedules both sets; coming back cancels whatever the flags say
		// was scheduled.
		if (pauseStatus)
		{
			CreateDailyNotifications ();
			CreateHealthNotification ();
		} else
		{
            CancelNotifications();
		}
	}

    public static void CancelNotifications()
    {
        // The flags only record that a group was scheduled at some point, so each group's ids are
        // cancelled as a whole.
        if (PlayerPrefs.HasKey("notificationHealth"))
            AndroidNotifications.cancelNotification(5);

        if (PlayerPrefs.HasKey("notificationDaily"))
        {
            AndroidNotifications.cancelNotification(1);
            AndroidNotifications.cancelNotification(2);
            AndroidNotifications.cancelNotification(3);
            AndroidNotifications.cancelNotification(4);
        }
    }

	public static void CreateHealthNotification()
	{
        // There is nothing to announce at full lives; otherwise the notification fires after the
        // remaining refill time.
        if (LivesController.GetHealthCount() == LivesController.GetMaxHealthCount())
            return;
		long timeLeft = LivesController.GetTimeLeftToFullHealth ();
        string title = Settings.getGameData("LocalNotificationTitle", "Fairy Rush");
        string message = Settings.getGameData("LocalNotificationMessage", "All lives are restored. Let’s collect the rainbow pieces!");
        CreateAndroidNotification(title, message, timeLeft, 5);
	}

	public static void CreateDailyNotifications()
	{
		// Delays are in seconds, so one day is 24*60*60 = 86400. Ids 1 to 4 match the ones
		// cancelled in CancelNotifications.
		long dayBefore = 24 * 60 * 60;
		long twoDays = 2 * 24 * 60 * 60;
		long fourDays = 4 * 24 * 60 * 60;
		long fiveDays = 5 * 24 * 60 * 60;

        string title = Settings.getGameData("LocalNotificationTitle", "Pony is ready to go!");

        string daysBefore1 = Settings.getGameData("LocalNotificationMessage_After_1Day", "Pony and Fairy need your help! Come and play!");
        string daysBefore2 = Settings.getGameData("LocalNotificationMessage_After_2Days", "We need to restore the Rainbow Tower! Hurry up!");
        string daysBefore4 = Settings.getGameData("LocalNotificationMessage_After_4Days", "It's up to us to save the rainbow! Let's go!");
        string daysBefore5 = Settings.getGameData("LocalNotificationMessage_After_5Days", "We miss you! Abracadabra!");

		CreateAndroidNotification(title, daysBefore1, dayBefore, 1);
		CreateAndroidNotification(title, daysBefore2, twoDays, 2);
		CreateAndroidNotification(title, daysBefore4, fourDays, 3);
		CreateAndroidNotification(title, daysBefore5, fiveDays, 4);
	}

	private static void CreateAndroidNotification(string title, string message, long delay, int notificationId = 5) {
		var builder = new NotificationBuilder (notificationId, title, message);
			// The delay is converted from seconds to milliseconds below, so 86400 becomes
			// 86,400,000.
			builder.setTicker("New notification arrived!")
				.setDefaults(-1)//include sound, lights and vibration
				.setAlertOnlyOnce(true)
				.setDelay(delay*1000)
				.setRepeating(false)
				.setAutoCancel(true);
		var notification = builder.build ();
		AndroidNotifications.scheduleNotification (notification);
        // Id 5 marks the health notification; any other id sets the shared daily flag that
        // CancelNotifications reads.
        if (notificationId == 5)
            PlayerPrefs.SetInt("notificationHealth", notificationId);
        else
			PlayerPrefs.SetInt("notificationDaily", 1);
	}

	private static void CreateIOSNotification(string title, string message, long delay){
	}

	private void RegisterNotifications(){
	}
}
