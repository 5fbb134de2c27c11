using UnityEngine;

public class MagicFix : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//fix delayed
		Invoke("FixElements", 0.2f);
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs once, 0.2 s after Start. Each object is found by name or path and skipped when missing,
	/// and the reference is cleared before reuse.
	/// </summary>
	void FixElements()
	{
		//fix close
		var element = GameObject.Find("Close");
		// The double negation uses Unity's bool conversion, so a destroyed object also counts as
		// missing.
		if(!!element)
		{
			element.transform.localPosition = new Vector3(156,140,-1);
			element.transform.localScale = new Vector3(0.4f,0.4f,1);	
			element = null;
		}
		
		//fix menu
		element = GameObject.Find("Menu");
		if(!!element)
		{
			element.transform.localPosition = new Vector3(-1f,-17f,-1);
			element.transform.localScale = new Vector3(0.44f,0.44f,1);	
			element = null;
		}
		
		//fix continue
		element = GameObject.Find("Continue");
		if(!!element)
		{
			element.transform.localPosition = new Vector3(92,-47,-1);
			element.transform.localScale = new Vector3(0.44f,0.44f,1);		
			element = null;
		}
		
		//fix title
		element = GameObject.Find("Options (C)/Title");
		if(!!element)
		{
			element.transform.localPosition = new Vector3(-8,-8,-1);
			element.transform.localScale = new Vector3(0.38f,0.38f,1);
			element = null;
		}
		//fix current game mode name
		element = GameObject.Find("Options (C)/Title/lvl-lbl");
		if(!!element)
		{
			// Color takes 0–1 components, so byte values are divided by 255. Both labels get the
			// same colour.
			element.GetComponent<UILabel>().color = new Color(183f/255,50f/255,239f/255);		
			element = null;
		}
		
		//fix current top game mode
		
		element = GameObject.Find("Title (top)/top-lvl-lbl");
		if(!!element)
		{
			element.GetComponent<UILabel>().color = new Color(183f/255,50f/255,239f/255);		
			element = null;
		}
	}
}
