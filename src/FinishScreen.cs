/*
 * Shows and hides parts of a finish screen by toggling every Renderer under them, leaving the
 * objects active. Start hides all three lists. MoveActiveParts then shows activeParts, tweens each
 * to its matching entry in activePartsPos over two seconds, and hides inactiveParts when that time
 * is up.
 */
using UnityEngine;

public class FinishScreen : MonoBehaviour
{
	public GameObject[] disabledParts = new GameObject[10];
	public GameObject[] disabledPartsGold = new GameObject[10];	
	
	public GameObject[] activeParts = new GameObject[1];
	public GameObject[] inactiveParts = new GameObject[1];
    public Vector3[] activePartsPos = new Vector3[1];
	
	void Start () 
	{
		DisableObjects(disabledParts);
		DisableObjects(disabledPartsGold);
		DisableObjects(activeParts);

    }


	
	public void MoveActiveParts()
	{
		float time = 2;
	
		EnableObjects(activeParts);
		
		// activePartsPos is indexed alongside activeParts, so it needs at least as many entries.
		for(int i=0; i<activeParts.Length; i++)
	    {
	        if(activeParts[i])
	        {
				Holoville.HOTween.HOTween.To (activeParts[i].transform, time, "localPosition", activePartsPos[i]);
	        }
		}
		// Uses the same time as the tweens so the swap happens as they finish.
		Invoke("DisableInactiveParts", time);
	}
	
	void DisableInactiveParts()
	{
		DisableObjects(inactiveParts);
	}
	
	void DisableObjects(GameObject[] partsArray)
	{
		for(var i = 0; i < partsArray.Length; i++) 
		{
			if(partsArray[i])
			{
				ShowRender(partsArray[i], false);
			}
		}
	}
	
	void EnableObjects(GameObject[] partsArray)
	{
		for(var i = 0; i < partsArray.Length; i++) 
		{
			if(partsArray[i])
			{
				ShowRender(partsArray[i], true);
			}
		}
	}
	
	void ShowRender(GameObject go, bool showR)
	{
		Renderer[] renders = go.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in renders)
		{
			rend.enabled = showR;
		}	
	}
}
