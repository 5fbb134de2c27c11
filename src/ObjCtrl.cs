/*
 * Sets every child Renderer to match the visible field each frame, and destroys the object once
 * destroy is set.
 */
using UnityEngine;

public class ObjCtrl : MonoBehaviour
{
	public bool visible = true;
	public bool destroy = false;
	
	private bool objIsVisible = false;
	
	// Use this for initialization
	void Start () 
	{
		// Starting opposite to visible forces the first Show call to apply the renderer state.
		objIsVisible = !visible;
		Show( visible );
		
		if(destroy)
			Destroy( this.gameObject, 0.0f );
	}
	
	// Update is called once per frame
	void Update () 
	{
		Show( visible );

		if(destroy)
			Destroy( this.gameObject, 0.0f );
	}
	
	public void Show( bool param )
	{
		if(objIsVisible != param){
			
			Component[] cc = GetComponentsInChildren<Renderer>();
			
			foreach(Renderer rr in cc){
				rr.enabled = param;
			}
			
			objIsVisible = param;
		}
	}
}
