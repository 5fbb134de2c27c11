/// <summary>
/// Logs unlock-popup actions as analytics events under eventName, with the level as the value. Each
/// action has a fixed key. When rvAvailable was false at construction, "_No_RV" is appended to
/// every key. For example, with rvAvailable false, UnlockWithRV("5") produces the key
/// "Click_Unlock_with_RV_No_RV" with the value "5".
/// </summary>
public class UnlockEvents
{
	private bool rvAvailable;
	private bool enoughStrawberries;
	private string eventName = string.Empty;
	
	public UnlockEvents (bool _rvAvailable, bool _enoughStrawberries)
	{
		rvAvailable = _rvAvailable;
		enoughStrawberries = _enoughStrawberries;
	}
	
	public void PopupOpened(string level)
	{
		LogEvent("PopUp_Is_Opened" + (rvAvailable ? "" : "_No_RV"), level);
	
	}
	
	public void UnlockWithStrawberries(string level)
	{
		LogEvent("Click_Unlock_With_Strawberries" + (rvAvailable ? "" : "_No_RV"), level);
  	}
	
	public void UnlockWithRV(string level)
	{
		LogEvent("Click_Unlock_with_RV" + (rvAvailable ? "" : "_No_RV"), level);
	}
	
	public void UnlockWithRVDisabled(string level)
	{
		LogEvent("ClicK_RV_Come_Back_Later" + (rvAvailable ? "" : "_No_RV"), level);
	}
	
	public void UnlockWithPurchase(string level)
	{
		LogEvent("Click_Unlock_with_Store_Purchase" + (rvAvailable ? "" : "_No_RV"), level);
	}
	
	public void PopupClosed(string level)
	{
		LogEvent("Close" + (rvAvailable ? "" : "_No_RV"), level);
	}
	
	private void LogEvent(string key, string value)
	{
		// An event goes to FlurryStats.Instance only when eventName is non-empty; otherwise the
		// call does nothing.
		if(eventName.Length > 0)
		{
            FlurryStats.Instance.LogEvent(eventName, key, value, false);   
		}
	}
}
