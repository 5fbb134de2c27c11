/*
 * Plays the bridge-open sound on every command and tracks on. Open and Switch play the legacy
 * animation on the magic_lock child, while Close sets the animator's On bool.
 */
using UnityEngine;

public class Grip : CallaNixObject {

	protected Animator animator;
	
	private bool on;

	void Awake()
	{
		commandsArray = new string[] { "Open", "Close", "Switch" };
	}
	
	void Start () 
	{
		animator = GetComponent<Animator>();
	}
	
	public void Open()
	{
		Sounds._Instance.PlayBridgeOpenAudio();
		on = true;
		
		transform.Find("magic_lock").animation.Play();
	}
	
	public void Close()
	{
		Sounds._Instance.PlayBridgeOpenAudio();
		on = false;
		animator.SetBool("On", on);
	}
	
	public void Switch()
	{
		Sounds._Instance.PlayBridgeOpenAudio();
		on = !on;
		
		transform.FindDeepChild("magic_lock").animation.Play();
	}

}
