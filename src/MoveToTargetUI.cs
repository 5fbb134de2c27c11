/*
 * Once m_AnimStarted is set, slides this object each frame at m_Speed units per second toward its
 * starting local position plus m_OffsetPosition, stopping exactly there.
 */
using UnityEngine;

public class MoveToTargetUI : MonoBehaviour 
{
    public bool m_AnimStarted;

    private Vector3 m_StartPosition;
    public Vector3 m_OffsetPosition;

    public float m_Speed;

    private void Start() 
    {
        m_StartPosition = transform.localPosition;
    }

    private void Update() 
    {
        if (m_AnimStarted) {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_StartPosition + m_OffsetPosition, m_Speed * Time.deltaTime);
        }
    }
}
