/*
 * Sizes the back button and coins panel to the screen in Awake, then in Start finds the scene
 * controller, the four character objects and the coins UI, and records the last active player
 * through PlayerManager. Each frame it polls the "BackB" virtual button and asks PlayerScene to
 * load the map.
 */
using UnityEngine;

public class SelectUI : MonoBehaviour {
	public GameObject backBtn;
	public GameObject sceneControl;
	public GameObject coinsPanel;
	public GameObject coinsLabel;
	public GameObject[] players = new GameObject[4];
	public string loadScene = "map";
	GameObject player2;
	float coinsPanelScaleF = 0.4f;

	void Awake()
	{
		// Starts true and is cleared on the macOS editor or player and the Windows editor, so the
		// resizing below runs only on other platforms.
		bool _isAndroidPC = true;
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			_isAndroidPC = false;
		}
		if (Screen.currentResolution.height > 1500 && _isAndroidPC)
		{
			if (backBtn)
			{
				backBtn.transform.localScale = new Vector3(1f, 1f, 1f);
				backBtn.transform.localPosition = new Vector3(112.5F, -112.5F, 0F);
			}
			coinsPanelScaleF = 1f;
			// Cleared so the 700 check below cannot overwrite the larger sizes. For example, a
			// 1080-high device gets scale 0.75 and coins 0.65, while anything up to 700 keeps 0.4.
			_isAndroidPC = false;
		}
		if (Screen.currentResolution.height > 700 && _isAndroidPC)
		{
			if (backBtn)
			{
				backBtn.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				backBtn.transform.localPosition = new Vector3(85F, -85F, 0F);
			}
			coinsPanelScaleF = 0.65f;
		}
	}

	// Use this for initialization
	void Start () {
		FindUIElements();
	}

	// Update is called once per frame
	void Update () {
		BackBtnPressed();
	}

	void BackBtnPressed(){
		VCButtonBase VCB = VCButtonBase.GetInstance("BackB");
		if (VCB && VCB.PressEndedThisFrame)
		{
			// A press counts only if the touch was still over the button when it was released, or
			// whenever DRUtils.EditorMode() is true.
			if (VCB.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
			{
				Debug.LogWarning ("BackB pressed at > " + Time.time);
				if (sceneControl)
				{
					sceneControl.GetComponent<PlayerScene>().LoadMap();
				}
			}
		}
	}

	void FindUIElements()
	{
		sceneControl = GameObject.Find("Scene Control (player)");
		if(sceneControl)
		{
			for(int i = 0; i < players.Length; i++)
			{
				// Copied before the name lookups below, so a slot that PlayerScene fills is never
				// replaced by a scene search.
				players[i] = sceneControl.GetComponent<PlayerScene>().players[i];
			}
		}
		if(!players[0])
			players[0] = GameObject.Find("emma_2");
		if(!players[1])
			players[1] = GameObject.Find("kim");
		if(!players[2])
			players[2] = GameObject.Find("Eva");
		if(!players[3])
			players[3] = GameObject.Find("mike");
		
		// Runs after the player slots are resolved.
		SetActivePlayer ();

		coinsPanel = GameObject.Find("Coins Panel");
		if(coinsPanel)
		{
			RescaleCoinsPanel();
		}
		coinsLabel = GameObject.Find("coins-lbl");
		if(coinsLabel)
		{
			coinsLabel.GetComponent<UILabel>().text = CoinManager.GetInstance().GetTotalCoins().ToString();
		}
		player2 = GameObject.Find("kim");
		if(player2)
		{			
		}
	}

	void RescaleCoinsPanel()
	{
		float oldScale = coinsPanel.transform.localScale.x;
		float oldX = coinsPanel.transform.localPosition.x;
		float newScale = coinsPanelScaleF;
		coinsPanel.transform.localScale = new Vector3(newScale, newScale, 1);
		// Keeps the panel's offset in proportion to its scale. For example, oldX 200 at scale 0.5
		// with a new scale of 1 gives x 400 and y 400/2-10 = 190.
		float newX = (oldX * newScale)/oldScale;
		coinsPanel.transform.localPosition = new Vector3(newX, newX/2-10, coinsPanel.transform.localPosition.z);
	}

	public void SetActivePlayer()
	{
		PlayerManager.GetInstance().SetLastActivePlayer();
	}
}
