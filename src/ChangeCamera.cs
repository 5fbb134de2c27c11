/*
 * Drives ten cameras, the on-screen controls, player visibility and scene loading from serialized
 * flags. Each camera flag's setter applies it at once, and Start and Update also copy every flag
 * onto its camera, so a value written straight to the serialized field still reaches the camera on
 * the next frame. Update pushes the control flag through EnableControls, which touches objects
 * only when the value differs from the last one applied. The three load flags start at most one
 * load between them, and SkipAnim jumps the allcams clip forward after skipDelay seconds.
 */
using UnityEngine;

public class ChangeCamera : MonoBehaviour {
	public Camera camera_0;
	public Camera camera_1;
	public Camera camera_2;
	public Camera camera_3;
	public Camera camera_4;
	public Camera camera_5;
	public Camera camera_6;
	public Camera camera_7;
	public Camera camera_8;
	public Camera camera_9;
	
	[SerializeField]
	private bool _cam0;
	/// <summary>
	/// Setting the property switches camera_0 immediately when it is assigned; the other flags
	/// follow this pattern, with kay, oscaras, sara and pukumuku driving camera_4, camera_5,
	/// camera_6 and camera_9.
	/// </summary>
	public bool cam0 {
		get {
			return _cam0;
		}
		set {
			_cam0 = value;
			if (camera_0)
				 camera_0.enabled = _cam0;
		}
	}
	
	[SerializeField]
	private bool _cam1;
	public bool cam1 {
		get {
			return _cam1;
		}
		set {
			_cam1 = value;
			if (camera_1)
				 camera_1.enabled = _cam1;
		}
	}
	
	[SerializeField]
	private bool _cam2;
	public bool cam2 {
		get {
			return _cam2;
		}
		set {
			_cam2 = value;
			if (camera_2)
				 camera_2.enabled = _cam2;
		}
	}
	
	[SerializeField]
	private bool _cam3;
	public bool cam3 {
		get {
			return _cam3;
		}
		set {
			_cam3 = value;
			if (camera_3)
				 camera_3.enabled = _cam3;
		}
	}
	
	[SerializeField]
	private bool _kay;
	public bool kay {
		get {
			return _kay;
		}
		set {
			_kay = value;
			if (camera_4)
				 camera_4.enabled = _kay;
		}
	}

	[SerializeField]
	private bool _oscaras;
	public bool oscaras {
		get {
			return _oscaras;
		}
		set {
			_oscaras = value;
			if (camera_5)
				 camera_5.enabled = _oscaras;
		}
	}

	[SerializeField]
	private bool _sara;
	public bool sara {
		get {
			return _sara;
		}
		set {
			_sara = value;
			if (camera_6)
				camera_6.enabled = _sara;
		}
	}

	[SerializeField]
	private bool _cam7;
	public bool cam7 {
		get {
			return _cam7;
		}
		set {
			_cam7 = value;
			if (camera_7)
				camera_7.enabled = _cam7;
		}
	}

	[SerializeField]
	private bool _cam8;
	public bool cam8 {
		get {
			return _cam8;
		}
		set {
			_cam8 = value;
			if (camera_8)
				camera_8.enabled = _cam8;
		}
	}
	
	[SerializeField]
	private bool _pukumuku;
	public bool pukumuku {
		get {
			return _pukumuku;
		}
		set {
			_pukumuku = value;
			if (camera_9)
				camera_9.enabled = _pukumuku;
		}
	}
	
	public GameObject touchController;
	public GameObject buttonA;
	public GameObject buttonF;
	public GameObject buttonU;
	public GameObject back;
	public GameObject front;

	[SerializeField]
	private bool _controlsEnabled = true;
	/// <summary>
	/// Last value applied by EnableControls; comparing against it keeps SetActive calls out of
	/// every frame when nothing changed.
	/// </summary>
	private bool controlsAreEnabled = false;
	public bool controlsEnabled {
		get {
			return _controlsEnabled;
		}
		set {
			_controlsEnabled = value;
			EnableControls(value);
		}
	}

	public GameObject controls;

	[SerializeField]
	private bool _showPlayer = false;
	public bool showPlayer {
		get {
			return _showPlayer;
		}
		set {
			_showPlayer = value;
		}
	}

	[SerializeField]
	private bool _introIsPlaying = false;
	public bool introIsPlaying {
		get {
			return _introIsPlaying;
		}
		set {
			_introIsPlaying = value;
		}
	}

	bool showPlayerOneTime;

	[SerializeField]
	private bool _loadMenu = false;
	public bool loadMenu {
		get {
			return _loadMenu;
		}
		set {
			_loadMenu = value;
		}
	}
	[SerializeField]
	private bool _loadMenu02 = false;
	public bool loadMenu02 {
		get {
			return _loadMenu02;
		}
		set {
			_loadMenu02 = value;
		}
	}

	[SerializeField]
	private bool _loadMiestas = false;
	public bool loadMiestas {
		get {
			return _loadMiestas;
		}
		set {
			_loadMiestas = value;
		}
	}

	bool isEnabled = false;
	public float skipDelay = 3f; //in seconds
	public float skipTime = 140f; //float because of animation time

	bool menuIsNotLoading = true;

	void Awake () {
	}
	
	void Start () {
		if (camera_0)
			 camera_0.enabled = cam0;

		if (camera_1)
			camera_1.enabled = cam1;

		if (camera_2)
			 camera_2.enabled = cam2;

		if (camera_3)
			camera_3.enabled = cam3;
		
		if (camera_4)
			camera_4.enabled = kay;

		if (camera_5)
			camera_5.enabled = oscaras;

		if (camera_6)
			camera_6.enabled = sara;

		if (camera_7)
			camera_7.enabled = cam7;

		if (camera_8)
			camera_8.enabled = cam8;

		if (camera_9)
			camera_9.enabled = pukumuku;

		// Starts as the opposite of the wanted value so the first EnableControls call always
		// applies it.
		controlsAreEnabled = !controlsEnabled;
		EnableControls(controlsEnabled);

		Registry.introIsPlaying = introIsPlaying;

		if (Registry.player)
			Registry.player.GetComponent<BotCtrl> ().show (showPlayer);

		Invoke("SkipAnim", skipDelay);
	}

	void Update()
	{
		if (camera_0)
			camera_0.enabled = cam0;
		
		if (camera_1)
			camera_1.enabled = cam1;
		
		if (camera_2)
			camera_2.enabled = cam2;
		
		if (camera_3)
			camera_3.enabled = cam3;
		
		if (camera_4)
			camera_4.enabled = kay;
		
		if (camera_5)
			camera_5.enabled = oscaras;
		
		if (camera_6)
			camera_6.enabled = sara;
		
		if (camera_7)
			camera_7.enabled = cam7;
		
		if (camera_8)
			camera_8.enabled = cam8;
		
		if (camera_9)
			camera_9.enabled = pukumuku;

		EnableControls(controlsEnabled);

		Registry.introIsPlaying = introIsPlaying;

		// While the intro plays, player visibility follows showPlayer each frame; on the first
		// frame after it ends, the player is shown once and the latch is cleared.
		if (introIsPlaying) {
			Registry.player.GetComponent<BotCtrl>().show(showPlayer);
			showPlayerOneTime = true;
		} else {
			if(showPlayerOneTime){
				Registry.player.GetComponent<BotCtrl>().show(true);
				showPlayerOneTime = false;
			}
		}

		// menuIsNotLoading is shared by the three load checks, so only the first flag found true,
		// in this order, starts a load and later flags are ignored.
		if(loadMenu && menuIsNotLoading)
		{
			Registry.scene.GetComponent<BaseScene>().LoadMenu();

			menuIsNotLoading = false;
		}

		if(loadMenu02 && menuIsNotLoading)
		{
			Registry.scene.GetComponent<IntroScene>().LoadMenu();
			
			menuIsNotLoading = false;
		}

		if(loadMiestas && menuIsNotLoading)
		{
			// The latch is cleared even when no MiestasScene component is found, so no load starts
			// then or later.
			if(Registry.scene.GetComponent<MiestasScene>()){
				Registry.scene.GetComponent<MiestasScene>().flag = "miestas";
				Registry.scene.GetComponent<MiestasScene>().FadeIn("end_in");
			}
			
			menuIsNotLoading = false;
		}
	}



	void EnableControls(bool param){

		if (controlsAreEnabled != param) 
		{
			if(touchController)
				touchController.SetActive(param);

			if(buttonA)
				buttonA.SetActive(param);
			
			if(buttonF)
				buttonF.SetActive(param);
			
			if(buttonU)
				buttonU.SetActive(param);
			
			if(back)
				back.SetActive(param);
			
			if(front)
				front.SetActive(param);

			// UIControls takes the inverse, a hide flag.
			if(controls && controls.GetComponent<UIControls>())
				controls.GetComponent<UIControls>().hide = !param;

			controlsAreEnabled = param;				
		}
	}

	void SkipAnim(){
		// Runs once, skipDelay seconds after Start; only when an allcams clip exists is it moved
		// to skipTime seconds and played.
		if (GetComponent<Animation>() && GetComponent<Animation>()["allcams"])
		{
			GetComponent<Animation>()["allcams"].time = skipTime;
			GetComponent<Animation> ().Play ("allcams");
		}
	}
}
