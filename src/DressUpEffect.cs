/*
 * Flies a shop item icon toward a destination and, on arrival, reports the category and item
 * through a ShopDelegate and destroys the icon. The creator calls SetDestination and SetDelegate.
 * Start then waits in WaitForEnable before Update begins moving. Subclasses change the delay, the
 * speed and what happens on arrival.
 */
using UnityEngine;
using System.Collections;

public class DressUpEffect : MonoBehaviour
{
	protected bool m_EffectStart = false;
	public int m_Category;
	public int m_Item;
	public Vector3 m_StartPosition;
	public Vector3 m_EndPosition;

	public ShopDelegate m_Delegate;
	public bool m_PlayEffect;

	/// <summary>
	/// Captures the current position as the start, so call it once the icon is already placed;
	/// GetSpeed measures from this point.
	/// </summary>
	public void SetDestination(Vector3 endpoint)
	{
		m_StartPosition = transform.position;
		m_EndPosition = endpoint;
	}

	public virtual void SetDelegate(ShopDelegate del, int categoryID, int itemID, bool playeffect)
	{
		m_Delegate = del;
		m_Category = categoryID;
		m_Item = itemID;
		m_PlayEffect = playeffect;
	}

	void Start()
	{
		StartCoroutine(WaitForEnable());
	}

	protected virtual void Update()
	{
		if(m_EffectStart)
		{
			gameObject.transform.position = Vector3.MoveTowards(transform.position, m_EndPosition, GetSpeed());

			if(Vector3.Distance(m_EndPosition, transform.position) < 1f)
			{
				CallDelegate();
			}
		}
	}

	protected virtual void CallDelegate()
	{
		if(m_Delegate != null)
			m_Delegate(m_Category, m_Item, m_PlayEffect);

		Destroy(gameObject);
	}

	/// <summary>
	/// The step is based on the smaller of distance-from-start and distance-to-end, so the icon
	/// speeds up leaving and slows arriving. At 0.02 s frames, 0 units gives (0+1)·0.02·13 = 0.26
	/// and 10 units gives 2.86, clamped between deltaTime and 35.
	/// </summary>
	protected virtual float GetSpeed()
	{
		float magnetude1 = Vector3.Distance(m_StartPosition, transform.position);
		float magnetude2 = Vector3.Distance(m_EndPosition, transform.position);
		float minVal = 0f;
	
		if(magnetude1 < magnetude2)
		{
			minVal = magnetude1;
		}
		else
		{
			minVal = magnetude2;	
		}
		minVal = (minVal + 1) * Time.deltaTime * 13;
		
		minVal = Mathf.Clamp(minVal, Time.deltaTime, 35);

		return minVal;
	}

	protected virtual IEnumerator WaitForEnable()
	{
		yield return new WaitForSeconds(0.85f);
		m_EffectStart = true;
	}
}
