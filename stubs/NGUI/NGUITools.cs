// Stand-in for NGUI (Tasharen Entertainment): NGUITools.SetActive. Not NGUI's code.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Activating turns on the object and all of its children (the NGUI helper's behaviour);
    /// deactivating turns off the object only. A null object is ignored.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (!go) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
            Activate(t.GetChild(i));
    }
}
