// Stand-in for NGUI (Tasharen Entertainment): UISprite (sprite name and fill amount). Nothing is drawn. Not NGUI's code.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;

    /// <summary>Name of the sprite in the atlas (atlases are not simulated).</summary>
    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>How much of a filled sprite shows, clamped to 0..1 (1 by default).</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
