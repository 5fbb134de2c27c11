/*
 * Turns its own GameObject on and off. When autoEnable is set, it reactivates the object
 * enableTime seconds after Start or after a Disable.
 */
using UnityEngine;

public class Enabler : CallaNixObject {
	
	public bool autoEnable;
	public float enableTime = 1.0f;
	[SerializeField]
	private bool _enabled = true;

	public bool setVolumeOnEnable;
	public float initVolume = 1.0f;
	
	public new bool enabled
	{
		get { return _enabled; }
		set 
		{
			_enabled = value;

			// Audio is muted before the object deactivates and unmuted only after it reactivates,
			// optionally resetting the volume to initVolume.
			if(audio && !_enabled)
				audio.mute = true;
			
			gameObject.SetActive(_enabled);
		
			if(audio && _enabled)
			{
				audio.mute = false;
				
				if(setVolumeOnEnable)
					audio.volume = initVolume;
			}
		}
	}	
	
	void Awake()
	{
		commandsArray = new string[] { "Enable", "Disable", "Switch" };
	}
	
	void Start () 
	{	
		// Runs the setter once so the serialized state is applied to the object and its audio.
		if(enabled)
			Enable();
		else
			Disable();
			
		if(autoEnable)
			Invoke("Enable", enableTime);
	}
	
	void Update () 
	{		
	}

	public void Enable()
	{
		enabled = true;
	}
	
	public void Disable()
	{
		enabled = false;
		
		if(autoEnable)
			Invoke("Enable", enableTime);
	}
	
	public void Switch()
	{
		enabled = !enabled;
	}
	
	void OnDrawGizmos() 
	{
		Gizmos.color = enabled ? Color.green : Color.yellow;
		Gizmos.DrawWireSphere(transform.position, .5f);
	}
}
