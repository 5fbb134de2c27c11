// Stand-in for NGUI (Tasharen Entertainment): TweenPosition, tweens transform.localPosition (see UITweener.cs). Not NGUI's code.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float value, bool isFinished)
    {
        transform.localPosition = from * (1f - value) + to * value;
    }
}
