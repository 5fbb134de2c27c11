/*
 * Turns a MovementController by 90 degrees when it reaches the center of this trigger volume. On
 * entry the code records the controller, blocks its shooting and starts measuring its horizontal
 * distance to the center. Each physics step re-measures that distance, and once it drops below
 * m_MinDistance the code snaps the controller onto the center and rotates its direction. A turn
 * clears m_Entered, so one entry gives at most one turn. Leaving the volume drops the reference
 * and restores shooting.
 */
using UnityEngine;

public class AxisTrigger : MonoBehaviour {
    public float m_LastDistance = 0;
    public float m_MinDistance = .5f;
    /// <summary>
    /// Chooses the rotation sign. TurnCharacter receives the negation of this flag as toleft, so
    /// with true a positive last input rotates by +90 and a zero or negative one rotates by -90.
    /// </summary>
    public bool toRight = true;
 
    public Vector3 m_EnteredDirection;
    public Vector3 m_TurnedDirectionInverse;
    public float m_EnteredInput;
    public float m_TurnedInput;
    public bool m_Entered;

    MovementController player = null;
    public bool m_OnTriggerStay = false;
    public bool m_TurnedThisFrame = false;
    
	void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, transform.collider.bounds.size);
	}

    void Start() {
        // Turns playAudio on for a TriggerCommands component on the same object; if there is none,
        // nothing happens.
        TriggerCommands trigg = GetComponent<TriggerCommands>();
        if (trigg && !trigg.playAudio) trigg.playAudio = true;
    }

    void OnTriggerEnter(Collider other) {
        MovementController tempPlayer = other.GetComponent<MovementController>();
        if (tempPlayer != null) {
            player = tempPlayer;
            m_Entered = true;
            tempPlayer.m_CanShoot = false;

            UpdateLastDistance(tempPlayer);
        }
    }

    void FixedUpdate() {
        if (m_Entered && !m_TurnedThisFrame && player != null) {
            UpdateLastDistance(player);

            if (m_LastDistance < m_MinDistance) {
                m_EnteredInput = player.m_LastInputDirection;
                m_EnteredDirection = player.m_MoveDirection;
                m_TurnedInput = player.m_LastInputDirection;

                if (IsVectorEqual(m_EnteredDirection, player.m_MoveDirection) || (Mathf.RoundToInt(m_EnteredInput) != Mathf.RoundToInt(m_TurnedInput) && !IsVectorEqual(m_EnteredDirection, player.m_MoveDirection * -1))) {
                     // The velocity picks the turn variant. Velocity along the move direction (dot
                     // product zero or more) gives a normal turn. Moving against it passes
                     // inverse, which applies the opposite angle with RotateDirection's second
                     // argument set.
                     if (Vector3.Dot(player.m_MoveDirection, player.m_RigidBody.velocity) >= 0) {
                        if (!m_TurnedThisFrame) {
                            TurnCharacter(player, !toRight);
                        }
                    } else {  
                        if (!m_TurnedThisFrame) {
                            TurnCharacter(player, !toRight, true);
                        }
                    }
                }
            }
        }

        // Runs on the step after a turn: it refreshes the distance from the snapped position and
        // re-arms the guard used above.
        if (m_TurnedThisFrame) {
            UpdateLastDistance(player);
            m_TurnedThisFrame = false;
        }
    }

    /// <summary>
    /// Compares the vectors component by component after rounding each to a whole number, so (0.4,
    /// 0, 0.9) equals (0, 0, 1) but (0.6, 0, 0) does not equal (0, 0, 0).
    /// </summary>
    bool IsVectorEqual(Vector3 v1, Vector3 v2) {
        int v1_x = Mathf.RoundToInt(v1.x);
        int v1_y = Mathf.RoundToInt(v1.y);
        int v1_z = Mathf.RoundToInt(v1.z);

        int v2_x = Mathf.RoundToInt(v2.x);
        int v2_y = Mathf.RoundToInt(v2.y);
        int v2_z = Mathf.RoundToInt(v2.z);

        return v1_x == v2_x && v1_y == v2_y && v1_z == v2_z;
    }

    /// <summary>
    /// Measures distance on the XZ plane only, because the trigger point takes the controller's own
    /// Y. Example: a controller at (2, 5, 0) and a trigger at (2.3, 0, 0.4) give 0.5.
    /// </summary>
    void UpdateLastDistance(MovementController mc) {
        m_LastDistance = Vector3.Distance(mc.transform.position, new Vector3(transform.position.x, mc.transform.position.y, transform.position.z));
    }

    void TurnCharacter(MovementController mc, bool toleft, bool inverse = false) {
        mc.transform.position = new Vector3(transform.position.x, mc.transform.position.y, transform.position.z);

        if (toleft) {
            if(inverse) {
                mc.RotateDirection(mc.m_LastInputDirection > 0 ? 90 : -90, true);
            }
            else {
                mc.RotateDirection(mc.m_LastInputDirection > 0 ? -90 : 90);
            }
        } else {
            if(inverse) {
                mc.RotateDirection(mc.m_LastInputDirection > 0 ? -90 : 90, true);
            }
            else {
                mc.RotateDirection(mc.m_LastInputDirection > 0 ? 90 : -90);
            }
        }

        m_EnteredInput = m_TurnedInput;
        m_TurnedThisFrame = true;
        m_Entered = false;
    }

	void OnTriggerExit(Collider other) {
        MovementController tempPlayer = other.GetComponent<MovementController>();
        if (tempPlayer != null) {
            player = null;
            m_OnTriggerStay = false;
            tempPlayer.m_CanShoot = true;
        }

        m_Entered = false;
	}
}
