/*
 * Groups an animation's delay, duration and curve into one serializable value.
 */
using System;
using UnityEngine;

[Serializable]
public partial class AnimationParameters
{
    public float delay;
    public float duration;
    public AnimationCurve curve;

    public float OverallDuration()
    {
        // Total time, e.g. delay 0.5 plus duration 1 gives 1.5.
        return delay + duration;
    }
}
