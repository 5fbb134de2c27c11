// The game's own background entry (missing from the sources, written for this build from their callers).
using UnityEngine;

/// <summary>
/// A background part and its skybox. A struct: GridBackground fills one value and adds it under
/// several keys, each keeping the values it had when added.
/// </summary>
public struct BackgroundAnalog
{
    public GameObject m_Object;
    public Material m_Material;
}
