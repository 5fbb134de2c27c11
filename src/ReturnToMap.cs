/// <summary>
/// Lazily created single shared holder of a flag that defaults to showing the map on start.
/// </summary>
public class ReturnToMap
{
	public static ReturnToMap instance;
	
	public bool ShowMapOnStart = true;
	
	public static ReturnToMap GetInstance()
	{
		if(instance == null)
		{
			instance = new ReturnToMap();
		}
		
		return instance;
	}
}
