/*
 * Shifts the main camera's target rotation angles while the player is inside this trigger volume,
 * and takes the same shift back off on exit. It can also zoom on entry. Start copies m_Size into
 * the BoxCollider and caches the CameraController. OnTriggerEnter adds both offsets and picks a
 * zoom, and OnTriggerExit subtracts them and may zoom back to 18. The IsOnCamera counter on the
 * player's MovementController goes up on enter and down on exit, so overlapping triggers can tell
 * whether the player is leaving the last one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraOffsetTrigger : GenerationObject
{
	public float m_CameraOffsetAngle = 20f;
	public float m_CameraOffsetAngleX;
	
	public bool m_ZoomInOnTrigger = true;
	
	public Vector2 m_Size;
	
	private CameraController m_Camera;

    public float m_TargetDistance = 18f;
	// Если нужно сразу поменять размер бокса
    private Vector2 _Size {
        set {
            m_Size= value;
            BoxCollider _BoxCollider = GetComponent<BoxCollider>(); 
            if(_BoxCollider != null) {
                _BoxCollider.size= new Vector3(_BoxCollider.size.x, m_Size.x, m_Size.y);
            }
        }
        get {return m_Size;}
    }

	private float m_DistanceDiff;

    void Start () 
	{
        // Assigning through the property pushes the inspector size onto the collider.
        _Size= m_Size;

		m_Camera = Camera.main.GetComponent<CameraController>();
		
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.CompareTag("Player"))
		{
			c.GetComponent<MovementController>().IsOnCamera++;
	        // Clamped to 0..2, so a third overlapping trigger does not raise the count further.
	        c.GetComponent<MovementController>().IsOnCamera = Mathf.Clamp(c.GetComponent<MovementController>().IsOnCamera, 0, 2);	

            // The current rotation is saved before this trigger's offsets are added to the
            // targets.
            Camera.main.GetComponent<CameraController>().SaveRotationAngle();
			m_Camera = Camera.main.GetComponent<CameraController>();
			m_Camera.targetRotationAngle += m_CameraOffsetAngle;
            m_Camera.targetRotationAngleX += m_CameraOffsetAngleX;

			
            // A distance equal to the default 18 means no custom zoom, so only then can ZoomIn
            // run, and only when m_ZoomInOnTrigger is set.
            if(m_TargetDistance != 18) 
			{
                m_Camera.ZoomToDistance(m_TargetDistance);
            } 
			else 
			{
                if(m_ZoomInOnTrigger) {
                    m_Camera.ZoomIn();
                }
            }
        }
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.CompareTag("Player"))
		{ 
			Debug.Log("exit");
            {
                m_Camera.targetRotationAngleX -= m_CameraOffsetAngleX;
                m_Camera.targetRotationAngle -= m_CameraOffsetAngle;
            
                // The counter has not been decremented yet, so a value of 1 means this is the last
                // trigger the player is in.
                if(m_TargetDistance != 18 && c.GetComponent<MovementController>().IsOnCamera == 1) {
                    m_Camera.ZoomToDistance(18);
                } 

                if(m_ZoomInOnTrigger)
                {
                    m_Camera.ZoomToDistance(18);
                }
            }
            
            // The decrement comes after the zoom checks, which rely on the value from before
            // leaving.
            c.GetComponent<MovementController>().IsOnCamera--;
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(0.3f, 0.3f, 0.3f));
		// The wire box is fixed at 10 units on X, while Y and Z follow m_Size as the collider
		// does.
		Gizmos.DrawWireCube(transform.position, new Vector3(10f, m_Size.x, m_Size.y));
	}
}
