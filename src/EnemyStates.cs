using UnityEngine;

public class EnemyStates : MonoBehaviour
{
	/// <summary>
	/// The state codes run from 0 to 6 and must stay distinct.
	/// </summary>
	public const int SLEEP = 0;
	public const int WAKE_UP = 1;
	public const int IDLE = 2;
	public const int RUN = 3;
	public const int CRAWL = 4;
	public const int TRAP = 5;
	public const int RETURN = 6;
	
	/// <summary>
	/// This field is static, so every enemy shares a single state value.
	/// </summary>
	public static int current_enemy_state;
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	public static void Test()
	{
		
	}
}
