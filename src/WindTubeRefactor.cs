/*
 * Builds an adjustable wind tube: a "Pivot" child is tilted by m_Angle, and its box collider and
 * particle lifetime are stretched to m_Length. A CollisionDelegate on the pivot reports enter and
 * exit. While the player is inside and the tube is enabled, the tube is registered with the
 * player's WindTubesActivator.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WindTubeRefactor : GenerationObject
{
    public GameObject player;
    public bool isInTrigger = false;

    [SerializeField]
    private bool _enabled = true;
    /// <summary>
    /// This enabled hides Behaviour.enabled when accessed through this type. It does not stop Unity
    /// callbacks; it only adds or removes the tube at once if the player is already inside.
    /// </summary>
    public bool enabled
    {
        get
        {
            return _enabled;
        }
        set
        { 
            _enabled = value;
            // Relies on player being set whenever isInTrigger is true, which Enter and Exit keep
            // paired.
            if (_enabled && isInTrigger)
                player.GetComponent<WindTubesActivator>().AddItem(gameObject);
            if (!_enabled && isInTrigger)
                    player.GetComponent<WindTubesActivator>().RemoveItem(gameObject);
        }
    }

    [HideInInspector]
    public Transform m_Child;
    public float m_Angle;
    public float m_Length;
    public float acceleration = 130;
    public float maxVelocityY = 10;

    void UpdateValues()
    {
        m_Child = transform.Find("Pivot");
        if (m_Child != null)
        { 
            // Only the pitch comes from m_Angle. Yaw and roll are inherited from this object's rotation.
            m_Child.localEulerAngles = new Vector3(m_Angle, 0, 0);
            BoxCollider col = m_Child.GetComponent<BoxCollider>();
            // Centering the box at half the length makes it span local y from the pivot out to
            // m_Length. For example, m_Length 8 gives size 8 centered at 4, covering 0 to 8.
            col.size = new Vector3(col.size.x, m_Length, col.size.z);
            col.center = new Vector3(col.center.x, m_Length / 2, col.center.z);
            // Particle lifetime scales with the length, so m_Length 8 gives 0.8 s.
            m_Child.transform.Find("Particles_fountain").particleSystem.startLifetime = m_Length / 10;
        }
    }

    void Start()
    {
        m_Child = transform.Find("Pivot");
        if (m_Child != null)
        {
            // The handlers are attached before UpdateValues, and only when a Pivot child exists.
            m_Child.GetComponent<CollisionDelegate>().SetDelegate(Enter);
            m_Child.GetComponent<CollisionDelegate>().SetExitDelegate(Exit);
        }

        UpdateValues();
    }

    void Enter(GameObject other)
    {
        if (other.gameObject.tag == "Player")
        {
            isInTrigger = true;
            player = other.gameObject;
            if (enabled)
                player.GetComponent<WindTubesActivator>().AddItem(gameObject);
        }
    }

    void Exit(GameObject other)
    {
        if (other.gameObject.tag == "Player")
        {
            isInTrigger = false;
            // Removal happens whatever enabled is.
            player.GetComponent<WindTubesActivator>().RemoveItem(gameObject);
            player = null;
        }
    }
}
