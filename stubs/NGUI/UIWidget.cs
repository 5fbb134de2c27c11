// Stand-in for NGUI (Tasharen Entertainment): UIWidget, the base of UISprite and UILabel (colour and alpha).
// Nothing is drawn; the values are kept so scripts, tweens and tests can read them. Not NGUI's code.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;

    /// <summary>Tint of the widget (white by default).</summary>
    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    /// <summary>The alpha of <see cref="color"/>, clamped to 0..1.</summary>
    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = Mathf.Clamp01(value); }
    }
}
