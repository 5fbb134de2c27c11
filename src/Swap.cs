// The game's own character switcher (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>The character-choice camera's selection: curObjNum is the index of the shown character.</summary>
public class Swap : MonoBehaviour
{
    public int curObjNum;
}
