/*
 * Lays out and animates one player's Hearts frame: a profile with the name, a hearts-points
 * counter and a queen-of-spades icon, arranged along a horizontal or vertical main axis. The
 * public methods update shared state: the real and shown points, whether the queen is held, and
 * the name width reserved for the spade icon. Most of them then call Resize, which places the
 * profile, name and icon frames through TweenTo and sizes the frame last. The name rect's width is
 * kept as the measured text width plus nameWidthExtra.
 */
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

		/// <summary>
		/// Preferred width of the name text when SetPlayerName last changed it; name widths set in
		/// this class are this value plus nameWidthExtra.
		/// </summary>
		private float originalNameWidth;

		/// <summary>
		/// Width reserved beside the name for the spade icon: the spades frame's width, or 0 when
		/// PrepareFor finds no queen.
		/// </summary>
		private float nameWidthExtra;

		private int heartsPoints;

		private int displayedHeartsPoints;

		private bool hasQueen;

		/// <summary>
		/// Takes the vector by ref because Vector2 is a struct, so a plain delegate would change
		/// only its own copy.
		/// </summary>
		private delegate void AxisSetter(ref Vector2 v, float value);

		/// <summary>
		/// Sets both counters equal so nothing counts up, and shows the spades frame only when
		/// hasQueen is true; immediate skips the frame-size tween.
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

		/// <summary>
		/// Returns false without a relayout when the new text's preferred width matches the rect's
		/// width within 0.0001, e.g. a 120-wide rect and a name measuring 120; otherwise it widens
		/// the rect, resizes and returns true.
		/// </summary>
		public bool SetPlayerName(string playerName, bool resizeImmediate = false)
		{
			float preferredWidth = playerNameText.preferredWidth;
			nameWidthExtra -= playerNameText.rectTransform.sizeDelta.x - preferredWidth;
			playerNameText.text = playerName;
			preferredWidth = playerNameText.preferredWidth;
			if (Math.Abs(preferredWidth - playerNameText.rectTransform.sizeDelta.x) < 0.0001f)
			{
				return false;
			}
			originalNameWidth = preferredWidth;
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

		/// <summary>
		/// Starts the reserve from zero on every call, so an earlier reserve is dropped once the
		/// queen is neither in this trick nor held.
		/// </summary>
		public void PrepareFor(HsTrick trick)
		{
			// The spade icon's width is reserved while the queen is on the table in this trick, and
			// while the player holds it from an earlier trick, whose icon stays shown.
			nameWidthExtra = 0f;
			if (trick.currentCardId == HsCardId.queenOfSpades || trick.leadCardId == HsCardId.queenOfSpades || hasQueen)
			{
				nameWidthExtra = spadesFrame.rectTransform.sizeDelta.x;
			}
			playerNameText.rectTransform.sizeDelta = new Vector2(originalNameWidth + nameWidthExtra, playerNameText.rectTransform.sizeDelta.y);
			Resize();
		}

		/// <summary>
		/// The queen reserves the spade width, shows and bounces its icon and relayouts; ids of 27
		/// and up add points; other ids change nothing.
		/// </summary>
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
				// Adds cardId minus 23, so id 27 adds 4.
				heartsPoints += (int)(cardId - 23);
				heartsPointsText.text = heartsPoints.ToString();
				RectTransform rectTransform = heartsFrame.rectTransform;
				// Widens the frame by how far the text outgrows its rect, e.g. a 20-wide rect and
				// a 28-wide "12" add 8.
				TweenTo(rectTransform, null, rectTransform.sizeDelta + new Vector2(heartsPointsText.preferredWidth - heartsPointsText.rectTransform.sizeDelta.x, 0f), immediate: false);
				// Counts the shown value up to the new total over 0.4 s, writing each step into
				// the text.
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
		/// Measures a main extent along the layout axis from the profile and a cross extent from
		/// the name height plus padding. It places the name, hearts frame, spades frame and
		/// trailing element from these, then computes the frame size.
		/// </summary>
		private void Resize(bool immediate = false)
		{
			float mainExtent = 0f;
			float crossExtent = 0f;
			Func<Vector2, float> mainAxis = (isVertical ? ((Func<Vector2, float>)((Vector2 v) => v.y)) : ((Func<Vector2, float>)((Vector2 v) => v.x)));
			AxisSetter setMainAxis = delegate(ref Vector2 v, float f)
			{
				v.y = f;
			};
			if (!isVertical)
			{
				setMainAxis = delegate(ref Vector2 v, float f)
				{
					v.x = f;
				};
			}
			else
			{
				// When vertical, mainAxis reads y, so the measurements below use heights.
				mainAxis = (Vector2 v) => v.y;
			}
			Vector2 position = new Vector2(mainExtent + frameProfilePadding, crossExtent + frameProfilePadding);
			TweenTo(profile, position);
			mainExtent = mainAxis(profile.sizeDelta) + 2f * frameProfilePadding;
			// minProfileWidth fills both components so either axis reads it; an 80-wide profile
			// with padding 10 gives 100, which a minimum of 120 raises to 120.
			mainExtent = Math.Max(mainExtent, mainAxis(new Vector2(minProfileWidth, minProfileWidth)));
			crossExtent = playerNameText.preferredHeight + 2f * profileNamePadding;
			// With order 1, extent 120 and profile 80 this is 20, centring the profile in its
			// slot; a shift of 0 leaves the profile where it is.
			float centringShift = order * (mainExtent - mainAxis(profile.sizeDelta)) * 0.5f;
			if (Math.Abs(centringShift) > 0.0001f)
			{
				position = profile.anchoredPosition;
				setMainAxis(ref position, mainAxis(position) + centringShift);
				TweenTo(profile, position);
			}
			position = new Vector2(mainExtent + frameProfilePadding, (isVertical ? 0f : (crossExtent * 0.5f)) + frameProfilePadding);
			Vector2 size = playerNameText.rectTransform.sizeDelta;
			TweenTo(playerNameText.rectTransform, position, size);
			heartsFrame.rectTransform.pivot = new Vector2(isVertical ? 1f : 0.5f, isVertical ? 0.5f : 1f);
			if (isVertical)
			{
				position = new Vector2(order * (mainExtent + 0.5f * heartsFrame.rectTransform.sizeDelta.x) + frameProfilePadding, 0f);
			}
			else
			{
				position = new Vector2(0f, crossExtent * 0.5f + order * 0.5f * heartsFrame.rectTransform.sizeDelta.y) + frameProfilePadding * new Vector2(0f, 1f);
			}
			size = heartsFrame.rectTransform.sizeDelta;
			TweenTo(heartsFrame.rectTransform, position, size);
			float heartsHalfExtent = order * 0.5f * mainAxis(heartsFrame.rectTransform.sizeDelta);
			spadesFrame.rectTransform.pivot = new Vector2(isVertical ? 1f : 0.5f, isVertical ? 0.5f : 1f);
			if (isVertical)
			{
				position = new Vector2(order * (mainExtent + heartsHalfExtent + spadeHeartIconSpacing + 0.5f * spadesFrame.rectTransform.sizeDelta.x) + frameProfilePadding, 0f);
			}
			else
			{
				position = new Vector2(0f, crossExtent * 0.5f + order * (0.5f * spadesFrame.rectTransform.sizeDelta.y + heartsHalfExtent + spadeHeartIconSpacing)) + frameProfilePadding * new Vector2(0f, 1f);
			}
			size = spadesFrame.rectTransform.sizeDelta;
			TweenTo(spadesFrame.rectTransform, position, size);
			// iconsExtent is zero when neither icon takes space, and the icon spacing is added only
			// when it is not zero, so a hidden pair leaves no gap.
			float iconsExtent = Math.Max(order * heartsHalfExtent, mainAxis(spadesFrame.rectTransform.sizeDelta));
			if (iconsExtent > 0.0001f)
			{
				iconsExtent += spadeHeartIconSpacing;
			}
			// The far element is the points text when vertical and the hearts frame when
			// horizontal, so in horizontal layout the hearts frame gets a second target here.
			RectTransform trailingRect = (isVertical ? heartsPointsText.rectTransform : heartsFrame.rectTransform);
			float trailingHalfExtent = 0.5f * mainAxis(trailingRect.sizeDelta);
			trailingRect.pivot = new Vector2(isVertical ? 1f : 0.5f, isVertical ? 0.5f : 1f);
			position = ((!isVertical) ? (new Vector2(0f, crossExtent - profileNamePadding + crossExtent * 0.5f) + new Vector2(0f, order * 0.5f * trailingRect.sizeDelta.y) + frameProfilePadding * new Vector2(0f, 1f)) : (new Vector2(2f * order * mainAxis(heartsFrame.rectTransform.sizeDelta) + order * (framePointIconPadding + mainExtent + heartsHalfExtent + spadeHeartIconSpacing + iconsExtent + trailingHalfExtent), 0f) + frameProfilePadding * new Vector2(1f, 0f)));
			size = trailingRect.sizeDelta;
			TweenTo(trailingRect, position, size);
			// Frame main size is the larger of the name and the profile. The cross size sums
			// paddings, name height and icon extents when horizontal, or is the profile height
			// plus padding when vertical.
			mainExtent = Math.Max(mainAxis(playerNameText.rectTransform.sizeDelta), mainAxis(profile.sizeDelta));
			crossExtent = ((!isVertical) ? (2f * frameProfilePadding + playerNameText.preferredHeight + 2f * profileNamePadding + heartsHalfExtent + iconsExtent + 0.5f * mainAxis(trailingRect.sizeDelta)) : (0f + profile.sizeDelta.y + 2f * frameProfilePadding));
			Vector2 frameSize = ((!isVertical) ? new Vector2(mainExtent, crossExtent) : new Vector2(crossExtent, mainExtent));
			// immediate sets the size at once; otherwise it tweens over resizeAnimationDuration
			// eased by layoutAnimationCurve.
			if (immediate)
			{
				GetComponent<RectTransform>().sizeDelta = frameSize;
			}
			else
			{
				DOTween.To(() => GetComponent<RectTransform>().sizeDelta, delegate(Vector2 x)
				{
					GetComponent<RectTransform>().sizeDelta = x;
				}, frameSize, resizeAnimationDuration).SetEase(layoutAnimationCurve);
			}
		}
	}
}
