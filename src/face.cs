/*
 * Each frame, points this object's forward opposite the camera's view direction and aligns its up
 * with the camera's up.
 */
using UnityEngine;

public class face : MonoBehaviour 
{

    public Camera m_Camera;
    public face()
    {

    }

    void Update () 
    {
        transform.LookAt (transform.position + m_Camera.transform.rotation * Vector3.back,
                          m_Camera.transform.rotation * Vector3.up);
    }
}
