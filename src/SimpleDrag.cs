/*
 * Lets an object with a collider be dragged with the mouse in the main camera's view, keeping its
 * distance from the camera.
 */
using UnityEngine;

public class SimpleDrag : MonoBehaviour {
    private Vector3 screenPoint;
	// Use this for initialization
	void Start () {
        Debug.LogWarning(">>> SimpleDrag : Start > "+gameObject.name);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    void OnMouseDown()
    {
        Debug.LogWarning(">>> SimpleDrag : OnMouseDown > " + gameObject.name);
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
    }

    void OnMouseDrag()
    {
        // The depth saved on mouse down is reused, so the object moves in a plane parallel to the
        // screen.
        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);

        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);
        transform.position = curPosition;
    }
}
