// The game's own rope (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// A rope the player hangs on and swings. Touching it hangs the player (BotCtrl.isHanging and
/// hangObj, the player parented to the rope) unless the regrab wait timeToGrab is running;
/// BotCtrl.ReleaseHangObj lets go and resets the fields. While the player pushes (userInput,
/// movingDirection -1/0/1) the rope swings towards minAngle (negative) or maxAngle; without
/// input it swings back to hanging straight. currentAngle is the swing about the rope's local x.
/// </summary>
public class Rope : MonoBehaviour
{
    const float SwingSpeed = 60f;

    public GameObject player;
    public float timeToGrab;
    public bool inPosition;
    public bool userInput;
    public bool activated;
    public int movingDirection;
    public float currentAngle;
    public float maxAngle = 30f;
    public float minAngle = -30f;

    Quaternion startRotation;

    void Awake()
    {
        startRotation = transform.localRotation;
    }

    void OnTriggerEnter(Collider other)
    {
        if (activated || timeToGrab > 0f || other.gameObject.tag != "Player")
            return;
        BotCtrl bot = other.GetComponent<BotCtrl>();
        if (bot == null || bot.isHanging)
            return;
        player = other.gameObject;
        activated = true;
        bot.isHanging = true;
        bot.hangObj = transform;
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (body)
        {
            body.useGravity = false;
            body.velocity = Vector3.zero;
        }
        other.transform.parent = transform;
        inPosition = true;
    }

    void Update()
    {
        if (timeToGrab > 0f)
            timeToGrab = Mathf.Max(0f, timeToGrab - Time.deltaTime);

        float goal = 0f;
        if (activated && userInput && movingDirection != 0)
            goal = movingDirection > 0 ? maxAngle : minAngle;
        currentAngle = Mathf.MoveTowards(currentAngle, goal, SwingSpeed * Time.deltaTime);
        transform.localRotation = startRotation * Quaternion.Euler(currentAngle, 0f, 0f);
    }
}
