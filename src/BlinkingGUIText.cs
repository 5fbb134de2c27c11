using UnityEngine;
using UnityEngine.UI;

public class BlinkingGUIText : MonoBehaviour {

	private Material m_Text;

	// use this for initialization
	void Start () 
	{
		m_Text = GetComponent<Text>().material;
	}
	
	// update is called once per frame
	void Update () 
	{
		Color cl = m_Text.color;
		// Alpha ping-pongs between 0.5 and 1 over one second. This writes the shared material, so
		// every text using it blinks together.
		cl.a = 0.5f + Mathf.PingPong(Time.time, 0.5f);
		m_Text.color = cl;
	}
}
