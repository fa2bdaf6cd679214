/*
 * Builds DOTween sequences that scale an object up past its size and back. The core Bulge takes a
 * callback that receives a multiplier. The overloads for ObjWithTransform multiply a base scale
 * taken once through GetScale, which caches it in a nullable captured by that callback.
 */
#region

using System;
using System.Runtime.InteropServices;
using DG.Tweening;
using UnityEngine;

#endregion

namespace CalveNor.SyviRex
{
    public static class AnimUtils
    {
        /// <summary>
        /// initialScaleV is captured by the callback, so when it is null, the scale read on the
        /// first step, when the sequence starts, is reused for every later step; a scale of (2, 2)
        /// peaks at (2.88, 2.88) with the default 1.44.
        /// </summary>
        public static Sequence Bulge(ObjWithTransform transformObj, [Optional] [DefaultParameterValue(0f)] float delay, [Optional] [DefaultParameterValue(1f)] float timeMultiplier, [Optional] [DefaultParameterValue(1f)] float initialScale, [Optional] Vector2? initialScaleV, float bulgeAmount = 1.44f, float pauseTimeMultiplier = 1f, bool easeGrowPart = false) { return Bulge(value => transformObj.LocalScale = GetScale(transformObj, ref initialScaleV) * value, delay, timeMultiplier, bulgeAmount, pauseTimeMultiplier, easeGrowPart); }
        /// <summary>
        /// The sequence sets the scale to 1, waits for the delay, grows over 0.45×timeMultiplier
        /// seconds, pauses for 0.3×pauseTimeMultiplier seconds, then settles over timeMultiplier
        /// seconds. Growth goes from 1 to bulgeAmount and the settle goes from bulgeAmount back to
        /// 1.
        /// </summary>
        public static Sequence Bulge(Action<float> applyBulge, float delay = 0f, float timeMultiplier = 1f, float bulgeAmount = 1.44f, float pauseTimeMultiplier = 1f, bool easeGrowPart = false) { return DOTween.Sequence().AppendCallback(() => applyBulge(1f)).AppendInterval(delay).Append(DOTween.To(value => applyBulge(value), 1f, bulgeAmount, UtilityBase.axf(0.45f * timeMultiplier)))
            .AppendInterval(0.3f * pauseTimeMultiplier).Append(easeGrowPart ? DOTween.To(value => applyBulge(value), bulgeAmount, 1f, UtilityBase.axf(timeMultiplier)).SetEase(Ease.OutSine) : DOTween.To(value => applyBulge(value), bulgeAmount, 1f, UtilityBase.axf(timeMultiplier))); }
        /// <summary>
        /// Forwards to Bulge unchanged, so the settle part here is never eased.
        /// </summary>
        public static Sequence QuickBulge(ObjWithTransform obj, [Optional] [DefaultParameterValue(0f)] float delay, [Optional] [DefaultParameterValue(1f)] float timeMultiplier, [Optional] [DefaultParameterValue(1f)] float initialScale, [Optional] Vector2? initialScaleV, float bulgeAmount = 1.44f, float pauseTimeMultiplier = 1f) { return Bulge(obj, delay, timeMultiplier, initialScale, initialScaleV, bulgeAmount, pauseTimeMultiplier); }

        /// <summary>
        /// Fills origScale from the current local scale only when it is null and returns it, so
        /// later calls with the same variable keep the first reading.
        /// </summary>
        public static Vector2 GetScale(ObjWithTransform transformObj, ref Vector2? origScale, bool verboseDebug = false)
        {
            if (origScale == null) origScale = transformObj.LocalScale;
            return origScale.Value;
        }
    }
}
