// The game's own helper extensions (missing from the sources, written for this build from their callers).
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Finds a descendant by name or by path: the direct Find first, then each child depth-first.
    /// Returns null when nothing matches.
    /// </summary>
    public static Transform FindDeepChild(this Transform parent, string name)
    {
        Transform result = parent.Find(name);
        if (result != null)
            return result;
        for (int i = 0; i < parent.childCount; i++)
        {
            result = parent.GetChild(i).FindDeepChild(name);
            if (result != null)
                return result;
        }
        return null;
    }

    /// <summary>PlayerPrefs style flag: any non-zero value is true.</summary>
    public static bool ToBool(this int value)
    {
        return value != 0;
    }

    public static int ToInt(this bool value)
    {
        return value ? 1 : 0;
    }

    /// <summary>1 for forward, -1 for backward.</summary>
    public static int GetIntDirection(this bool forward)
    {
        return forward ? 1 : -1;
    }

    public static void SetPositionX(this Transform t, float x)
    {
        Vector3 p = t.position;
        p.x = x;
        t.position = p;
    }

    public static float GetPositionX(this Transform t)
    {
        return t.position.x;
    }

    public static void SetLocalPositionX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void SetLocalPositionY(this Transform t, float y)
    {
        Vector3 p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    public static void SetLocalPositionZ(this Transform t, float z)
    {
        Vector3 p = t.localPosition;
        p.z = z;
        t.localPosition = p;
    }

    public static float GetLocalPositionX(this Transform t)
    {
        return t.localPosition.x;
    }
}
