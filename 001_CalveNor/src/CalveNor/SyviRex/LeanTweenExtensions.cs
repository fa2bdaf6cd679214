/*
 * Wraps LeanTween value tweens to fade TextMeshPro alpha and to drive a float callback whose last
 * call is always the target value.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace CalveNor.SyviRex
{
    public static class LeanTweenExtensions
    {
        public static LTDescr LeanAlphaText(this TextMeshProUGUI textMesh, float to, float time)
        {
            // The color is copied once, so each frame writes the starting RGB back with only alpha
            // changed, overwriting any RGB change made during the fade.
            Color _color = textMesh.color;

            return LeanTween.value(textMesh.gameObject, (float _value) =>
            {
                _color.a = _value;
                textMesh.color = _color;
            }, textMesh.color.a, to, time);
        }

        /// <summary>
        /// setOnComplete calls action(to) after the tween, so the callback ends exactly on the
        /// target.
        /// </summary>
        public static LTDescr LeanToEnsuringComplete(this GameObject gameObject, float from, float to, System.Action<float> action, float time)
        => LeanTween.value(gameObject, (float val) => action(val), from, to, time)
            .setOnComplete(() => action(to));

        public static LTDescr LeanToEnsuringComplete(this Component component, float from, float to, System.Action<float> action, float time)
        => component.gameObject.LeanToEnsuringComplete(from, to, action, time);
    }
}
