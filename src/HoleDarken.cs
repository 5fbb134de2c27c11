/*
 * Copies four public settings onto a Projector, first looked for on the first child and then on
 * that child's first child. With ExecuteInEditMode, the copy runs at Start and also on every
 * editor Update while not playing, so Inspector edits show in the scene at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HoleDarken : GenerationObject
{
    public float m_NearClipPlane;
    public float m_FarClipPlane;
    public float m_FieldOfView;
    public float m_AspectRatio;

    private void Start()
    {
        Projector holeProjector = transform.GetChild(0).GetComponent<Projector>();
        if (holeProjector == null)
        {//for mobile
            holeProjector = transform.GetChild(0).GetChild(0).GetComponent<Projector>();
        }
        
        holeProjector.nearClipPlane = m_NearClipPlane;
        holeProjector.farClipPlane = m_FarClipPlane;
        holeProjector.fieldOfView = m_FieldOfView;
        holeProjector.aspectRatio = m_AspectRatio;
    }

    private void Update()
    {
        // During play the values are applied only once in Start, and later changes to the fields
        // are not pushed to the projector.
        if (!Application.isPlaying)
        {
            Projector holeProjector = transform.GetChild(0).GetComponent<Projector>();
            if (holeProjector == null)
            {//for mobile
                holeProjector = transform.GetChild(0).GetChild(0).GetComponent<Projector>();
            }
            holeProjector.nearClipPlane = m_NearClipPlane;
            holeProjector.farClipPlane = m_FarClipPlane;
            holeProjector.fieldOfView = m_FieldOfView;
            holeProjector.aspectRatio = m_AspectRatio;
        }
    }
}
