// The game's own dog (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// A dog that runs after its target while one is set (Acton_Dog_Bind sets the player,
/// Acton_Dog_Free clears it and opens the block that held the dog). Play sends it away at the
/// level's finish, as FinishTrigger does with the "away" bool of a dog without this script.
/// </summary>
public class Dog : MonoBehaviour
{
    public GameObject target;
    public float speed = 2.5f;
    public GameObject block;

    void Update()
    {
        if (target)
        {
            Vector3 goal = target.transform.position;
            goal.y = transform.position.y;
            transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
        }
    }

    public void Play()
    {
        Animator animator = GetComponent<Animator>();
        if (animator)
            animator.SetBool("away", true);
    }
}
