// Stand-in for DOTween's shortcut tweens on sprites, materials, cameras and audio sources.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static partial class ShortcutExtensions
	{
		public static TweenerCore<Color, Color, NoOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.Make(() => target.color, x => target.color = x, endValue, duration, Lerp.Color, target);
		}

		// Tweens the alpha alone, leaving the colour's rgb as it is at each step.
		public static TweenerCore<float, float, NoOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return DOTween.Make(() => target.color.a, x =>
			{
				Color c = target.color;
				c.a = x;
				target.color = c;
			}, endValue, duration, Lerp.Float, target);
		}

		public static TweenerCore<float, float, NoOptions> DOFloat(this Material target, float endValue, string property, float duration)
		{
			return DOTween.Make(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, Lerp.Float, target);
		}

		// Tweens the background colour.
		public static TweenerCore<Color, Color, NoOptions> DOColor(this Camera target, Color endValue, float duration)
		{
			return DOTween.Make(() => target.backgroundColor, x => target.backgroundColor = x, endValue, duration, Lerp.Color, target);
		}

		public static TweenerCore<float, float, NoOptions> DOPitch(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Make(() => target.pitch, x => target.pitch = x, endValue, duration, Lerp.Float, target);
		}
	}
}
