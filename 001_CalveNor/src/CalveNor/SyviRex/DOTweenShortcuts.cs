/*
 * Builds one DOTween sequence moving several transforms to a shared point simultaneously.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class DOTweenShortcuts
    {
        // All the transforms move together to one position.
        public static Sequence DOMove(List<Transform> targets, Vector3 endValue, float duration)
        {
            Sequence sequence = DOTween.Sequence();
            // Join, not Append, starts every tween at the sequence's start, so the moves run in
            // parallel over duration.
            foreach (Transform target in targets)
                sequence.Join(target.DOMove(endValue, duration));
            return sequence;
        }
    }
}
