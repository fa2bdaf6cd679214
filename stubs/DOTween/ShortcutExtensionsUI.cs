// Stand-in for DOTween's shortcut tweens on UI graphics and TextMesh Pro text.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static partial class ShortcutExtensions
	{
		public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
		{
			return DOTween.Make(() => target.color, x => target.color = x, endValue, duration, Lerp.Color, target);
		}

		public static TweenerCore<float, float, NoOptions> DOFontSize(this TMP_Text target, float endValue, float duration)
		{
			return DOTween.Make(() => target.fontSize, x => target.fontSize = x, endValue, duration, Lerp.Float, target);
		}
	}
}
