using UnityEngine;

public class MoveToGUI : MonoBehaviour 
{
	/// <summary>
	/// Static so every flying pickup shares one lookup; cleared on level load because the objects
	/// die with the scene.
	/// </summary>
	public static GameObject m_GUIRoot;
	public static GameObject m_Target;
	private EndDelegate m_Delegate;
	private string m_LastActivePath;
	private Vector3 m_StartingScale;
	private float m_StartingDistance;
	private Vector3 m_StartingPosition;
	private Vector3 m_TargetOnWorld;
	private Vector3 m_TargetOnScreen;
	private Vector3 m_CoinOnScreen;

	public void SetTarget(string targetpath) 
	{

		//if you are not yet assigned the root or target
		//or if you find what you assigned is not what you want
		if(m_Target == null || m_LastActivePath != targetpath)
		{
			m_GUIRoot = GameObject.Find("UI Root (2D)");

			m_Target = m_GUIRoot.transform.Find(targetpath).gameObject;

			m_LastActivePath = targetpath;
		}

		CalcPositions();
		m_StartingPosition = gameObject.transform.position;
		m_StartingScale = gameObject.transform.localScale;
		m_StartingDistance = Vector3.Distance(gameObject.transform.position, m_TargetOnWorld);
	}

	public void SetEndDelegate(EndDelegate del) 
	{
		m_Delegate = del;
	}

	private void CalcPositions() 
	{
		if(m_GUIRoot == null ||
		   m_Target == null)
		{
			Debug.Log("CANT FIND TARGET");
			return;
		}

		// Projects the UI target through the UI camera, then back into the world at the pickup's
		// own depth so it moves in the main camera's plane.
		m_TargetOnScreen = m_GUIRoot.transform.GetChild(0).GetComponent<Camera>().WorldToScreenPoint(m_Target.transform.position);
		m_CoinOnScreen = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		m_TargetOnScreen.z = m_CoinOnScreen.z;
		m_TargetOnWorld = Camera.main.ScreenToWorldPoint(m_TargetOnScreen);
	}

	void OnLevelWasLoaded(int level) 
	{
		m_GUIRoot = null;
		m_Target = null;
	}

	void Update() 
	{

		// Recomputed each frame since the camera or pickup may have moved.
		CalcPositions();

		gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, m_TargetOnWorld, Time.deltaTime * 30.0f);

		float distance = Vector3.Distance(gameObject.transform.position, m_TargetOnWorld);
		//I add *1.5, because if I dont add it distance starts to get to 0 before 50%
		gameObject.transform.localScale = m_StartingScale * Mathf.Clamp((distance / m_StartingDistance) * 1.5f, 0.5f, 1);

		//calls method when objects are close to their target
		if(distance < 1 && m_Delegate != null) 
		{
			// Called every frame while within 1 unit, so the delegate may run more than once.
			m_Delegate();
		}
	}
}
