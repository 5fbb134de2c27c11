using UnityEngine;

/// <summary>
/// Orbit camera that follows the target at targetHeight above its pivot, pulls in when a wall
/// blocks the view and eases toward its distance; it only moves in LateUpdate so it sees the
/// frame's final target position.
/// </summary>
public class CameraController : CallaNixObject {
    #region public fields
    public GameObject target;
    public Transform lookTarget;

    [HideInInspector]
    public float t;
    public bool lockCameraPosition;
    
    public float targetHeight = 1.7f;
    public float distance = 12.0f;
    public float offsetFromWall = 0.1f;
    public float maxDistance = 20;
    public float minDistance = .6f;
    public float xSpeed = 200.0f;
    public float ySpeed = 200.0f;
    public float yMinLimit = -80f;
    public float yMaxLimit = 80f;
    public float zoomRate = 40;
    private float rotationDampening = 2.0f;
    public float zoomDampening = 5.0f;
    public LayerMask collisionLayers = -1;
    public bool allowMouseInputX = true;
    public bool allowMouseInputY = true;
    public bool lockToRearOfTarget = false;
    public float targetRotationAngle = 0;
    public float targetRotationAngleX = 0;
    
    [HideInInspector]
    public bool changeRotation = false;

    public bool useOffset;
    public Vector3 posOffset;
    public bool m_Follow = true;
    #endregion

    #region private fields
    public float xDeg = 0.0f;
    public float yDeg = 0.0f;
    public float yDegOffset = 0;
    public float yPosOffset = 0;
    private float yPosOffsetClamp = 4;
    #endregion
     
    #region hidden fields
    private float currentDistance = 0.0f;
    private float desiredDistance = 0.0f;
    private float correctedDistance = 0.0f;
    private bool rotateBehind = false;
    private bool mouseSideButton = false;
    private float pbuffer = 0;
    private Vector3 cameraPosition;
    // Skill Zoom
    private float distance0;
    private float coolDown = .5f;
    private int tween_id = 0;

    private Vector3 offset;
    public float offsetDelay;
    private bool startdelay;
    private float lerpSpeed = 3f;

    [SerializeField]
    float _deltaAngle = 0;
    public float deltaAngle {
        get { return _deltaAngle; }
        // Setting this flags changeRotation, so the next RotateBehindTarget recomputes
        // targetRotationAngle with the new delta added.
        set { this.changeRotation = true; _deltaAngle = value; }
    }
    #endregion

    void Awake() {
        // Names of the public zoom methods below, so they must stay in step with ZoomIn, ZoomOut
        // and ZoomTo.
        commandsArray = new string[] { "ZoomIn", "ZoomOut", "ZoomTo" };
    }

    // Use this for initialization
    void Start() {
        target = GameObject.FindGameObjectWithTag("Player");

        Vector3 angles = transform.eulerAngles;
        xDeg = angles.x;
        yDeg = angles.y;
        // Overrides any inspector value, so the upward pitch limit is always 30 degrees at
        // runtime.
        yMaxLimit = 30.0f;

        // Make the rigid body not change rotation
        ChangeDistance(distance);
        if (rigidbody)
            rigidbody.freezeRotation = true;

        if (lockToRearOfTarget) {
            rotateBehind = true;
        }

        // [TAG: Skill Zoom]
        distance0 = distance;


        // Forces the first RotateBehindTarget to take its heading from the target's facing.
        changeRotation = true;
        RotateBehindTarget();

        SaveRotationAngle();
    }


    public void SaveRotationAngle() {
        m_InitRotationAngle = targetRotationAngle;
        m_InitRotationAngleX = targetRotationAngleX;
    }


    void Update() {
        if (!m_Follow) {
            return;
        }

        if (target == null) {
            target = GameObject.FindGameObjectWithTag("Player");
            RotateBehindTarget();
            Debug.Log("Looking for Player");
        }
    }
    
    /*
     * Camera logic on LateUpdate to only update after all character movement logic has been handled.
     */
    void LateUpdate() {
        if (!m_Follow) {
            return;
        }

        // Don't do anything if target is not defined
        if (target == null) {
            return;
        }


        // If either mouse buttons are down, let us update the camera
        // Otherwise, rotate behind if we are running forward
        if (pbuffer > 0) {
            // Counts down to zero and is clamped there, so it never goes negative.
            pbuffer -= Time.deltaTime;
        }
        if (pbuffer < 0) {
            pbuffer = 0;
        }


        // Mouse rotation is skipped while a GUI control holds the mouse, so dragging UI does not
        // turn the camera.
        if (GUIUtility.hotControl == 0) {
            if ((Input.GetMouseButton(0) || Input.GetMouseButton(1))) {
                if (allowMouseInputX) {
                    // The 0.02 factor scales raw axis input; with xSpeed 200 one unit of mouse
                    // movement turns the camera 4 degrees.
                    xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                } else {
                    RotateBehindTarget();
                }
                if (allowMouseInputY) {
                    yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                }
                if (!lockToRearOfTarget)
                    rotateBehind = false;
            } else if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0 || rotateBehind || mouseSideButton) {
                RotateBehindTarget();
            }
        }


        // Pitch is wrapped once into the range -360..360 and then clamped to the limits, for
        // example 400 becomes 40 and then 30.
        yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
        
        
        
        // Pitch offset grows with target height: at y = 0 it is yMinLimit (-80), which the clamp
        // raises to 9; at y = 200 it is 20, cut to 15.
        yDegOffset = target.transform.position.y / 2 + yMinLimit;
        yDegOffset = Mathf.Clamp(yDegOffset, 9, 15);
        
        Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0);



        // Adjust distance according to mouse wheel
        desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        correctedDistance = desiredDistance;


        // calculate desired camera position
        Vector3 temptargetHeight = new Vector3(0, -targetHeight, 0);
        // The camera is placed behind the target along the view direction, then raised by
        // targetHeight.
        Vector3 position = target.transform.position - (rotation * Vector3.forward * desiredDistance + temptargetHeight);



        // check for collision using the true target's desired registration point as set by user using height
        RaycastHit collisionHit;
        Vector3 trueTargetPosition = new Vector3(target.transform.position.x, target.transform.position.y + targetHeight, target.transform.position.z);

        // if there was a collision, correct the camera position and calculate the corrected distance
        bool isCorrected = false;
        if (Physics.Linecast(trueTargetPosition, position, out collisionHit, collisionLayers)) {
            // calculate the distance from the original estimated position to the collision location,
            // subtracting out a safety "offset" distance from the object we hit.  The offset will help
            // keep the camera from being right on top of the surface we hit, which usually shows up as
            // the surface geometry getting partially clipped by the camera's front clipping plane.
            correctedDistance = Vector3.Distance(trueTargetPosition, collisionHit.point) - offsetFromWall;
            isCorrected = true;
        }

        // For smoothing, lerp distance only if either distance wasn't corrected, or correctedDistance is more than currentDistance
        currentDistance = !isCorrected || correctedDistance > currentDistance ? Mathf.Lerp(currentDistance, correctedDistance, Time.deltaTime * zoomDampening) : correctedDistance;
        currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);
        
        
        
        // Lowers the camera by a fifth of the target's height, capped at 4: y = 10 gives 2, and y
        // = 30 gives 4.
        yPosOffset = target.transform.position.y / 5;
        yPosOffset = Mathf.Clamp(yPosOffset, 0, yPosOffsetClamp);



        // keep within legal limits
        position = target.transform.position - (rotation * Vector3.forward * currentDistance + temptargetHeight) - new Vector3(0, yPosOffset, 0);

        // Finally set rotation and position of camera
        transform.rotation = rotation;


        if (target.tag == "Player") {
            MovementController movementController = target.GetComponent<MovementController>();

            Vector3 offset = Vector3.zero;
            offset = movementController.m_MoveDirection * 3;


            float desired = 0;
            if (movementController.m_InputDirection > 0) {
                desired = 1;
            } else if (movementController.m_InputDirection < 0) {
                desired = -1;
            }
            offset *= movementController.m_LastInputDirection;


            // After input stops, the look-ahead offset holds for one second; startdelay lets that
            // delay start only once per stop.
            if (desired == 0 && offsetDelay == 0 && startdelay) { // If Idle
                offsetDelay = 1f;
                startdelay = false;
            } else if (desired == 0 && offsetDelay > 0) {
                offsetDelay -= Time.deltaTime;
            } else {
                if (desired != 0) {
                    startdelay = true;
                }
                offsetDelay = 0f;

                // While moving, the look-ahead points along the input sign; with no input it keeps
                // last-direction scaling and drifts back to the centre slowly.
                offset *= desired;
            }

            if (desired == 0) {
                this.offset = Vector3.Lerp(this.offset, offset, Time.deltaTime * 0.5f); // Only push gameobject back to center faster when character is moving.
            } else {
                this.offset = Vector3.Lerp(this.offset, offset, Time.deltaTime * 2f); // Only push gameobject back to center faster when character is moving.
            }

            transform.position = position + this.offset;
        } else {
            // Non-player targets are followed with a lerp whose speed rises by 16 per second up to
            // 40, so the catch-up starts soft and then tightens.
            transform.position = Vector3.Lerp(transform.position, position, lerpSpeed * Time.deltaTime);
            lerpSpeed += Time.deltaTime * 16;
            if (lerpSpeed > 40) {
                lerpSpeed = 40;
            }
        }

        if (useOffset) {
            transform.position += posOffset;
        }
        
        
        if (lockCameraPosition) {
            // Runs after every other positioning step so a locked camera overrides follow, offsets
            // and posOffset.
            transform.position = cameraPosition;
        }


        if (lookTarget) {
            // The look blend factor keeps growing, but Quaternion.Lerp clamps it at 1, so the
            // camera locks onto lookTarget after about 4 seconds.
            t += 0.25f * Time.deltaTime;
            if (t > 5) {
                t = 5;
            }
            Quaternion currentLook = transform.rotation;
            Quaternion lookRotation = Quaternion.LookRotation(lookTarget.transform.position - transform.position);

            // Smooth look rotation
            transform.rotation = Quaternion.Lerp(currentLook, lookRotation, t);
        }
    }


    public float m_InitRotationAngle;
    public float m_InitRotationAngleX;


    public void ForceRotateBehindTarget() {
        RotateBehindTarget();
    }

    /// <summary>
    /// Eases yaw and pitch toward the stored target angles; when a BotCtrl is present and a heading
    /// change is pending, it faces the camera side-on, at 90 degrees to the target, flipped by fw.
    /// </summary>
    void RotateBehindTarget() {
        if (target == null) {
            return;
        }
        BotCtrl botCtrl = target.GetComponent<BotCtrl>();
        if ( changeRotation && botCtrl ) {
            targetRotationAngle = target.transform.eulerAngles.y;
            targetRotationAngle += ( botCtrl.fw ) ? -90 : 90;
            targetRotationAngle += deltaAngle;
            changeRotation = false;
        }

        float rotY = transform.eulerAngles.y;
        float rotX = transform.eulerAngles.x;
        xDeg = Mathf.LerpAngle(rotY, targetRotationAngle, rotationDampening * Time.deltaTime);
        yDeg = Mathf.LerpAngle(rotX, targetRotationAngleX + yDegOffset, rotationDampening * Time.deltaTime);

        // Stop rotating behind target when achieved
        if (targetRotationAngle == rotY) {
            if (!lockToRearOfTarget)
                rotateBehind = false;
        } else {
            rotateBehind = true;
        }
    }

    float ClampAngle(float angle, float min, float max) {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Used as the LeanTween value callback, so each tween step resets all three distances and
    /// skips the distance smoothing.
    /// </summary>
    void ChangeDistance(float dist) {
        distance = dist;
        currentDistance = distance;
        desiredDistance = distance;
        correctedDistance = distance;
    }


    public void ZoomIn() {
        // Any running zoom is cancelled first so two tweens never fight over the distance.
        LeanTween.cancel(gameObject, tween_id);
        tween_id = LeanTween.value(gameObject, "ChangeDistance", distance, 11f, 0.75f, new System.Collections.Hashtable() { {"ease", LeanTweenType.easeOutQuad} });
    }

    public void ZoomOut() {
        LeanTween.cancel(gameObject, tween_id);
        tween_id = LeanTween.value(gameObject, "ChangeDistance", distance, distance0, 0.75f, new System.Collections.Hashtable() { {"ease", LeanTweenType.easeOutQuad } });
    }

    public void ZoomTo() {
        LeanTween.cancel(gameObject, tween_id);
        tween_id = LeanTween.value(gameObject, "ChangeDistance", distance, 18f, 0.75f, new System.Collections.Hashtable() { {"ease", LeanTweenType.easeInOutSine} });
    }

    /**
     * Call this method to zoom to a specific distance value.
     * Added for custom zoom purposes.
     * Default distance = 12.0f
     */
    public void ZoomToDistance(float targetdistance) {
        LeanTween.cancel(gameObject, tween_id);
        tween_id = LeanTween.value(gameObject, "ChangeDistance", distance, targetdistance, 0.75f, new System.Collections.Hashtable() { {"ease", LeanTweenType.easeOutQuad} });
    }

    /// <summary>
    /// Freezes the camera at its current position until lockCameraPosition is cleared.
    /// </summary>
    public void LockCameraPosition() {
        lockCameraPosition = true;
        cameraPosition = transform.position;
    }
}
