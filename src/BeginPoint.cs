using UnityEngine;

/**
 * This object indicates the starting point of a shelving. In Unity, it is necessary
 * to disable it when it is not parent of the shelving.
 */
public class BeginPoint : CallaNixObject {
	
	/// <summary>
	/// The flag is true after Disable and false after Enable, and Switch flips it.
	/// </summary>
	bool	on = false;

    void Awake()
    {
        // These names are the commands this object accepts, and each one matches a public method
        // below.
        commandsArray = new string[] { "Enable", "Disable", "Switch" };
    }


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	 // Enables the point
    public void Enable()
    {
        gameObject.SetActive(true);
		on = false;
    }

     // Disables the point
    public void Disable()
    {
        gameObject.SetActive(false);
		on = true;
    }

    // Switches between Enable and Disable
    public void Switch()
    {
        if (on)
            Enable();
        else
            Disable();
    }
	
	void OnDrawGizmos () {
		// Shows yellow when the component is enabled and grey otherwise.
		Gizmos.color = enabled ? Color.yellow : Color.grey;
		Gizmos.DrawCube (new Vector3 (transform.position.x, transform.position.y, transform.position.z), new Vector3 (0.3f, 0.3f, 0.3f));
		// The wire box is shifted up by half the Y scale, so it sits above the pivot.
		Gizmos.DrawWireCube (transform.position + new Vector3(0, transform.localScale.y*0.5f, 0), this.transform.collider.bounds.size);
		
	}
}
