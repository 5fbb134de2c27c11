/*
 * Copies m_Color to the Image on the same object every frame, so edits show at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetImageColor : MonoBehaviour {

	private Image m_Image;
	public Color m_Color;
	 
	void Start () {
		m_Image = GetComponent<Image>();
	}
	

	void Update () {
		m_Image.color = m_Color;

	}
}
