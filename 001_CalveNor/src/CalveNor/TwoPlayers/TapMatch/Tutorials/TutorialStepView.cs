/*
 * Controls one tutorial step. On Awake it collects every descendant RectTransform by name for
 * fading and finds the pointer Animator. CrossFadeAlpha fades the collected children through their
 * UI Graphic or SpriteRenderer, and FadeOutCo disables the whole step once the fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	internal class TutorialStepView : MonoBehaviour
	{
		private Dictionary<string, Transform> fadingChildren;
		
		private Animator animator;
		
		internal void Awake()
		{
			// Inactive children are included. ToDictionary throws if two children share a name,
			// because Distinct removes only repeats of the same object.
			fadingChildren = GetComponentsInChildren<RectTransform>(true)
				.Where(tr => tr != transform)
				.Distinct()
				.ToDictionary(tr => tr.name, tr => (Transform)tr);

			// PointTo and SetPointerAnimation both go through this first Animator found in the
			// children.
			animator = GetComponentInChildren<Animator>();
		}

		private protected void ExcludeFromFading(string childName)
		{
			fadingChildren.Remove(childName);
		}

		internal void CrossFadeAlpha(float from, float to, float duration)
		{
			foreach (var childEntry in fadingChildren)
			{
				var child = childEntry.Value;

				// Children are re-enabled only for an exact 0→1 fade; a fade-out leaves them
				// active until FadeOutCo disables the step.
				if (from == 0 && to == 1)
				{
					child.gameObject.SetActive(true);
				}
				
				var graphic = child.GetComponent<UnityEngine.UI.Graphic>();
				if (graphic)
				{
					// The fade ignores time scale, and continue skips the sprite and text checks
					// for this child.
					graphic.CrossFadeAlpha(to, duration, true);
					
					continue;
				}
				
				var spriteRenderer = child.GetComponent<SpriteRenderer>();
				if (spriteRenderer)
				{
					var color = Color.white;
					// The sprite's colour is reset to white at the starting alpha before the
					// tween, which replaces any tint it had.
					color.a = from;
					spriteRenderer.color = color;
					spriteRenderer.DOFade(to, duration).SetEase(Ease.InSine);
				}
				
				var tmp = child.GetComponent<TMPro.TMP_Text>();
				if (tmp)
				{
					tmp.CrossFadeAlpha(to, duration, true);
				}
			}
		}

		internal IEnumerator FadeInCo()
		{
			CrossFadeAlpha(0, 1, 0.5f);
			yield return new WaitForSeconds(0.5f);
		}
		internal IEnumerator FadeOutCo()
		{
			CrossFadeAlpha(1, 0, 0.5f);
			yield return new WaitForSeconds(0.5f);
			gameObject.SetActive(false);
		}

		internal void PointTo(Vector3 position)
		{
			// Rotates the pointer over 0.5 s so it faces the given position.
			animator.GetComponent<RectTransform>().DODynamicLookAt(position, 0.5f);
		}

		internal void SetPointerAnimation(string animationStateName)
		{
			Debug.Log($"Play pointer animation: {animationStateName} in TutorialStepView");
			
			animator.Play(animationStateName);
		}
	}
}
