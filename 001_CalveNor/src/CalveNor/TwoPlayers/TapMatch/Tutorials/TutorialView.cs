/*
 * Base class for tutorials. On Awake it maps child TutorialStepViews by the number in their names,
 * so "Step2" maps to 2. Subclasses get helpers to show, fade, point and animate steps by that
 * number, and reach the shared TutorialsView for activation, tap waits and deactivation.
 * Subclasses implement Register, which TutorialsView calls in Start, and Activate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	internal abstract class TutorialView : MonoBehaviour
	{
		private protected static readonly string POINTER_POINT = "PointerPoint";
		private protected static readonly string POINTER_DRAG_UP = "PointerDragUp";
		private protected static readonly string POINTER_DRAG_DOWN = "PointerDragDown";
		private protected static readonly string POINTER_DRAG_LEFT = "PointerDragLeft";
		private protected static readonly string POINTER_DRAG_RIGHT = "PointerDragRight";

		private protected Dictionary<int, TutorialStepView> tutorialSteps;

		private protected TutorialsView tutorialsView => TutorialsView.instance;

		private protected virtual void Awake()
		{
			// Inactive steps are skipped by default. A name that isn't "Step" plus an integer
			// makes int.Parse throw, and duplicate numbers make ToDictionary throw.
			tutorialSteps = transform.GetComponentsInChildren<TutorialStepView>()
				.ToDictionary(tsv =>
					int.Parse(tsv.gameObject.name.Replace("Step", "")), tsv => tsv);
		}

		internal void RequestActivation()
		{
			tutorialsView.RequestActivation(this);
		}

		internal abstract void Register();

		internal abstract void Activate();

		private protected void DeactivateAllSteps()
		{
			foreach (var tutorialStep in tutorialSteps)
			{
				tutorialStep.Value.gameObject.SetActive(false);
			}
		}

		private protected void DeactivateStep(int stepNumber)
		{
			var tutorialStep = tutorialSteps[stepNumber];
			
			tutorialStep.gameObject.SetActive(false);
		}

		private protected TutorialStepView ActivateStep(int stepNumber)
		{
			var tutorialStep = tutorialSteps[stepNumber];
			// A zero-duration fade shows the step fully at once, unlike FadeInStepCo, which
			// animates over 0.5 s.
			tutorialStep.CrossFadeAlpha(0, 1, 0);

			tutorialStep.gameObject.SetActive(true);

			// The OnStepActivated hook runs from both ActivateStep and FadeInStepCo.
			OnStepActivated(stepNumber, tutorialStep);
			
			return tutorialStep;
		}

		private protected IEnumerator FadeInStepCo(int stepNumber)
		{
			var tutorialStep = tutorialSteps[stepNumber];
			tutorialStep.gameObject.SetActive(true);

			OnStepActivated(stepNumber, tutorialStep);

			yield return tutorialStep.FadeInCo();
		}

		private protected virtual void OnStepActivated(int stepNumber, TutorialStepView tutorialStepView) { }

		private protected IEnumerator FadeOutStepCo(int stepNumber)
		{
			// -1 hides the first active step at once, with no fade; if no step is active, nothing
			// happens.
			if (stepNumber == -1)
			{
				var tutorialStepView = tutorialSteps.Values.FirstOrDefault(s => s.gameObject.activeSelf);
				tutorialStepView?.gameObject.SetActive(false);
				
				yield break;
			}
			
			var tutorialStep = tutorialSteps[stepNumber];

			yield return tutorialStep.FadeOutCo();
		}
		

		private protected void Done()
		{
			tutorialsView.Deactivate(this);
		}

		private protected IEnumerator TapToContinueCo()
		{
			// Uses the shared click cover, so each call adds one pending tap.
			yield return tutorialsView.TapToContinueCo();
		}

		private protected void PointTo(int stepNumber, Vector3 position)
		{
			var tutorialStep = tutorialSteps[stepNumber];
			
			tutorialStep.PointTo(position);
		}

		private protected void SetPointerAnimation(int stepNumber, string animationStepName)
		{
			var tutorialStep = tutorialSteps[stepNumber];
			
			tutorialStep.SetPointerAnimation(animationStepName);
		}
	}
}
