/*
 * Drives a seat's frame from the HUD: SetName binds the player state, ShowPoints and ShowQos set
 * the hearts count and queen indicator and then call Resize, and LerpPoints counts the shown
 * number toward a new value with a DOTween tween. heartsPoints holds the value being reached,
 * while displayedHeartsPoints is what the label shows; ShowPoints sets both together.
 */
using CalveNor.NPlayers.Hearts.Core;
using DG.Tweening;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.UI
{
	// The frame as the HUD drives it: its seat, shown points, queen and the areas its effects fly to.
	public partial class HeartsPlayerFrame
	{
		[SerializeField]
		private JTransition discardTransition;

		private int _cardCount;

		public HsPlayerState PlayerState { get; private set; }

		public int LastPoints { get; private set; }

		// Two one-second steps: the previous points, then the result.
		public float PointDisplayTime => 2f;

		public Transform CardArea => profile;

		public Transform DiscardedCardsArea => transform;

		public Transform HeartCollectArea => heartsFrame.transform;

		public JTransition DiscardTransition => discardTransition;

		public bool IsLeftOrRightFrame => isVertical;

		public void SetName(HsPlayerState player)
		{
			PlayerState = player;
			SetPlayerName(player.Name.Value, resizeImmediate: true);
		}

		public void ClearFrame(bool immediate = false)
		{
			hasQueen = false;
			spadesFrame.gameObject.SetActive(false);
			ClearPoints(immediate);
		}

		public void Show(bool immediate = false) => gameObject.SetActive(true);

		public void Hide(bool immediate = false) => gameObject.SetActive(false);

		public void ShowCardCount(int count, bool immediate = false) => _cardCount = count;

		public void ShowPoints(int points, bool immediate = false)
		{
			heartsPoints = points;
			displayedHeartsPoints = points;
			heartsPointsText.text = points.ToString();
			Resize(immediate);
		}

		// Shows the points the round started from; resultPoints are the ones LerpPoints goes to.
		public void ShowPoints(int previousPoints, int resultPoints)
		{
			ShowPoints(previousPoints);
			// Only stored: ShowPoints(10, 23) shows 10 and leaves 23 in LastPoints.
			LastPoints = resultPoints;
		}

		public void ShowQos(bool hasQueen, bool immediate = false)
		{
			this.hasQueen = hasQueen;
			spadesFrame.gameObject.SetActive(hasQueen);
			Resize(immediate);
		}

		public void LerpPoints(int points, float seconds)
		{
			// The target is set before the tween, so heartsPoints is already final while the label
			// still counts; the label is rewritten on each tween update.
			heartsPoints = points;
			DOTween.To(() => displayedHeartsPoints, x => displayedHeartsPoints = x, points, seconds).OnUpdate(() => heartsPointsText.text = displayedHeartsPoints.ToString());
		}

		public JTransition BlinkPointTransition(bool immediate = false) => heartsFrame;

		private void TweenTo(RectTransform target, Vector2? position, Vector2? size = null, bool immediate = false)
		{
			// A null position or size keeps the target's current value, so only the other one
			// changes.
			Vector2 endPosition = position ?? target.anchoredPosition;
			Vector2 endSize = size ?? target.sizeDelta;
			// Immediate or a zero duration sets both at once and skips the tweens.
			if (immediate || resizeAnimationDuration <= 0f)
			{
				target.anchoredPosition = endPosition;
				target.sizeDelta = endSize;
				return;
			}
			// Both tweens share duration and ease, so position and size arrive together.
			DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endPosition, resizeAnimationDuration).SetEase(layoutAnimationCurve);
			DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endSize, resizeAnimationDuration).SetEase(layoutAnimationCurve);
		}
	}
}
