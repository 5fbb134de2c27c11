using UnityEngine;
using System;

#if UNITY_ANDROID
using ELAN;
#endif

public class Reminders : MonoBehaviour
{

	public bool test = false;
		
	private ReminderDays rd;
	private string title = "Chasing Pup";
	private string[] messages = {"Help babies find their dog!", "Haven't seen you for a while... come and play!", "There’s a reward waiting for you!"};
		
	private string getMessage()
	{
		int random = UnityEngine.Random.Range(0, messages.Length); 
		return messages[random];	
	}
		
	private void notifyAndroid()
	{
		#if UNITY_ANDROID
		ELANManager.CancelAllNotifications();

		if (PlayerPrefs.HasKey("notify-10min"))
		{
			ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notify-10min"));
		}
		
		if (test)
		{
			int r1 = ELANManager.SendNotification (title, getMessage(), rd.Get10Min());
			PlayerPrefs.SetInt("notify-10min", r1);
		}
		
		if (PlayerPrefs.HasKey("notify-1h"))
		{
			ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notify-1h"));
		}
		
		if (test)
 		{
			int r2 = ELANManager.SendNotification (title, getMessage(), rd.Get1Hour());
			PlayerPrefs.SetInt("notify-1h", r2);
 		}
		
		if (PlayerPrefs.HasKey("notify-24h"))
		{
			ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notify-24h"));
		}
		
		int r3 = ELANManager.SendNotification (title, getMessage(), rd.get24hours());
 		PlayerPrefs.SetInt("notify-24h", r3);
		
		if (PlayerPrefs.HasKey("notify-48h"))
		{
			ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notify-48h"));
		}
		
		int r4 = ELANManager.SendNotification (title, getMessage(), rd.get48hours());
 		PlayerPrefs.SetInt("notify-48h", r4);
		
		if (PlayerPrefs.HasKey("notify-4d"))
		{
			ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notify-4d"));
		}
		
		int r5 = ELANManager.SendNotification (title, getMessage(), rd.get4days());
		PlayerPrefs.SetInt("notify-4d", r5);
		
		int idx = 0;
		
		for (int i=0;i<10;i++)
		{
			
			if (PlayerPrefs.HasKey("notify-f" + i))
			{
				ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notify-f" + i));
			}

			idx = ELANManager.SendNotification (title, getMessage(), rd.getFriday(i+1));

			if (idx > 0)
			{
				PlayerPrefs.SetInt("notify-f" + i, idx);
			}
		}

		#endif
		
	}
		
	void Start ()
	{

		#if !UNITY_ANDROID
		this.test = false;
		#endif
		
		this.rd = new ReminderDays();
		this.notifyAndroid();	
	}
}
