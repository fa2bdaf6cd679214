/*
 * Runs a two-step tutorial. Step 1 fades in and waits for a tap, then points at the "Child1Hole"
 * object and waits for a click on its ButtonClickInterceptor. Step 2 then fades in, waits for
 * another tap and a second click, and ends by deactivating the tutorial and opening the shop.
 * Control passes from one coroutine to the next through the interceptor's click listeners.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	internal class FirstTimeLoseTutorialView : TutorialView
	{
		internal static FirstTimeLoseTutorialView instance { get; private set; }

		Transform step1HoleChild;

		internal FirstTimeLoseTutorialView()
		{
			// Set in the constructor, so the static always refers to the most recently constructed
			// instance.
			instance = this;
		}

		private protected override void Awake()
		{
			base.Awake();
			
			// Looked up under the shared TutorialsView, not under this component's own hierarchy.
			step1HoleChild = tutorialsView.transform
				.Find("Step1Child/Child1Hole");
		}

		internal override void Register()
		{
			// Registration requests activation straight away, so this tutorial starts as soon as
			// TutorialsView.Start registers it.
			tutorialsView.RequestActivation(this);
		}

		internal override void Activate()
		{
			StartCoroutine(ActivateCo());
		}

		private protected virtual IEnumerator ActivateCo()
		{
			yield return FadeInStepCo(1);

			yield return TapToContinueCo();
			
			PointTo(1, step1HoleChild.position);

			yield return new WaitForSeconds(0.5f);
			
			SetPointerAnimation(1, POINTER_DRAG_DOWN);
			
			// The hole child is enabled only after the tap, and its raycast is switched on so the
			// click reaches CloseButtonPressed.
			step1HoleChild.gameObject.SetActive(true);
			
			var callbackInterceptor =
				step1HoleChild.GetComponent<ButtonClickInterceptor>();
			callbackInterceptor.raycastTarget = true;
			callbackInterceptor.OnClicked.AddListener(CloseButtonPressed);
		}

		void CloseButtonPressed()
		{
			StartCoroutine(CloseButtonPressedCo());
		}

		IEnumerator CloseButtonPressedCo()
		{
			var callbackInterceptor =
				step1HoleChild.GetComponent<ButtonClickInterceptor>();
			callbackInterceptor.raycastTarget = false;
			// The listener is removed first so that another click can't restart this coroutine;
			// the same interceptor later gets a different listener.
			callbackInterceptor.OnClicked.RemoveListener(CloseButtonPressed);

			PointTo(2, step1HoleChild.position);
			
			SetPointerAnimation(2, POINTER_DRAG_UP);
			
			yield return FadeOutStepCo(1);
			
			yield return FadeInStepCo(2);
			
			yield return TapToContinueCo();
			
			SetPointerAnimation(2, POINTER_DRAG_UP);

			callbackInterceptor.raycastTarget = true;
			callbackInterceptor.OnClicked.AddListener(ButtonContinuePressed);
		}
		
		void ButtonContinuePressed()
		{
			StartCoroutine(ButtonContinuePressedCo());
		}

		IEnumerator ButtonContinuePressedCo()
		{
			var callbackInterceptor =
				step1HoleChild.GetComponent<ButtonClickInterceptor>();
			// With raycasts off, further clicks no longer reach the interceptor.
			callbackInterceptor.raycastTarget = false;

			yield return FadeOutStepCo(2);
			
			yield return EndCo();
		}

		IEnumerator EndCo()
		{
			// This view is the current one, so Deactivate only clears TutorialsView's current
			// reference.
			tutorialsView.Deactivate(this);
			UIController.Instance.ShowComponents();
			UIController.Instance.OpenShop();
			
			yield return null;
		}
	}
}
