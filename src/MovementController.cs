/*
 * Moves a Rigidbody character along a path whose heading is m_MoveDirection. Update turns keyboard
 * or on-screen buttons into m_InputDirection, starts jumps and shots, and pins the body to the
 * path line. FixedUpdate pushes the body along the path, trims its horizontal speed and turns it
 * toward the heading. IsGrounded is polled from several places and also detects landings,
 * restoring the saved friction material and playing a landing clip. Other objects drive it through
 * public members: RotateDirection turns the path at corners, GetHit knocks it back and locks
 * movement, and trigger volumes set m_InWater and m_SpeedDebuff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementController : CallaNixObject
{
    #region fields
    private Rigidbody m_PlatformRigidBody;
    public Rigidbody m_RigidBody;
    private Collider m_Collider;
    private Animator m_Animator;
    private PlayOnUI playOnCntr;

    /// <summary>
    /// Applied as an impulse in Jump, so the resulting jump height depends on the Rigidbody mass.
    /// </summary>
    private Vector3 m_JumpForce = new Vector3 (0, 60, 0);

    /// <summary>
    /// Input on the path axis for this frame: 0 unless a button is held or the raw Horizontal axis
    /// exceeds 0.5 in magnitude. Update resets it every frame.
    /// </summary>
    public float m_InputDirection = 1;
    /// <summary>
    /// Keeps the last non-zero input after release, so the heading flip and the choice of death
    /// animation stay stable.
    /// </summary>
    public float m_LastInputDirection = 1;
    [HideInInspector]
    public float m_SwitchInputDirection = 1;
    /// <summary>
    /// World-space heading used as both push target and facing. Its magnitude scales shot speed and
    /// knockback. An axis whose component is below 0.1 is pinned by SnapOnPath.
    /// </summary>
    public Vector3 m_MoveDirection;
    public float m_RotationSpeed = 6f;

    public float m_Speed = 80f;
    public float m_Decel = 7.6f;
    public float m_MaxSpeed = 15f;

    private Vector3 currentSpeed;
    private float DistanceToTarget;

    /// <summary>
    /// Added to m_Speed in FixedUpdate. WaterSlowTrigger sets it to -40, so a speed of 110 pushes
    /// like 70.
    /// </summary>
    public float m_SpeedDebuff;
    public float m_DirectionDebuff;
    public Vector3 m_DirectionDe;

    public bool m_InWater = false;

    public bool m_WasGrounded = false;

    public bool m_CanMove = true;
    /// <summary>
    /// Seconds left before m_CanMove returns to true. GetHit sets it to 1, and CalcDisabledMovement
    /// counts it down.
    /// </summary>
    public float m_CanMoveTimer = 0f;
    private bool m_IsFinished = false;
    private bool m_Turbo = false;

    public List<AudioClip> m_Audios = new List<AudioClip>();

    /// <summary>
    /// Reference point for SnapOnPath. RotateDirection and RestartPlayer move it.
    /// </summary>
    public Vector3 m_StartPosition;

    public Vector3 m_RestartPosition;

    public int IsOnCamera = 0;

    public bool m_CanFail = true;
    /// <summary>
    /// False for two seconds after Start, which silences PlayAudio and the footstep loop.
    /// </summary>
    private bool m_EnableAudio = false;

    private PhysicMaterial m_Frictionless;
    private PhysicMaterial m_NormalFriction;

    private bool m_WasMoving = false;

    /// <summary>
    /// Minimum seconds between shots. Shoot sets nextFire to the current time plus this value.
    /// </summary>
    private float fireRate = 1f;

    private float nextFire = 0f;
    public bool m_CanShoot = true;
    public static MovementController m_Instance;
    #endregion

    private void Start ()
    {
        m_CanShoot = true;
        m_Instance = this;

        // Records the material now on the collider as the normal friction, so it must run before
        // any jump swaps the material.
        SaveCollider();

        m_Animator = GetComponent<Animator>();
        if (m_Animator.layerCount > 1)
        {
            m_Animator.SetLayerWeight(1, 1f);
        }

        m_RigidBody = this.rigidbody;
        m_Collider = this.collider;

        m_StartPosition = this.transform.position;
        Transform found = GameObject.Find("UI Root (2D)/Camera").transform.FindChild("PlayOn (C)");
        if (found)
        {
            playOnCntr = found.GetComponent<PlayOnUI>();
        }

        m_RestartPosition = m_StartPosition;
        StartCoroutine(EnableAudio());
        // Overrides the inspector value at every start, so the turbo toggle in Update begins from
        // 110.
        m_Speed = 110f;
    }

    private IEnumerator EnableAudio()
    {
        yield return new WaitForSeconds(2f);
        m_EnableAudio = true;
    }

    public void PlayRearingSound()
    {
        if (!m_IsFinished)
        {
            PlayAudio(5);
        }
    }

    void SaveCollider ()
    {
        // Zero-friction, zero-bounce material. With Minimum combine, any contact uses the lower
        // value, so every surface touched is frictionless while this material is assigned.
        m_Frictionless = new PhysicMaterial ();
        m_NormalFriction = this.collider.sharedMaterial;
        m_Frictionless.dynamicFriction = 0;
        m_Frictionless.staticFriction = 0;
        m_Frictionless.bounciness = 0;
        m_Frictionless.frictionCombine = PhysicMaterialCombine.Minimum;
        m_Frictionless.bounceCombine = PhysicMaterialCombine.Minimum;
        m_Frictionless.frictionDirection2 = Vector3.zero;
        m_Frictionless.dynamicFriction2 = 0;
        m_Frictionless.staticFriction2 = 0;
    }

    void ClearCollider ()
    {
        // Assigned when a jump starts. IsGrounded reverses it through LoadCollider on the first
        // grounded check after being airborne.
        this.collider.sharedMaterial = m_Frictionless;
    }

    void LoadCollider ()
    {
        this.collider.sharedMaterial = m_NormalFriction;
    }

    private void Update ()
    {
        m_InputDirection = 0;

        // The 0.5 dead zone ignores small analog tilts. The on-screen buttons checked next
        // override the axis.
        if (Mathf.Abs (Input.GetAxisRaw ("Horizontal")) > 0.5f)
        {
            m_InputDirection = Input.GetAxisRaw ("Horizontal");
        }

        if (UIButton ("Right", false) || UIButton ("Left", false))
        {
            // Right wins when both buttons are held.
            m_InputDirection = (UIButton("Right" , false) ? 1 : -1);
        }

        if (m_CanShoot)
        {
            if (Input.GetButton("Fire1") || UIButton("F",true))
            {
                // nextFire gives a cooldown of fireRate seconds. Holding Fire1 starts a new Shoot
                // each time the cooldown expires.
                if (Time.time > nextFire && !Registry.levelFinished)
                {
                    StartCoroutine(Shoot());
                }
            }
        }

        PlayRunningAudio();

        SnapOnPath ();

        CalcDisabledMovement ();

        if (Mathf.Abs (m_InputDirection) > 0.5f)
        {
            m_LastInputDirection = m_InputDirection;
            m_WasMoving = true;
        }

        // Flips the heading when the player reverses. With input 1 then -1, m_LastInputDirection
        // becomes -1, m_MoveDirection is negated, and m_SwitchInputDirection becomes -1 so the
        // flip happens once.
        if (m_SwitchInputDirection != m_LastInputDirection)
        {
            m_MoveDirection = m_MoveDirection * -1;
            m_SwitchInputDirection = m_LastInputDirection;
        }

        // Both inputs fire only on the press frame. Jump ignores the press unless the body is
        // grounded.
        if (Input.GetKeyDown (KeyCode.Space) || UIButton ("A", true))
        {
            StartCoroutine (Jump ());
        }

        if (Input.GetKeyDown (KeyCode.F))
        {
            // Doubling and then halving restores the speed: 110 becomes 220, then 110 again.
            if (!m_Turbo)
            {
                m_Speed = m_Speed * 2;
                m_Turbo = true;
            } else
            {
                m_Speed = m_Speed / 2;
                m_Turbo = false;
            }
            
        }
    }

    void SnapOnPath ()
    {
        // A heading with almost no x component means travel along z, so x drift of more than 0.1
        // from m_StartPosition is snapped back. The z check does the same for paths along x.
        if (Mathf.Abs (m_MoveDirection.x) < 0.1f)
        {
            if (Mathf.Abs (this.transform.position.x - m_StartPosition.x) > 0.1f)
            {
                this.transform.position = new Vector3 (m_StartPosition.x, this.transform.position.y, this.transform.position.z);
            }
        }

        if (Mathf.Abs (m_MoveDirection.z) < 0.1f)
        {
            if (Mathf.Abs (this.transform.position.z - m_StartPosition.z) > 0.1f)
            {
                this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, m_StartPosition.z);
            }
        }

    }

    private void FixedUpdate ()
    {
        // Keeps the body awake so forces and MoveRotation still apply after it comes to rest.
        m_RigidBody.WakeUp ();

        // Pushes only with input, no solid collider ahead and no hit lockout. Otherwise an
        // airborne body is still slowed horizontally, and a grounded one is braked in
        // OnCollisionStay.
        if (!IsObsticleInFront () && m_InputDirection != 0 && m_CanMove)
        {
            float tempSpeed = m_Speed;
            Vector3 tempDirection = Vector3.zero;

            // The target lies one heading length ahead. With a unit heading, the 0.7 stop distance
            // is never reached, so every step pushes.
            MoveTo (this.transform.position + m_MoveDirection + tempDirection, tempSpeed + m_SpeedDebuff, 0.7f, true);

            ManageSpeed (m_Decel, m_MaxSpeed, true);
        } else if (!IsGrounded () )
        {
            ManageSpeed (m_Decel, m_MaxSpeed, true);
        }

        RotateToDirection (this.transform.position + m_MoveDirection, m_RotationSpeed, true);

        m_Animator.SetFloat ("Speed", Mathf.Abs (m_InputDirection));
        m_Animator.SetBool ("OnGround", IsGrounded ());
    }

    public void ManageSpeed (float deceleration, float maxSpeed, bool ignoreY)
    {
        // With ignoreY, only horizontal speed is braked, leaving gravity and jumps untouched.
        currentSpeed = m_RigidBody.velocity;

        if (ignoreY)
        {
            currentSpeed.y = 0; //ignores y data
        }

        if (currentSpeed.magnitude > 0)
        {      //if moving then apply deceleration force. deceleration has the same direction as current velocity
            // Removes deceleration*deltaTime of the horizontal speed: at 7.6 and 0.02 s, about 15%
            // per call. If the full velocity, vertical included, still exceeds maxSpeed, the same
            // amount is removed again, about 30% in total.
            m_RigidBody.AddForce (currentSpeed * -1 * deceleration * Time.deltaTime, ForceMode.VelocityChange);

            if (m_RigidBody.velocity.magnitude > maxSpeed)
            {
                //Apply continuos deceleration if speed >= max speed
                m_RigidBody.AddForce (currentSpeed * -1 * deceleration * Time.deltaTime, ForceMode.VelocityChange);
            }
        }
    }

    public bool MoveTo (Vector3 destination, float acceleration, float stopDistance, bool ignoreY)
    {
        // Each call adds acceleration*fixedDeltaTime to the velocity toward the target, e.g.
        // 110*0.02 = 2.2 units per second per step, which ManageSpeed then trims.
        Vector3 dist = destination - transform.position;
        if (ignoreY)
        {
            dist.y = 0; //ignores y data
        }
        DistanceToTarget = dist.magnitude;

        if (DistanceToTarget <= stopDistance)
        {
            return true;    //destination reached
        }

        m_RigidBody.AddForce (dist.normalized * acceleration * Time.fixedDeltaTime, ForceMode.VelocityChange);
        return false;
    }

    public void RotateToDirection (Vector3 lookDir, float turnSpeed, bool ignoreY)
    {
        Vector3 posA = transform.position;  //look direction start at my position
        if (ignoreY)
        {
            posA.y = 0; //ignores y data
            lookDir.y = 0;
        }
        Vector3 deltaPos = lookDir - posA;
        Quaternion toRotation = Quaternion.LookRotation (deltaPos);         //get angle to rotate to
        // Slerp with t = turnSpeed*fixedDeltaTime covers a fixed fraction of the remaining angle
        // each step, e.g. 6*0.02 = 12%, so the turn eases out.
        Quaternion _lookRotation = Quaternion.Slerp (transform.rotation, toRotation, turnSpeed * Time.fixedDeltaTime);     //smoothly rotate towards that angle
        m_RigidBody.MoveRotation (_lookRotation);
    }

    private IEnumerator Jump ()
    {
        if (IsGrounded ())
        {
            // Zeroing vertical velocity first gives the same jump height whether the body was
            // rising or falling.
            Vector3 v = m_RigidBody.velocity;
            v.y = 0;
            m_RigidBody.velocity = v;
            m_RigidBody.AddForce (m_JumpForce, ForceMode.Impulse);

            m_Animator.SetBool ("Jump", true);
            PlayAudio (0);
            ClearCollider ();

            // The Jump flag is held for one frame only, so the animator sees a pulse.
            yield return new WaitForEndOfFrame ();

            m_Animator.SetBool ("Jump", false);
        }
    }

    public void SetThrow (bool throwState)
    {
        m_Animator.SetBool ("Throw", throwState);
    }

    private IEnumerator Shoot()
    {
        SetThrow(true);
        PlayAudio(2);
        // The cooldown is set before the 0.2 s wait, so presses during the throw are refused.
        nextFire = Time.time + fireRate;
        yield return new WaitForSeconds(0.2f);
        // The shot spawns 2 units ahead along the facing and 3 units up.
        Vector3 pos = this.transform.position + new Vector3(this.transform.forward.x * 2, 3, this.transform.forward.z * 2);
        GameObject clone = (GameObject)Instantiate((GetComponent<Projectile>()).projectile, pos, Quaternion.identity);
        Vector3 dir = m_MoveDirection;
        // Velocity follows the path heading, not the facing. With a unit heading along x, the shot
        // moves at 25 units per second and is destroyed after 5 seconds.
        clone.rigidbody.velocity = new Vector3 (dir.x * 25, dir.y * 5, dir.z * 25);
        Destroy(clone, 5f);
    }

    public void SetFinished (bool finish)
    {
        m_IsFinished = finish;
    }

    public void PlayAudio (int id)
    {
        // Indices used in this class: 0 jump, 1 landing, 2 throw, 3 footsteps, 4 water steps, 5
        // hit and rearing. m_Audios needs at least six entries.
        if (m_EnableAudio)
            AudioSource.PlayClipAtPoint (m_Audios [id], this.transform.position);
    }
    public void RestartPlayer ()
    {
        
        // Trigger mode for two physics steps lets the body appear at m_RestartPosition without
        // colliding with anything it overlaps. ResetCollider turns collision back on.
        m_Collider.isTrigger = true;
        Invoke("ResetCollider" , Time.fixedDeltaTime * 2);
        this.gameObject.SetActive (true);

        m_RigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        m_RigidBody.isKinematic = false;
        m_RigidBody.velocity = Vector3.zero;
        this.transform.position = m_RestartPosition;
        // The restart point also becomes the SnapOnPath reference.
        m_StartPosition = m_RestartPosition;
        m_CanFail = true;
        m_CanShoot = true;

        GetComponent<WindTubesActivator>().activeTube = null;
        // Clears the wind tube slots in place and keeps the array length.
        for (int i = 0; i < GetComponent<WindTubesActivator>().tubes.Length; i++)
        {
            GetComponent<WindTubesActivator>().tubes[i] = null;
        }

        transform.localScale = Vector3.one;
    }

    private void ResetCollider ()
    {
        m_Collider.isTrigger = false;
    }

    public void SetRestartPosition (Vector3 pos)
    {
        m_RestartPosition = pos;
    }

    private void PlayRunningAudio ()
    {
        if (!m_EnableAudio)
            return;

        if (audio)
        {
            // Footstep volume follows input strength and is zero in the air. The clip is swapped
            // and restarted only when switching between land and water, so otherwise the loop
            // keeps playing.
            audio.volume = IsGrounded () ? Mathf.Abs (m_InputDirection) * Settings.FOOTSTEPS_MAX_VOLUME : 0;
            if (m_InWater)
            {
                if (audio.clip != m_Audios [4])
                {
                    audio.clip = m_Audios [4];
                    audio.Play ();
                }
            } else
            {
                if (audio.clip != m_Audios [3])
                {
                    audio.clip = m_Audios [3];
                    audio.Play ();
                }
            }
        }
    }
   
    private void OnCollisionStay (Collision other)
    {
        if (other.collider.CompareTag ("Platform"))
        {
            // Kept until any collision ends. Used to match the platform's horizontal velocity when
            // the player stops.
            m_PlatformRigidBody = other.rigidbody;
        }

        if (!IsGrounded ())
            return;

        // On the first grounded contact after input is released, horizontal velocity is replaced
        // by the platform's, so the body keeps moving with it.
        if (Mathf.Abs (m_InputDirection) < 0.5f && m_WasMoving)
        {
            m_WasMoving = false;

            if (m_PlatformRigidBody != null)
            {
                Vector3 v = Vector3.zero;
                v.y = m_RigidBody.velocity.y;
                v.x = m_PlatformRigidBody.velocity.x;
                v.z = m_PlatformRigidBody.velocity.z;
                m_RigidBody.velocity = v;
            }
        }

        // The braking below applies only against untagged colliders.
        if (!other.collider.CompareTag ("Untagged"))
            return;

        // The product is zero whenever the input is zero, so this brakes only without input.
        if ((m_MoveDirection * m_Speed * m_InputDirection).magnitude == 0)
        {
            ManageSpeed (m_Decel, m_MaxSpeed, true);
        }

        if ((m_MoveDirection * m_Speed * m_InputDirection).magnitude == 0)
        {
            // Below 2 units per second the body is stopped outright, except in water.
            if (m_RigidBody.velocity.magnitude < 2 && !m_InWater)
            {
                m_RigidBody.velocity = Vector3.zero;
            }
        }
    }
    private void OnCollisionExit (Collision other)
    {
        // Any ending collision clears the platform, even one with a different object.
        m_PlatformRigidBody = null;
    }

    public void RotateDirection (float angle, bool revese = false)
    {
        m_StartPosition = this.transform.position;
        // Turns the heading about the world up axis, e.g. 90 degrees maps (1,0,0) to (0,0,-1).
        m_MoveDirection = Quaternion.Euler (0, angle, 0) * m_MoveDirection;

        if (!revese)
        {
            // Steps the body two heading lengths onto the new leg, or back along it when reversed.
            this.transform.position = this.transform.position + m_MoveDirection * 2;
        } else
        {
            this.transform.position = this.transform.position + m_MoveDirection * -2;
        }

        // Horizontal velocity is turned by the same angle so momentum carries into the new leg.
        // Vertical velocity is kept.
        Vector3 v = m_RigidBody.velocity;
        v.y = 0;
        v = Quaternion.Euler (0, angle, 0) * v;
        m_RigidBody.velocity = new Vector3 (v.x, m_RigidBody.velocity.y, v.z);

        // The camera target angle accumulates, so it tracks the total turn of the path.
        Camera.main.GetComponent<CameraController> ().targetRotationAngle += angle;
        Camera.main.GetComponent<CameraController> ().SaveRotationAngle ();
    }

   

 

    public void GetHit (Vector3 pos , GameObject enemy = null)
    {
        if (!m_CanFail)
            return;

        // When the horizontal part of pos points along the heading, the body is thrown 70 back and
        // 10 up. Otherwise it is thrown 70 forward.
        if (Vector2.Dot (new Vector2 (pos.x, pos.z), new Vector2 (m_MoveDirection.x, m_MoveDirection.z)) > 0)
        {
            m_RigidBody.AddForce (m_MoveDirection * -70 + Vector3.up * 10, ForceMode.VelocityChange);
        } else
        {
            m_RigidBody.AddForce (m_MoveDirection * 70 + Vector3.up * 10, ForceMode.VelocityChange);
        }

        // Repeated hits inside the lockout cost only one point, and the score never drops below 0.
        if (m_CanMove)
        {
            Registry.score--;
            Registry.score = Mathf.Clamp (Registry.score, 0, int.MaxValue);
        }

        PlayAudio (5);
        m_CanMove = false;
        m_CanMoveTimer = 1f;

        // With Registry.enemiesKill set, the hit is fatal: the death animation is chosen by
        // facing, controls are hidden, and the object is deactivated after 0.7 s.
        if(Registry.enemiesKill)
        {
            if (m_LastInputDirection > 0)
            {
                m_Animator.SetTrigger("DieFront");
            }
            else
            {
                m_Animator.SetTrigger("DieBack");
            }

            FindObjectOfType<UIControls>().hide = true;
            if(StaticComponents.m_FailAnim != null)
                StaticComponents.m_FailAnim.ShowFailAnimationFromEnemies(enemy);
            else
            {
                // Without a shared fail animation, a new one is built and its Start is called
                // directly so it can be used at once.
                var obj = new GameObject();
                var fail = obj.AddComponent<FailAnimation>();
                fail.Start();
                fail.ShowFailAnimationFromEnemies(enemy);
            }

            Sounds._Instance.PlayTeleportInAudio();
            GameObject particles = (GameObject)Resources.Load ("ParticlesExplosion", typeof (GameObject));
            particles = (GameObject)Instantiate (particles, transform.position, Quaternion.identity);
            particles.AddComponent <TrackPosition>().m_transform = transform;
            StartCoroutine (Deactivate (0.7f));
            // Blocks further hits until RestartPlayer sets it again.
            m_CanFail = false;
        }
    }

    private IEnumerator Deactivate (float delay)
    {
        yield return new WaitForSeconds (delay);
        this.gameObject.SetActive (false);
    }

    public void CalcDisabledMovement ()
    {
        if (m_CanMoveTimer > 0)
        {
            m_CanMoveTimer -= Time.deltaTime;
        }

        // Reached only once the timer goes below zero, so movement returns on the first frame past
        // 1 s.
        if (m_CanMoveTimer < 0)
        {
            m_CanMoveTimer = 0;
            m_CanMove = true;
        }
    }

    private bool IsObsticleInFront ()
    {
        // Reach is the z extent of the bounds plus 1.3 units.
        float yExtent = m_Collider.bounds.extents.z;
        Debug.DrawRay (m_Collider.bounds.center, transform.forward * (yExtent + 1.3f), Color.red);
        RaycastHit hit;
        if (Physics.Raycast (m_Collider.bounds.center, transform.forward, out hit, (yExtent + 1.3f)))
        {
            // Trigger colliders do not block. Only a solid hit stops the push in FixedUpdate.
            if (!hit.collider.isTrigger)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsGrounded ()
    {
        float yExtent = m_Collider.bounds.extents.y;
        RaycastHit hit;
        int counter = 0;

        // Five downward rays at -0.6, -0.3, 0, 0.3 and 0.6 units along the facing. A single hit
        // counts as grounded.
        for (int i = -2; i < 3; i++)
        {
            if (Physics.Raycast (m_Collider.bounds.center + transform.forward * i * 0.3f, Vector3.down, out hit, (yExtent + 0.7f)))
            {
                counter++;
            }
        }

        if (counter == 0)
        {
            if (m_WasGrounded)
            {
                m_WasGrounded = false;
            }

            return false;
        }

        // The first grounded result after being airborne restores friction and plays the landing
        // clip, whichever caller checks first.
        if (!m_WasGrounded)
        {
            LoadCollider ();
            m_WasGrounded = true;
            PlayAudio (1);
        }

        return true;
    }

    bool UIButton (string buttonName, bool checkClickOnly)
    {
        var allButtons = VCButtonBase.GetInstance (buttonName);
        var result = false;
        if (allButtons)
        {
            // Click mode is true only on the press frame, and hold mode while hold time is
            // positive. A missing button gives false.
            if (checkClickOnly)
            {
                if (allButtons.PressBeganThisFrame)
                {
                    result = true;
                }
            } else
            {
                if (allButtons.HoldTime > 0)
                {
                    result = true;
                }
            }
        }
        return result;
    }
}
