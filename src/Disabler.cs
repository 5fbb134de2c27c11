/*
 * Shows, hides or destroys the GameObjects listed in targets, skipping empty slots. The disable
 * and kill properties trigger these actions from code. When controlFromAnimation is set, Update
 * compares the serialized flags with goDisabled and goKilled, the record of what was last applied,
 * so field changes that bypass the setters still take effect.
 */
using UnityEngine;

public class Disabler : CallaNixObject {
	
	[SerializeField]
	private bool _disable;
	[SerializeField]
	private bool _kill;
	
	public bool controlFromAnimation;
	
	private bool goDisabled;
	private bool goKilled;
	
	public GameObject[] targets = new GameObject[3];
	
	public bool disable
	{
		get { return _disable; }
		set 
		{ 
			if(_disable != value)
			{
				if(value)
					Disable();
				else
					Enable();
			}
			_disable = value; 
		}
	}
	
	public bool kill
	{
		get { return _kill; }
		set 
		{ 
			_kill = value; 
			
			// Unlike disable, any true assignment runs Kill again; goKilled only guards the Update
			// path.
			if(_kill)
				Kill();
		}
	}

	void Awake()
	{
		commandsArray = new string[] { "Enable", "Disable", "Kill" };
	}
	
	void Start () 
	{
		if(disable)
			Disable();
		else
			Enable();
			
		if(kill)
			Kill();
	}
	
	void Update () 
	{	
		if(controlFromAnimation)
		{
			if(disable && !goDisabled)
			Disable();
			
			if(!disable && goDisabled)
			Enable();
			
			if(kill && !goKilled)
			Kill();
		}
		
	}
	
	public void Enable()
	{
		foreach(GameObject go in targets)
		{
			if(go)
				go.SetActive(true);
		}
		goDisabled = false;
	}
	
	public void Disable()
	{
		foreach(GameObject go in targets)
		{
			if(go)
				go.SetActive(false);
		}
		goDisabled = true;
	}
	
	public void Kill()
	{
		foreach(GameObject go in targets)
		{
			if(go)
				Destroy(go.gameObject);
		}
		goKilled = true;
	}
}
