/*
 * Arrange picks one of five routines by kind, and each routine works through the same
 * CardTransition array the caller built. For each card it sets Scale and IsRevealed on the scene
 * card and writes target position, target rotation and, in most kinds, hysteresis into the
 * transition. It then reparents the card under this transform and, when sort is set, fixes sorting
 * or sibling order. DiscardStack reorders the caller's array when sort is set. DiscardStack and
 * StaggerStack draw from UnityEngine.Random, so repeated calls give different placements.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex.Cards
{
	/// <summary>
	/// Arranges provided cards in a <see cref="LayoutKind"/> beneath this GameObject:
	/// <br/>
	/// * <see cref="LayoutKind.Stack"/> - a pile of cards, like you might find in a "Solitaire" game.
	/// <br/>
	/// * <see cref="LayoutKind.Horizontal"/> - Cards are spread across the horizontal area,
	///		and removing cards moves the remaining cards together.
	/// <br/>
	/// * <see cref="LayoutKind.HorizontalInteractive"/> - Cards share <see cref="layoutWidth"/>, showing between
	///		<see cref="minCardVisibleRatio"/> and <see cref="maxCardVisibleRatio"/> of each covered card,
	///		and are scaled down if they would leave the area.
	/// <br/>
	/// * <see cref="LayoutKind.DiscardStack"/> - Slightly offset stack of discarded cards that are likely
	///		rarely interactable; <see cref="cardOffset"/> is rotated to match this object.
	/// <br/>
	/// * <see cref="LayoutKind.StaggerStack"/> - The first cards are aligned with <see cref="staggerPositions"/>, and
	///		the others are scattered with random z-axis rotation and/or a y-axis flip.
	/// </summary>
	public class CardLayout<TCard> : MonoBehaviour
		where TCard : struct
	{
		public enum LayoutKind
		{
			Stack,
			Horizontal,
			HorizontalInteractive,
			DiscardStack,
			StaggerStack,
		}
		
		/// <summary>
		/// Chooses the routine Arrange calls; it can be changed at runtime and takes effect on the
		/// next Arrange.
		/// </summary>
		[FormerlySerializedAs("Kind")] public LayoutKind kind = LayoutKind.Stack;
		
		[UnityEngine.Serialization.FormerlySerializedAs("CardScale")]
		public float cardScale = 1.5f;
		
		[UnityEngine.Serialization.FormerlySerializedAs("BaseSortingOrder")]
		public int baseSortingOrder = 0;

		[UnityEngine.Serialization.FormerlySerializedAs("Sort")]
		public bool sort = true;

		[UnityEngine.Serialization.FormerlySerializedAs("Revealed")]
		[Tooltip("If the cards are revealed.")]
		public bool revealed;

		/// <summary>
		/// Used as a tilt in degrees in Stack, a y shift in Horizontal and HorizontalInteractive,
		/// and the depth of non-standout cards in Horizontal.
		/// </summary>
		[FormerlySerializedAs("StandoutOffset")]
		[Tooltip("Amount standout cards are offset from normal cards in local space")]
		public float standoutOffset = 1f;
		
		[FormerlySerializedAs("CardOffset")]
		[Tooltip("Offset used in Horizontal, HorizontalInteractive, and DiscardStack")]
		public float cardOffset = 1f;
		
		[Header("Horizontal Interactive Settings"), Header("Horizontal Settings")]
		[UnityEngine.Serialization.FormerlySerializedAs("LayoutWidth")]
		public float layoutWidth = 3f;
		
		/// <summary>
		/// Depth step between cards in Stack, and the depth given to standout cards in Horizontal.
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("ZOffset")]
		public float zOffset = .05f;
		
		/// <summary>
		/// Lower bound on the share of each covered card's width left showing in
		/// HorizontalInteractive; a higher value makes crowded hands wider, which then forces
		/// scaling down.
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("MinCardVisibleRatio")]
		[Tooltip("Minimum ratio of visible to covered area of a card")]
		public float minCardVisibleRatio = 0f;

		[UnityEngine.Serialization.FormerlySerializedAs("MaxCardVisibleRatio")]
		[Tooltip("Maximum ratio of visible to covered area of a card")]
		public float maxCardVisibleRatio = 1f;

		[UnityEngine.Serialization.FormerlySerializedAs("StaggerPositions")]
		public Transform[] staggerPositions = Array.Empty<Transform>();
		[NonSerialized] public int staggerFirstCard = 1;

		/// <summary>
		/// Values outside the five enum members reach the default branch and throw.
		/// </summary>
		public void Arrange(CardTransition<TCard>[] transitions)
		{
			switch (kind)
			{
				case LayoutKind.Stack: ArrangeStack(transitions); return;
				case LayoutKind.Horizontal: ArrangeHorizontal(transitions); return;
				case LayoutKind.HorizontalInteractive: ArrangeHorizontalInteractive(transitions); return;
				case LayoutKind.DiscardStack: ArrangeDiscardStack(transitions); return;
				case LayoutKind.StaggerStack: ArrangeStaggerStack(transitions); return;
				default: throw new ArgumentOutOfRangeException();
			}
		}
		
		/// <summary>
		/// Places all cards parented to this object around this object's location in local space.
		/// </summary>
		private void ArrangeStack(CardTransition<TCard>[] transitions)
		{
			// The first card starts at x = -(n-1)/2 and each next card is one unit right. For 3
			// cards midCard is 1, so positions are (-1,0,0), (0,0,.05) and (1,.05,.05) with
			// zOffset .05.
			int nCards = transitions.Length;
			int midCard = (nCards - 1) / 2;
			Vector3 midPos = new Vector3(-.5f * (nCards - 1), 0f);

			for (int k = 0; k < nCards; ++k)
			{
				var transition = transitions[k];
				var card = transition.sceneCard;

				if (kind != LayoutKind.StaggerStack)
					transition.hysteresisFor.x = .1f;

				card.Scale = cardScale;
				card.IsRevealed = revealed;
				// A standout card is tilted by standoutOffset degrees about z.
				card.transform.localRotation = Quaternion.Euler(0f, 0f, transition.standout ? standoutOffset : 0f);
				transition.targetPosition = midPos;
				transition.targetRotation = transform.rotation;
				midPos = new Vector3(midPos.x + 1f, (1 + k - midCard) * zOffset, zOffset);
				
				card.transform.SetParent(transform, worldPositionStays: true);
				// Moving each card to the end in turn makes the child order match the array order.
				card.transform.SetAsLastSibling();
			}
		}

		private void ArrangeDiscardStack(CardTransition<TCard>[] transitions)
		{
			// Sorting ascending means lower sortOrder cards are handled first.
			if (sort)
				Array.Sort(transitions, (left, right) => left.sortOrder.CompareTo(right.sortOrder));

			foreach (var transition in transitions)
			{
				transition.hysteresisFor = new Vector2(0.1f, 10f);
				
				var card = transition.sceneCard;
				card.Scale = cardScale;
				card.IsRevealed = revealed;
				
				int sortOrder = transition.sortOrder;

				if (sortOrder > baseSortingOrder)
				{
					// (down + left) has length √2, and the factor brings it back to 1, so the card
					// sits cardOffset away diagonally down-left, rotated with this object.
					transition.targetPosition = transform.position + transform.rotation * (cardOffset * .70710678f * (Vector3.down + Vector3.left));
					// Cards above baseSortingOrder lie sideways, at 90 degrees give or take up to
					// 20.
					float zRot = 90f + UnityEngine.Random.Range(-20f, 20f);
					transition.targetRotation = transform.rotation * Quaternion.Euler(0f, 0f, zRot);
					transition.noAnimate = false;
				}
				else
				{
					// Cards at or below baseSortingOrder snap to the center without animation.
					transition.targetPosition = transform.position;
					transition.targetRotation = transform.rotation;
					transition.noAnimate = true;
				}
				
				card.transform.SetParent(transform, worldPositionStays: true);
				if (sort) card.SortingOrder = sortOrder;
			}
		}

		private void ArrangeStaggerStack(CardTransition<TCard>[] transitions)
		{
			// The index is shared by both loops, so the scatter loop resumes where the stagger
			// loop stopped.
			int currCardIdx = 0;
			// place the first 4 cards on the stagger positions
			for (; currCardIdx < 4 && currCardIdx < transitions.Length && currCardIdx < staggerPositions.Length; ++currCardIdx)
			{
				var transition = transitions[currCardIdx];
				var sceneCard = transition.sceneCard;
				sceneCard.Scale = cardScale;
				sceneCard.IsRevealed = revealed;
				var posStagger = staggerPositions[currCardIdx];
				// Local values are copied from the stagger transforms; worldPositionStays false
				// below keeps card transforms in this object's local space.
				transition.targetPosition = posStagger.localPosition;
				transition.targetRotation = posStagger.localRotation;

				sceneCard.transform.SetParent(transform, worldPositionStays: false);
				if (sort)
					sceneCard.SortingOrder = baseSortingOrder - 1 - currCardIdx;
			}
			
			// scatter the rest of the cards
			for (; currCardIdx < transitions.Length; ++currCardIdx)
			{
				var transition = transitions[currCardIdx];
				var sceneCard = transition.sceneCard;
				sceneCard.Scale = cardScale;
				sceneCard.IsRevealed = revealed;

				// x falls between -1.7 and 1.9 and y between -0.4 and 0.75, on the z = 0 plane.
				transition.targetPosition = new Vector3(UnityEngine.Random.Range(-1.7f, 1.9f), UnityEngine.Random.Range(-.4f, .75f), 0.0f);
				// About 30% of scattered cards are turned 180 degrees about y, and all get up to
				// 30 degrees of z tilt.
				transition.targetRotation = UnityEngine.Random.Range(0f, 1f) > 0.7f
					? Quaternion.Euler(0, 180, UnityEngine.Random.Range(-30f, 30f))
					: Quaternion.Euler(0, 0, UnityEngine.Random.Range(-30f, 30f));

				sceneCard.transform.SetParent(transform, worldPositionStays: false);
				if (sort)
					sceneCard.SortingOrder = baseSortingOrder - currCardIdx - 2;
			}
		}

		private void ArrangeHorizontal(CardTransition<TCard>[] transitions)
		{
			int nCards = transitions.Length;
			if (nCards == 0)
				return;

			const float hysteresisStand = .1f;
			const float hysteresisBotm = .1f;
			float sxo = standoutOffset;
			// The step shrinks as cards are added: cardOffset 1 with 3 cards gives cx .25 and x0
			// -.75, so x is -.75, -.5 and -.25.
			float cx = cardOffset / (nCards + 1);
			float x0 = .5f * (-cx * (nCards - 1) - 1f);

			for (int k = 0; k < nCards; ++k)
			{
				CardTransition<TCard> transition = transitions[k];
				SceneCard<TCard> card = transition.sceneCard;

				bool standout = transition.standout;
				// Standout and non-last cards get .1 and the last card gets 0.
				float hysteresis = standout ? hysteresisStand : k + 1 < nCards ? hysteresisBotm : 0f;
				transition.hysteresisFor = new Vector2(hysteresis, hysteresis);

				card.Scale = cardScale;
				card.IsRevealed = revealed;
				card.transform.localRotation = transform.rotation;
				Vector3 pos = transform.position + transform.rotation * new Vector3(x0 + k * cx, standout ? sxo : 0f, standout ? zOffset : sxo);
				transition.targetPosition = pos;
				transition.targetRotation = transform.rotation;
				
				card.transform.SetParent(transform, worldPositionStays: true);
				if (sort)
					card.transform.SetSiblingIndex(standout ? 1 + nCards : k);
			}
		}

		private void ArrangeHorizontalInteractive(CardTransition<TCard>[] transitions)
		{
			int nCards = transitions.Length;
			if (nCards == 0)
				return;

			// Every card is measured from the first card's width, so the layout expects cards of
			// one size.
			float cardWidth = transitions[0].sceneCard.CardWidth * cardScale;
			float[] cardVisibleSpace = new float[nCards];
			float usedVisibleSpace = 0f;

			// Must run before sI is computed, since it fills cardVisibleSpace and
			// usedVisibleSpace.
			MeasureVisibleSpace();

			float sI = 1f;
			if (usedVisibleSpace > layoutWidth)
			{
				// Shrink the cards if they would leave the layout area
				sI = layoutWidth / usedVisibleSpace;
			}

			// Starts the row at minus half its scaled width, which centers it on this object.
			float x0 = -.5f * usedVisibleSpace * sI;

			for (int k = 0; k < nCards; ++k)
			{
				CardTransition<TCard> transition = transitions[k];
				SceneCard<TCard> card = transition.sceneCard;

				bool standout = transition.standout;
				transition.hysteresisFor = new Vector2(.1f, .1f);

				card.Scale = cardScale * sI;
				card.IsRevealed = revealed;
				float widthK = cardVisibleSpace[k] * sI;
				// Each card's center sits half a scaled card width past the running left edge x0.
				Vector3 pos = transform.position + transform.rotation * new Vector3(x0 + .5f * cardWidth * sI, standout ? standoutOffset : 0f);
				transition.targetPosition = pos;
				transition.targetRotation = transform.rotation;
				
				card.transform.SetParent(transform, worldPositionStays: true);
				if (sort)
					card.SortingOrder = baseSortingOrder + k;
				
				x0 += widthK;
			}

			void MeasureVisibleSpace()
			{
				int count = cardVisibleSpace.Length;
				// The ratio spreads the width left after one full card over the other n-1 cards.
				// With width 3, card width 1 and 5 cards it is .5, so four cards show .5 each and
				// the last shows 1, filling 3 exactly. With 9 cards and min .4 the ratio is
				// clamped to .4, the total is 4.2 and sI becomes 3/4.2, about .71.
				float ratio = count > 1 && cardWidth > 0f
					? Mathf.Clamp((layoutWidth - cardWidth) / (cardWidth * (count - 1)), minCardVisibleRatio, maxCardVisibleRatio)
					: maxCardVisibleRatio;

				for (int i = 0; i < count; ++i)
				{
					// Only the last card is uncovered, so it takes its full width.
					cardVisibleSpace[i] = i + 1 < count ? cardWidth * ratio : cardWidth;
					usedVisibleSpace += cardVisibleSpace[i];
				}
			}
		}
	}
}
