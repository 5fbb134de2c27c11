/*
 * Draws up to eleven small buttons along the top of the screen, one for each scene name filled in
 * on the component, and loads that scene by name when its button is clicked. Empty names produce
 * no button. Buttons are 25 pixels square at y 10, starting at x 20 and stepping 80 pixels right,
 * so the eleventh sits at x 820.
 */
using UnityEngine;

public class MenuGUI : MonoBehaviour {
	
	private bool appPreparedToQuit;
	
	public string Scene1;
	public string Scene2;
	public string Scene3;
	public string Scene4;
	public string Scene5;
	public string Scene6;
	public string Scene7;
	public string Scene8;
	public string Scene9;
	public string Scene10;
	public string Scene11;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Holding Escape only sets a flag, and once set it stays true.
		if(Input.GetKey("escape")) appPreparedToQuit = true;
	}
	
	/// <summary>
	/// GUI.Button returns true only on the event where the click completes, so each click loads its
	/// scene once even though OnGUI runs several times per frame.
	/// </summary>
	void OnGUI(){
		if( Scene1 != string.Empty ){
			if (GUI.Button (new Rect (20, 10, 25, 25), Scene1)) {
				Application.LoadLevel (Scene1);
			}
		}
		
		if( Scene2 != string.Empty ){
			if (GUI.Button (new Rect (100, 10, 25, 25), Scene2)) {
				Application.LoadLevel (Scene2);
			}
		}
		
		if( Scene3 != string.Empty ){
			if (GUI.Button (new Rect (180, 10, 25, 25), Scene3)) {
				Application.LoadLevel (Scene3);
			}
		}
		
		if( Scene4 != string.Empty ){
			if (GUI.Button (new Rect (260, 10, 25, 25), Scene4)) {
				Application.LoadLevel (Scene4);
			}
		}
		
		if( Scene5 != string.Empty ){
			if (GUI.Button (new Rect (340, 10, 25, 25), Scene5)) {
				Application.LoadLevel (Scene5);
			}
		}
		
		if( Scene6 != string.Empty ){
			if (GUI.Button (new Rect (420, 10, 25, 25), Scene6)) {
				Application.LoadLevel (Scene6);
			}
		}
		
		if( Scene7 != string.Empty ){
			if (GUI.Button (new Rect (500, 10, 25, 25), Scene7)) {
				Application.LoadLevel (Scene7);
			}
		}
		
		if( Scene8 != string.Empty ){
			if (GUI.Button (new Rect (580, 10, 25, 25), Scene8)) {
				Application.LoadLevel (Scene8);
			}
		}
		
		if( Scene9 != string.Empty ){
			if (GUI.Button (new Rect (660, 10, 25, 25), Scene9)) {
				Application.LoadLevel (Scene9);
			}
		}
		
		if( Scene10 != string.Empty ){
			if (GUI.Button (new Rect (740, 10, 25, 25), Scene10)) {
				Application.LoadLevel (Scene10);
			}
		}
		
		if( Scene11 != string.Empty ){
			if (GUI.Button (new Rect (820, 10, 25, 25), Scene11)) {
				Application.LoadLevel (Scene11);
			}
		}
		
	}
}
