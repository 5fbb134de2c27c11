using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerPositions : MonoBehaviour
{
    /// <summary>
    /// Subclasses fill this list in Awake. Index 0 is left as an empty table.
    /// </summary>
    protected List<Hashtable> playerData = new List<Hashtable> ();     // database for fw and bw teleporting
	/// <summary>
	/// This returns the list itself, not a copy, so callers that change it change the stored data.
	/// </summary>
	public virtual List<Hashtable> GetData() { return playerData; }
}
