// Stand-in for NGUI (Tasharen Entertainment): TweenRotation, tweens transform.localRotation between two sets of
// Euler angles (see UITweener.cs). Each angle is interpolated on its own, so from (0,0,0) to (0,0,360) is a full
// turn. Not NGUI's code.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float value, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - value) + to * value);
    }
}
