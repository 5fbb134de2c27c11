/*
 * A wall that string commands show or hide, which also draws an editor gizmo outlining its
 * collider. Awake lists the three command names, each matching a public method of the same name.
 */
using UnityEngine;

/**
 * This object takes the place of a common active or inactive wall.
 */
public class Wall : CallaNixObject {
	
	/// <summary>
	/// True after Disable and false after Enable, so Switch calls the opposite of the last call. It
	/// starts false, so the first Switch disables the wall.
	/// </summary>
	bool	on = false;

    void Awake()
    {
        commandsArray = new string[] { "Enable", "Disable", "Switch" };
    }
	
	 // Enables the wall
    public void Enable()
    {
        // Activation applies to the whole object, so the collider and renderers appear and
        // disappear together.
        gameObject.SetActive(true);
		on = false;
    }

     // Disables the wall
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
		// The colour follows the component's enabled flag, not whether the object is active.
		Gizmos.color = enabled ? Color.green : Color.yellow;
		Gizmos.DrawCube (new Vector3 (transform.position.x, transform.position.y, transform.position.z), new Vector3 (0.3f, 0.3f, 0.3f));
		// The box is centred on the transform and sized to the collider bounds. The lines below
		// run between opposite corners of that box, built from its extents.
		Gizmos.DrawWireCube (transform.position, this.transform.collider.bounds.size);
		//DOWN_SIDE
		Gizmos.DrawLine ( transform.position - new Vector3(this.transform.collider.bounds.extents.x, this.transform.collider.bounds.extents.y, this.transform.collider.bounds.extents.z),
			transform.position + new Vector3(this.transform.collider.bounds.extents.x, this.transform.collider.bounds.extents.y,  this.transform.collider.bounds.extents.z));
		
		//UP_SIDE
		Gizmos.DrawLine ( transform.position - new Vector3(this.transform.collider.bounds.extents.x, -this.transform.collider.bounds.extents.y, -this.transform.collider.bounds.extents.z),
			transform.position + new Vector3(this.transform.collider.bounds.extents.x, -this.transform.collider.bounds.extents.y, -this.transform.collider.bounds.extents.z));
		
		//SIDE
		Gizmos.DrawLine ( transform.position - new Vector3(this.transform.collider.bounds.extents.x, this.transform.collider.bounds.extents.y, -this.transform.collider.bounds.extents.z),
			transform.position + new Vector3(this.transform.collider.bounds.extents.x, this.transform.collider.bounds.extents.y,  -this.transform.collider.bounds.extents.z));
		
	}
}
