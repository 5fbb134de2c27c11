// Stand-in for NGUI (Tasharen Entertainment): UILabel (its text). Nothing is drawn. Not NGUI's code.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    /// <summary>The label's text; null is kept as "".</summary>
    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
