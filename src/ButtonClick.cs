// The game's own button component type (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>The "for parents" button's click component that ShopScene references; no member of it is used.</summary>
public class ButtonClick : MonoBehaviour
{
}
