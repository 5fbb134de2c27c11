// Stand-in for NGUI (Tasharen Entertainment): TweenScale, tweens transform.localScale (see UITweener.cs). Not NGUI's code.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float value, bool isFinished)
    {
        transform.localScale = from * (1f - value) + to * value;
    }
}
