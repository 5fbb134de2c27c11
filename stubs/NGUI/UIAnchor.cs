// Stand-in for NGUI (Tasharen Entertainment): UIAnchor (its relative offset). Screen layout is not simulated:
// the offset is kept for scripts, tweens and tests. Not NGUI's code.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    /// <summary>Offset as a fraction of the screen size. A field, so `relativeOffset.y = ...` works.</summary>
    public Vector2 relativeOffset = Vector2.zero;
}
