// Stand-in for NGUI (Tasharen Entertainment): TweenColor, tweens the colour of the UIWidget (UISprite/UILabel)
// on the same object, else of its Renderer's material (see UITweener.cs), and TweenColor.Begin. Not NGUI's code.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    [System.NonSerialized] Color mValue = Color.white;
    [System.NonSerialized] bool mHasValue;

    /// <summary>
    /// The current colour: the widget's colour if there is one, else the renderer material's colour, else the
    /// last value written.
    /// </summary>
    public Color value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w) return w.color;
            Renderer r = GetComponent<Renderer>();
            if (r) return r.material.color;
            return mHasValue ? mValue : from;
        }
        set
        {
            mValue = value;
            mHasValue = true;
            UIWidget w = GetComponent<UIWidget>();
            if (w) { w.color = value; return; }
            Renderer r = GetComponent<Renderer>();
            if (r) r.material.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    /// <summary>
    /// Tweens the object's colour from its current colour to `color` over `duration` seconds, using the
    /// object's TweenColor (added if missing). A duration of 0 or less sets the colour now and leaves the
    /// tweener disabled.
    /// </summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = go.GetComponent<TweenColor>();
        if (comp == null) comp = go.AddComponent<TweenColor>();
        comp.from = comp.value;
        comp.to = color;
        comp.duration = duration;
        comp.delay = 0f;
        comp.style = Style.Once;
        comp.Play(true);
        comp.Reset();
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
