/*
 * Wraps a list of button GameObjects and toggles them, or their children found by name: selection
 * highlights, the price field and text, and the icon outline.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemList
{
    public List<GameObject> m_Buttons = new List<GameObject>();

	public void EnableButtons(bool value)
	{
		for(int i=0; i < m_Buttons.Count; i++)
		{
            m_Buttons[i].SetActive(value);
		}
	}

	/// <summary>
	/// For example, 4 buttons give four times ShopConstants.m_ItemButtonHeight.
	/// </summary>
	public float GetHeight()
	{
		return m_Buttons.Count * ShopConstants.m_ItemButtonHeight;
	}

	/// <summary>
	/// Null entries are skipped; each remaining button needs children named SELECTED and SELECTED2,
	/// because transform.Find returns null when a name is missing.
	/// </summary>
	public void DeselectAll()
	{
		for(int i=0; i < m_Buttons.Count; i++)
		{
			if(m_Buttons[i] != null)
			{
				m_Buttons[i].transform.Find("SELECTED").gameObject.SetActive(false);
				m_Buttons[i].transform.Find("SELECTED2").gameObject.SetActive(false);
			}
		}
	}
	
	public void SelectButton(int i)
	{
		if(m_Buttons[i] != null)
		{
			m_Buttons[i].transform.Find("SELECTED").gameObject.SetActive(true);
			m_Buttons[i].transform.Find("SELECTED2").gameObject.SetActive(true);
		}
	}
	
	public void ShowPrice(int i, bool value)
	{
		if(m_Buttons[i] != null)
		{
			m_Buttons[i].transform.Find("Price_Field").gameObject.SetActive(value);
				m_Buttons[i].transform.Find("Text").gameObject.SetActive(value);
		}
	}

		public void EnableButtonsOutline(bool value)
	{
		for(int i=0; i < m_Buttons.Count; i++)
		{	
			m_Buttons[i].transform.Find("Icon_Outline").gameObject.SetActive(value);
		}
	}
}
