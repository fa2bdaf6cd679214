using System;
using DG.Tweening;
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Hearts.UI
{
	public partial class HeartsPlayerFrame : MonoBehaviour
	{
		public Transform HeartTransform { get; private set; }

		public Transform SpadeTransform { get; private set; }

		[SerializeField]
		private RectTransform profile;

		[SerializeField]
		private TMP_Text playerNameText;

		[SerializeField]
		private JTransition heartsFrame;

		[SerializeField]
		private TMP_Text heartsPointsText;

		[SerializeField]
		private JTransition spadesFrame;

		[SerializeField]
		private bool isVertical;

		[SerializeField]
		private float minProfileWidth;

		[Tooltip("Space between profile edges and name text")]
		[SerializeField]
		private float profileNamePadding;

		[Tooltip("Space between frame edges and profile")]
		[FormerlySerializedAs("frameContentPadding")]
		[SerializeField]
		private float frameProfilePadding;

		[Tooltip("Space between frame trailing edge and trailing point icon if one is visible")]
		[SerializeField]
		private float framePointIconPadding;

		[Tooltip("Interior space between profile and either spade or heart icons")]
		[FormerlySerializedAs("spacing")]
		[SerializeField]
		private float profilePointIconSpacing;

		[Tooltip("Interior space between spade and heart icons")]
		[SerializeField]
		private float spadeHeartIconSpacing;

		[Tooltip("Order elements are laid out. 1 for profile, spade, hearts; -1 to reverse")]
		[SerializeField]
		private float order;

		[SerializeField]
		private AnimationCurve layoutAnimationCurve;

		[SerializeField]
		private float resizeAnimationDuration;

		private float originalNameWidth;

		private float nameWidthExtra;

		private int heartsPoints;

		private int displayedHeartsPoints;

		private bool hasQueen;

		private delegate void AxisSetter(ref Vector2 v, float value);

		/// <summary>
		/// Re-seeds both the stored and the displayed heart count so no tween resumes from a stale
		/// value; the spade icon follows hasQueen directly.
		/// </summary>
		public void InitWithPoints(string playerName, int heartsPoints, bool hasQueen, bool immediate = false)
		{
			SetPlayerName(playerName);
			this.heartsPoints = heartsPoints;
			displayedHeartsPoints = heartsPoints;
			heartsPointsText.text = heartsPoints.ToString();
			this.hasQueen = hasQueen;
			spadesFrame.gameObject.SetActive(hasQueen);
			Resize(immediate);
		}

		public bool SetPlayerName(string playerName, bool resizeImmediate = false)
		{
			// Before the text changes, whatever width the rect holds beyond the old name's
			// preferred width is taken out of nameWidthExtra, so the extra is not counted twice
			// once it is added back.
			float num = playerNameText.preferredWidth;
			nameWidthExtra -= playerNameText.rectTransform.sizeDelta.x - num;
			playerNameText.text = playerName;
			num = playerNameText.preferredWidth;
			// If the new name already fits the current rect width, nothing is resized and false is
			// returned to the caller.
			if (Math.Abs(num - playerNameText.rectTransform.sizeDelta.x) < 0.0001f)
			{
				return false;
			}
			// originalNameWidth is captured before the extra is added, so PrepareFor and CardTaken
			// can rebuild the width from it.
			originalNameWidth = num;
			playerNameText.rectTransform.sizeDelta = new Vector2(originalNameWidth + nameWidthExtra, playerNameText.rectTransform.sizeDelta.y);
			Resize(resizeImmediate);
			return true;
		}

		public void ClearPoints(bool immediate = false)
		{
			heartsPoints = 0;
			displayedHeartsPoints = 0;
			heartsPointsText.text = heartsPoints.ToString();
			Resize(immediate);
		}

		public void PrepareFor(HsTrick trick)
		{
			// The spade icon's width is reserved only while the queen is on the table in this
			// trick; otherwise a queen held from earlier is hidden and its space is released.
			nameWidthExtra = 0f;
			if (trick.currentCardId == HsCardId.queenOfSpades || trick.leadCardId == HsCardId.queenOfSpades)
			{
				nameWidthExtra = spadesFrame.rectTransform.sizeDelta.x;
			}
			else if (hasQueen)
			{
				spadesFrame.gameObject.SetActive(value: false);
				hasQueen = false;
			}
			playerNameText.rectTransform.sizeDelta = new Vector2(originalNameWidth + nameWidthExtra, playerNameText.rectTransform.sizeDelta.y);
			Resize();
		}

		public void CardTaken(HsCardId cardId)
		{
			if (cardId == HsCardId.queenOfSpades)
			{
				nameWidthExtra = spadesFrame.rectTransform.sizeDelta.x;
				playerNameText.rectTransform.sizeDelta = new Vector2(originalNameWidth + nameWidthExtra, playerNameText.rectTransform.sizeDelta.y);
				spadesFrame.gameObject.SetActive(value: true);
				hasQueen = true;
				UIManager.Instance.PlayUIBouncerLoop(spadesFrame.transform.GetChild(0));
				Resize();
			}
			else if ((int)cardId >= 27)
			{
				heartsPoints += (int)(cardId - 23);
				heartsPointsText.text = heartsPoints.ToString();
				RectTransform rectTransform = heartsFrame.rectTransform;
				// The hearts frame grows by the difference between the new text's preferred width
				// and its current rect width, so a count going from 9 to 10 widens the frame by
				// one digit.
				TweenTo(rectTransform, null, rectTransform.sizeDelta + new Vector2(heartsPointsText.preferredWidth - heartsPointsText.rectTransform.sizeDelta.x, 0f), immediate: false);
				// The label counts up from the displayed value to the new total over 0.4 s, while
				// heartsPoints already holds the final value.
				DOTween.To(() => displayedHeartsPoints, delegate(int x)
				{
					displayedHeartsPoints = x;
				}, heartsPoints, 0.4f).OnUpdate(delegate
				{
					heartsPointsText.text = displayedHeartsPoints.ToString();
				});
				UIManager.Instance.PlayPointBouncerLoop(heartsPointsText.transform);
			}
		}

		private void Awake()
		{
			HeartTransform = heartsFrame.transform;
			SpadeTransform = spadesFrame.transform;
		}

		/// <summary>
		/// Lays out the profile, name, hearts icon and spade icon along the main axis (x when
		/// horizontal, y when vertical); order flips the direction, and the frame's own size is
		/// then set to fit.
		/// </summary>
		private void Resize(bool immediate = false)
		{
			float num = 0f;
			float num2 = 0f;
			Func<Vector2, float> func = (isVertical ? ((Func<Vector2, float>)((Vector2 v) => v.y)) : ((Func<Vector2, float>)((Vector2 v) => v.x)));
			AxisSetter action = delegate(ref Vector2 v, float f)
			{
				v.y = f;
			};
			if (!isVertical)
			{
				action = delegate(ref Vector2 v, float f)
				{
					v.x = f;
				};
			}
			else
			{
				// When vertical, func reads y, so the measurements below use heights.
				func = (Vector2 v) => v.y;
			}
			Vector2 position = new Vector2(num + frameProfilePadding, num2 + frameProfilePadding);
			TweenTo(profile, position);
			Func<Vector2, float> func3 = func;
			Vector2 sizeDelta = profile.sizeDelta;
			num = func3(sizeDelta) + 2f * frameProfilePadding;
			// The profile slot is never narrower than minProfileWidth.
			num = Math.Max(num, func(new Vector2(minProfileWidth, minProfileWidth)));
			num2 = playerNameText.preferredHeight + 2f * profileNamePadding;
			// Shifts the profile by half the slack between its slot and its own size, which
			// centres it; order gives the sign of the shift.
			float num3 = order * (num - func(profile.sizeDelta)) * 0.5f;
			if (Math.Abs(num3) > 0.0001f)
			{
				position = profile.anchoredPosition;
				action(ref position, func(position) + num3);
				TweenTo(profile, position);
			}
			position = new Vector2(num + frameProfilePadding, (isVertical ? 0f : (num2 * 0.5f)) + frameProfilePadding);
			UnityEngine.Vector2 value = playerNameText.rectTransform.sizeDelta;
			float f2 = value.x;
			value = playerNameText.rectTransform.sizeDelta;
			UnityEngine.Vector2 size = new Vector2(f2, value.y);
			TweenTo(playerNameText.rectTransform, position, size);
			heartsFrame.rectTransform.pivot = new Vector2(isVertical ? 1f : 0.5f, isVertical ? 0.5f : 1f);
			if (isVertical)
			{
				position = new Vector2(order * (num + 0.5f * heartsFrame.rectTransform.sizeDelta.x) + frameProfilePadding, 0f);
			}
			else
			{
				float f3 = num2 * 0.5f;
				value = heartsFrame.rectTransform.sizeDelta;
				position = new Vector2(0f, f3 + order * 0.5f * value.y) + frameProfilePadding * new Vector2(0f, 1f);
			}
			size = heartsFrame.rectTransform.sizeDelta;
			TweenTo(heartsFrame.rectTransform, position, size);
			float num4 = order * 0.5f * func(heartsFrame.rectTransform.sizeDelta);
			spadesFrame.rectTransform.pivot = new Vector2(isVertical ? 1f : 0.5f, isVertical ? 0.5f : 1f);
			if (isVertical)
			{
				position = new Vector2(order * (num + num4 + spadeHeartIconSpacing + 0.5f * spadesFrame.rectTransform.sizeDelta.x) + frameProfilePadding, 0f);
			}
			else
			{
				float num5 = num2 * 0.5f;
				value = spadesFrame.rectTransform.sizeDelta;
				position = new Vector2(0f, num5 + order * (0.5f * value.y + num4 + spadeHeartIconSpacing)) + frameProfilePadding * new Vector2(0f, 1f);
			}
			size = spadesFrame.rectTransform.sizeDelta;
			TweenTo(spadesFrame.rectTransform, position, size);
			// num6 is zero when neither icon takes space, and the icon spacing is added only when
			// it is not zero, so a hidden pair leaves no gap.
			float num6 = Math.Max(order * num4, func(spadesFrame.rectTransform.sizeDelta));
			if (num6 > 0.0001f)
			{
				num6 += spadeHeartIconSpacing;
			}
			RectTransform rectTransform = (isVertical ? heartsPointsText.rectTransform : heartsFrame.rectTransform);
			float num7 = 0.5f * func(rectTransform.sizeDelta);
			rectTransform.pivot = new Vector2(isVertical ? 1f : 0.5f, isVertical ? 0.5f : 1f);
			position = ((!isVertical) ? (new Vector2(0f, num2 - profileNamePadding + num2 * 0.5f) + new Vector2(0f, order * 0.5f * rectTransform.sizeDelta.y) + frameProfilePadding * new Vector2(0f, 1f)) : (new Vector2(2f * order * func(heartsFrame.rectTransform.sizeDelta) + order * (framePointIconPadding + num + num4 + spadeHeartIconSpacing + num6 + num7), 0f) + frameProfilePadding * new Vector2(1f, 0f)));
			size = rectTransform.sizeDelta;
			TweenTo(rectTransform, position, size);
			num = Math.Max(func(playerNameText.rectTransform.sizeDelta), func(profile.sizeDelta));
			num2 = ((!isVertical) ? (2f * frameProfilePadding + playerNameText.preferredHeight + 2f * profileNamePadding + num4 + num6 + 0.5f * func(rectTransform.sizeDelta)) : (0f + profile.sizeDelta.y + 2f * frameProfilePadding));
			Vector2 vector = ((!isVertical) ? new Vector2(num, num2) : new Vector2(num2, num));
			// immediate sets the final size at once; otherwise the size is tweened over
			// resizeAnimationDuration along layoutAnimationCurve.
			if (immediate)
			{
				GetComponent<RectTransform>().sizeDelta = vector;
			}
			else
			{
				DOTween.To(() => GetComponent<RectTransform>().sizeDelta, delegate(Vector2 x)
				{
					GetComponent<RectTransform>().sizeDelta = x;
				}, vector, resizeAnimationDuration).SetEase(layoutAnimationCurve);
			}
		}
	}
}
