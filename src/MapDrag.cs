/*
 * Turns a single-finger drag, or a left mouse drag in the editor, into map movement by passing
 * each frame's pointer delta to GameMap, and on release may add a slower follow-up move for quick
 * flicks. StartDrag and StopDrag record the map background's local position into MapSettings,
 * whose shared fields also carry the tween flag and the running drag time. Input is ignored while
 * any popup, parent screen or drag-wait flag in Settings is set.
 */
using UnityEngine;
using Vectrosity;

public class MapDrag : MonoBehaviour {
	public GameObject map;
	public GameMap gameMap;
	public GameObject mapBG;
	#region drag
	private float fingerStartTime;
	private Vector2 fingerStartPos = Vector2.zero;
	private bool isSwipe;
	private Vector2 swipeType ;
	[SerializeField] private float minSwipeDist  = 50.0f ;
	[SerializeField] private float maxSwipeTime = 0.5f;
	private float gesTime;
	[SerializeField] private bool drawContinuousLine;
	private bool countTouchTime; 
	private bool firstPoint = true;
	private Vector2 firstFingerPos;
	private Vector2 secondFingerPos;
	public bool dragging;
	public float dragTime;
	private Vector2[] linePoints = new Vector2[2];
	private Vector2 prevMousePos = Vector2.zero;
	private Vector2 dragStartPos;
	private Vector2 dragStopPos;
	private Vector2 newPosition;
	private float scaleFactor;
	private bool topDirection;
	#endregion
	// Use this for initialization
	void Start () {

		map = GameObject.Find ("Map");
		if (map) {
			gameMap = map.GetComponent<GameMap>();
		}
		mapBG = GameObject.Find ("MapBG");
	}
	
	// Update is called once per frame
	void Update () {
		if (Settings.popupActive || Settings.forParentsActive || Settings.waitForDragMap) 
		{
			return;
		}
		#region input
		// Only the first touch is read; the switch runs before firstFingerPos is updated, so drag
		// start and stop positions take the value stored on the previous frame.
		if(Input.touchCount > 0) {
			// first finger touches
			Touch touch = Input.GetTouch(0);
			switch (touch.phase) { 
			case TouchPhase.Began:
				dragStartPos = firstFingerPos;
				StartDrag ();
				break;
			case TouchPhase.Canceled:
				dragStopPos = firstFingerPos;
				StopDrag ();
				break;
			case TouchPhase.Ended:
				dragStopPos = firstFingerPos;
				StopDrag ();
				break;

			}
			firstFingerPos = touch.position;	

			if (float.IsNaN( firstFingerPos.x )) {
				return;
			}
			if (dragging){
				if (MapSettings.isTweening == false) { //Tweening
					// A zero prevMousePos means no previous point in this drag, so the first frame
					// only records the position; the delta is scaled by 1.5 and divided by the map
					// scale, so a 20 px move at scale 2 moves the map by 15.
					if (prevMousePos != Vector2.zero) 
					{
						Vector2 diff2 = new Vector2 (touch.position.x, touch.position.y) - prevMousePos;
						newPosition = diff2;
						if (gameMap) {
							scaleFactor = gameMap.scaleFactor;
							gameMap.GoToPosition (diff2 * 1.5f / scaleFactor);
						} 
					}
					prevMousePos = touch.position;
				}
			}
		}else{
			countTouchTime = false;
		}
		
		if (Application.isEditor){
			if (Input.GetMouseButtonDown(0)){
				//Mouse down
				dragStartPos = (Vector2) Input.mousePosition;
				StartDrag ();
			}
			if (Input.GetMouseButtonUp(0)){
				//Mouse up
				dragStopPos = (Vector2) Input.mousePosition;
				StopDrag ();
			}
			if (Input.GetMouseButtonDown(1)){
				firstPoint = true;
			}

			string str = string.Empty;
			if (dragging && !MapSettings.isTweening && Settings.allowDragMap) 
			{
				str += ", (" + Input.mousePosition.x + "," + Input.mousePosition.y + ")";
				if (prevMousePos != Vector2.zero)
				{		
					Vector2 diff2 = new Vector2 (Input.mousePosition.x, Input.mousePosition.y) - prevMousePos;

					if (float.IsNaN( diff2.x )) {
						return;
					}
				
					newPosition = diff2;
					if (gameMap) {
						scaleFactor = gameMap.scaleFactor;
						gameMap.GoToPosition(diff2*1.5f/scaleFactor );
					}
				}
				prevMousePos = (Vector2) Input.mousePosition;
			}
		}
		
		#endregion
		// Drag time grows by the frame time only while dragging and is reset to zero by StartDrag.
		MapSettings.dragTime = dragging ? MapSettings.dragTime + Time.deltaTime : MapSettings.dragTime;
		dragTime = MapSettings.dragTime;
	}
	
	private void StartDrag(){
		dragging = true;
		//nulinamas laikas;
		MapSettings.dragTime  = 0;
		newPosition = Vector2.zero;
		if (mapBG) {
			MapSettings.dragStartPos = new Vector2 (mapBG.transform.localPosition.x, mapBG.transform.localPosition.y);
		}
		if (gameMap && MapSettings.isTweening == false) {
			gameMap.KillMapTweens ();
		}

	}
	/// <summary>
	/// Clears prevMousePos so the next drag starts without a jump, then measures how far the map
	/// background moved since StartDrag, multiplied by the map scale.
	/// </summary>
	private void StopDrag(){
		dragging = false;
		prevMousePos = Vector2.zero;
		if (mapBG) {
			MapSettings.dragStopPos = new Vector2 (mapBG.transform.localPosition.x, mapBG.transform.localPosition.y);
		}
		if (gameMap) {
			MapSettings.dragDistance = Vector2.Distance (MapSettings.dragStopPos, MapSettings.dragStartPos) * gameMap.scaleFactor;
		}
		topDirection = MapSettings.dragStopPos.y - MapSettings.dragStartPos.y > 0;
		Debug.LogWarning("dragDistance="+MapSettings.dragDistance+", topDirection=" + topDirection);
		// A release within 0.45 s counts as a flick: the map is sent slowly by the last frame's
		// scaled delta plus the measured distance, upward when the background ended higher than it
		// started and downward otherwise.
		if (gameMap && MapSettings.dragTime < 0.45f && MapSettings.isTweening==false && Settings.allowDragMap) {
			//sukamas map ekranas
			gameMap.GoToPositionSlow (newPosition*1.5f/gameMap.scaleFactor + new Vector2(0,MapSettings.dragDistance*(topDirection ? 1 : -1)));
		}
	}
	
	
	
	void LateUpdate () {

	
	}
	/// <summary>
	/// Collects points in pairs; after the second point Fire is called on the pair, and unless
	/// drawContinuousLine is set the next point begins a new pair.
	/// </summary>
	void AddLinePoint(Vector3 pnt) {
		if (firstPoint) {
			linePoints[1] = pnt;
			firstPoint = false;
		}else{
			linePoints[0] = linePoints[1];
			linePoints[1] = pnt;
			Fire(linePoints[0], linePoints[1]);
			if (!drawContinuousLine) firstPoint = true;
		}
	}

	private void Fire(Vector2 fingerStartPos, Vector2 touchPos) {
		float dist = Vector2.Distance(fingerStartPos, touchPos);
		// Segments shorter than 70 units are dropped; Atan2(x, y) gives the angle from straight
		// up, so a sideways move of (100, 0) gives 90 degrees and counts as a fire gesture, while
		// (0, 100) gives 0 and is drawn red.
		if(dist < 70) {
			return;
		}
		
		
		Vector2 diff = touchPos - fingerStartPos;
		float rot_z = Mathf.Atan2(diff.x, diff.y) * Mathf.Rad2Deg;
		if (Mathf.Abs(rot_z) >= 50  &&  Mathf.Abs(rot_z) <= 120) {
			InputData.fireGesture = true;
			float diffX = Mathf.Abs(rot_z) * 0.025f;
			if (Application.isEditor){
				VectorLine.SetLine (Color.green, 1f, new Vector2[]{fingerStartPos, touchPos});
			}
		} else {
			VectorLine.SetLine (Color.red, 1f, new Vector2[]{fingerStartPos, touchPos});
		}
		
		Vector2 pos = touchPos - fingerStartPos;
		float sc = this.gameObject.GetComponent<GameMap>().scaleFactor;
		

		this.gameObject.GetComponent<GameMap>().GoToPosition(pos/sc);
	}
	

}
