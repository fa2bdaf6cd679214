/*
 * Coordinates all tutorial views. Awake sets the static instance and collects every TutorialView,
 * including inactive ones, and Start calls Register on each. There is at most one current
 * tutorial, and RequestActivation replaces it. A "ClickCover" interceptor with a counter provides
 * tap-to-continue.
 */
using System.Collections;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	internal class TutorialsView : MonoBehaviour
	{
		private static TutorialsView _instance;
		internal static TutorialsView instance
		{
			get => _instance;
			private set => _instance = value;
		}

		private TutorialView[] tutorialViews;

		internal TutorialView currentTutorialView { get; private set; }

		Transform clickCoverChild;
		int clickCoverCounter = 0;

		private protected void Awake()
		{
			instance = this;
			
			// Done in Awake so that every view is already collected before Start registers them.
			tutorialViews = GameObject.FindObjectsOfType<TutorialView>(true);

			clickCoverChild = transform.Find("ClickCover");
			
			clickCoverChild.GetComponent<ButtonClickInterceptor>().OnClicked.AddListener(ClickCoverPressed);
		}

		private void ClickCoverPressed()
		{
			// Each click decrements the counter, and the cover hides only when the counter reaches
			// zero.
			if (clickCoverCounter > 0)
				clickCoverCounter--;
			if (clickCoverCounter == 0)
			{
				clickCoverChild.gameObject.SetActive(false);
			}
		}

		private protected void Start()
		{
			foreach (var tutorialView in tutorialViews)
			{
				tutorialView.Register();
			}
		}

		private protected void OnDestroy()
		{
			instance = null;
		}

		

		internal void RequestActivation(TutorialView tutorialView)
		{
			if (tutorialView != null && tutorialView != currentTutorialView)
			{
				if (currentTutorialView != null)
				{
					// For the current view, Deactivate only clears the field and doesn't hide it.
					Deactivate(currentTutorialView);
				}

				currentTutorialView = tutorialView;

				currentTutorialView.Activate();
			}
			else if (tutorialView == null && currentTutorialView != null)
			{
				Deactivate(currentTutorialView);
			}
		}

		internal void Deactivate(TutorialView tutorialView)
		{
			// A null or current view only clears the field. Any other view has its GameObject and
			// the cover hidden.
			if (tutorialView == null || tutorialView == currentTutorialView)
			{
				Debug.Log($"Deactivating currentTutorialView");
				currentTutorialView = null;
			}
			else
			{
				Debug.Log($"Deactivating other than currentTutorialView");
				clickCoverChild.gameObject.SetActive(false);
				tutorialView.gameObject.SetActive(false);
			}
		}

		internal IEnumerator TapToContinueCo()
		{
			clickCoverChild.gameObject.SetActive(true);
			clickCoverChild.GetComponent<ButtonClickInterceptor>()
				.raycastTarget = true;
			// Each waiting call adds one. For example, two pending waits need two taps before the
			// cover hides.
			clickCoverCounter++;

			yield return new WaitUntil(() => clickCoverCounter == 0);
			// Both waits end after the click that brings the counter to zero, because that same
			// click also hides the cover.
			yield return new WaitUntil(() => !clickCoverChild.gameObject.activeSelf);
		}
	}
}
