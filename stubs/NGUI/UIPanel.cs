// Stand-in for NGUI (Tasharen Entertainment): UIPanel (its alpha). Nothing is drawn. Not NGUI's code.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;

    /// <summary>Alpha of the panel (applies to its widgets when drawn), clamped to 0..1.</summary>
    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
