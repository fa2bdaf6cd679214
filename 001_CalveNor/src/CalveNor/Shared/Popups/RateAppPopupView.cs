/*
 * Shows a rate-the-app popup with five stars: the first tap fills the stars up to the tapped one
 * with staggered LeanTween scale animations, pulses the tapped star, and after closeDelay sends a
 * 1–3 rating to the feedback form or a 4–5 rating to the store review request. The pressed flag
 * takes only the first tap until Open clears it again. Star numbers are 1-based and map to
 * stars[number - 1], so the stars array needs at least five entries.
 */
namespace CalveNor.Shared.Popups
{
    using ObvaLix;
    using Utils;
    using System.Collections;
    using UnityEngine;

    internal class RateAppPopupView : ObvaLixPopupView
    {
        public float closeDelay;
        public GameObject[] stars;
        public AnimationCurve starAppearAnimationCurve;
        public float starAppearDuration;
        public float starDelay;
        public float starDisappearDuration;

        private bool pressed;

        /// <summary>
        /// Each opening hides all stars again and re-enables star taps, so a reopened popup starts
        /// from an empty rating.
        /// </summary>
        internal override void Open()
        {
            base.Open();
            Reset();
            pressed = false;
        }

        #region External calls

        public void LaterPressed()
        {
            Close();
        }

        public void YesPressed()
        {
            Close();
            ApplicationUtil.RequestStoreReview();
        }

        public void DislikePressed()
        {
            LaterPressed();
            // The feedback form is a web page set in the remote config.
            ApplicationUtil.OpenURL(Models.RemoteConfigBase.instance.feedbackFormUrl);
        }

        /// <summary>
        /// Called by star buttons with a number from 1 to 5; once pressed is set, further taps do
        /// nothing until the next Open.
        /// </summary>
        public void StarPressed(int number)
        {
            if (!pressed)
            {
                StartCoroutine(StarPressedCo(number));
            }
        }

        /// <summary>
        /// pressed is set before any animation starts, so a second tap in the same frame or during
        /// closeDelay is ignored.
        /// </summary>
        private IEnumerator StarPressedCo(int number)
        {
            pressed = true;

            // For example, tapping star 2 shows stars 1 and 2, shrinks stars 3 to 5, pulses star
            // 2, waits closeDelay and then closes and opens the feedback form.
            if (number < 4)
            {
                switch (number)
                {
                    case 1:
                        ShowStar(1);
                        HideStar(2);
                        HideStar(3);
                        HideStar(4);
                        HideStar(5);
                        break;

                    case 2:
                        ShowStar(1);
                        ShowStar(2);
                        HideStar(3);
                        HideStar(4);
                        HideStar(5);
                        break;

                    case 3:
                        ShowStar(1);
                        ShowStar(2);
                        ShowStar(3);
                        HideStar(4);
                        HideStar(5);
                        break;
                }

                PulseStar(number);

                yield return new WaitForSeconds(closeDelay);

                DislikePressed();
            }
            else if (number < 6)
            {
                ShowStar(1);
                ShowStar(2);
                ShowStar(3);
                ShowStar(4);
                ShowStar(5);

                // The pulse is scheduled after starAppearDuration + starDelay, measured from the
                // tap, whatever the number.
                PulseStar(number);

                yield return new WaitForSeconds(closeDelay);

                YesPressed();
            }
        }

        #endregion External calls

        #region Private

        //Hides the stars.
        private void Reset()
        {
            // Any running scale or pulse tween on each star is cancelled before the shrink starts,
            // so it cannot override the new hide animation.
            LeanTween.cancel(GetFullStar(1));
            LeanTween.cancel(GetFullStar(2));
            LeanTween.cancel(GetFullStar(3));
            LeanTween.cancel(GetFullStar(4));
            LeanTween.cancel(GetFullStar(5));
            HideStar(1);
            HideStar(2);
            HideStar(3);
            HideStar(4);
            HideStar(5);
        }

        private void PulseStar(int number)
        {
            LeanTween.delayedCall(starAppearDuration + starDelay, () =>
            {
                LeanTween.scale(GetFullStar(number), new Vector3(1.2f, 1.2f, 1.2f), 0.4f)
                    .setEase(LeanTweenType.easeInOutQuad);
            });
        }

        /// <summary>
        /// Stars appear one after another: star n starts after (n - 1) * starDelay, so with
        /// starDelay 0.1 star 3 starts at 0.2 seconds. The star object is activated only when its
        /// tween begins.
        /// </summary>
        private void ShowStar(int number)
        {
            int i = number - 1;
            LeanTween.delayedCall(i * starDelay, () =>
            {
                LeanTween.scale(GetFullStar(number), new Vector3(1, 1, 1), starAppearDuration)
                    .setEase(starAppearAnimationCurve).setOnStart(() => stars[i].SetActive(true));
            });
        }

        /// <summary>
        /// Hiding only scales the star to zero over starDisappearDuration; it leaves the object
        /// active.
        /// </summary>
        private void HideStar(int number)
        {
            LeanTween.scale(GetFullStar(number), new Vector3(0, 0, 0), starDisappearDuration);
        }

        private GameObject GetFullStar(int number)
        {
            int i = number - 1;
            return stars[i];
        }

        #endregion Private
    }
}
