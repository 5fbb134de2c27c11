// Stand-in for the IconManager editor helper (global namespace), which sets a GameObject's gizmo icon in Unity's
// editor. There is no editor here, so it does nothing. Not the helper's code.
using UnityEngine;

public static class IconManager
{
    public enum LabelIcon
    {
        Blue
    }

    public static void SetIcon(GameObject gameObject, LabelIcon icon)
    {
    }

    public static void RemoveIcon(GameObject gameObject)
    {
    }
}
