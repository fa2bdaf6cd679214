namespace CalveNor.TwoPlayers.Freecell
{
	using CalveNor.TwoPlayers.Solitaire;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Card behavior MonoBehaviour.
	/// </summary>
	public partial class Card : CardBase
	{
		/// <summary>
		/// Sort weights grow by a factor of ten per level, so a selected card at 1000 outweighs
		/// every pile weight.
		/// </summary>
		public const int GAMEPILE = 10;
		/// <summary>
		/// BIGPILE and TARGETPILE share the value 100, so they weigh the same and neither orders
		/// before the other by weight alone.
		/// </summary>
		public const int BIGPILE = 100;
		public const int TARGETPILE = 100;
		/// <summary>
		/// Keep this the largest weight. Lowering it to or below 100 lets it tie with or fall under
		/// a pile weight.
		/// </summary>
		public const int SELECTED = 1000;

		/// <summary>
		/// The current unit the card is located on.
		/// </summary>
		public Pile currentPile;

		/// <summary>
		/// Clicked time.
		/// </summary>
		float clickTime;

		/// <summary>
		/// Whether the card is locked or not.
		/// </summary>
		public bool locked;

		/// <summary>
		/// Callback to invalidate a card move.
		/// </summary>
		Action<List<Card>> OnReturn;

		/// <summary>
		/// Callback to check if a card can be gathered.
		/// </summary>
		Func<CardInfo, List<Card>> OnGrab;

		/// <summary>
		/// Gets a value indicating whether this <see cref="Card"/> is
		/// on the end of its pile.
		/// </summary>
		public bool IsOnPileEnd
		{
			get
			{
				return currentPile != null && currentPile.cards.Count > 0 && currentPile.cards[currentPile.cards.Count - 1] == this;
			}
		}

		/// <summary>
		/// Sets all the values in the card.
		/// </summary>
		/// <param name="info">Card information.</param>
		/// <param name="isRevealed">Determines if the card should show its
		/// image.</param>
		/// <param name="pile">Pile where the card is located.</param>
		public void SetValues(CardInfo info, bool isRevealed, Pile pile)
		{
			SetValues(info, isRevealed, FreecellController.instance.accelerationCurve);
			SetPile(pile);
		}

		/// <summary>
		/// Sets the card pile and also its position in it
		/// </summary>
		public void SetPile(Pile pile)
		{
			currentPile = pile;
			OnGrab = pile.Grab;
			OnReturn = cards => pile.Return(cards, false);
			properties.SetSortingLayer(pile.IsGamePile() ? GAMEPILE : TARGETPILE);
			properties.OffsetSortingLayer(pile.cards.IndexOf(this));
		}

		/// <summary>
		/// Checks if <paramref name="other"/>
		/// can follow after this card.
		/// </summary>
		/// <param name="other">Other.</param>
		public bool CanFollow(Card other)
		{
			return other.info.IsRed != info.IsRed && other.info.number == info.number - 1;
		}

		/// <summary>
		/// Raises the click event.
		/// </summary>
		public void OnClick()
		{
			FreecellController controller = FreecellController.instance;
			if (controller.ended || controller.inputBlocked || !controller.canTap || !canInteract || locked || currentPile == null)
				return;
			clickTime = UnityEngine.Time.time;
			StartCoroutine(Drag());
		}

		void OnMouseDown()
		{
			OnClick();
		}

		/// <summary>
		/// Drag the card following the mouse.
		/// </summary>
		IEnumerator Drag()
		{
			FreecellController controller = FreecellController.instance;
			List<Card> movedCards = OnGrab(info);
			if (movedCards == null || movedCards.Count == 0)
				yield break;
			controller.grabbed = movedCards[0];
			controller.currentlyDraggedCards = movedCards;
			UnityEngine.Vector3 start = Pointer();
			UnityEngine.Vector3 offset = movedCards[0].transform.position - start;
			Pile highlightedPile = null;
			// The cards follow the pointer while it is held; the pile they may land on is highlighted.
			while (UnityEngine.Input.GetMouseButton(0))
			{
				cardCurrentlyBeingDraggedByTheUsersMouseIfAny = true;
				for (int i = 0; i < movedCards.Count; i++)
				{
					movedCards[i].transform.position = Pointer() + offset + UnityEngine.Vector3.down * (i * controller.VerticalDistance);
					movedCards[i].SetSortingLayer(SELECTED);
				}
				Pile pile = controller.GetPileToHighlight(movedCards, currentPile);
				if (pile != highlightedPile)
				{
					if (highlightedPile != null)
						highlightedPile.Highlight(false);
					if (pile != null)
						pile.Highlight(true);
					highlightedPile = pile;
				}
				yield return null;
			}
			cardCurrentlyBeingDraggedByTheUsersMouseIfAny = false;
			// A tap moves the cards where they fit best.
			if (UnityEngine.Time.time - clickTime < 0.5f && UnityEngine.Vector3.Distance(Pointer(), start) < Height / 4f)
				highlightedPile = controller.GetBestPile(movedCards, currentPile);
			EndDrag(movedCards, highlightedPile);
		}

		UnityEngine.Vector3 Pointer()
		{
			UnityEngine.Vector3 p = FreecellController.instance.myCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
			return new UnityEngine.Vector3(p.x, p.y, transform.position.z);
		}

		/// <summary>
		/// End of the drag.
		/// </summary>
		/// <param name="movedCards">Moved cards.</param>
		/// <param name="highlightedPile">Highlighted pile.</param>
		/// <param name="callIfDrag">Call if end of drag.</param>
		public void EndDrag(List<Card> movedCards, Pile highlightedPile,
			Action callIfDrag = null)
		{
			FreecellController controller = FreecellController.instance;
			controller.grabbed = null;
			controller.currentlyDraggedCards = new List<Card>();
			currentPile.GrabbedCards.Clear();
			if (highlightedPile == null)
			{
				controller.OnMoveRefused(movedCards, currentPile);
				OnReturn(movedCards);
				return;
			}
			highlightedPile.Highlight(false);
			controller.MoveCards(movedCards, currentPile, highlightedPile);
			callIfDrag?.Invoke();
		}
	}
}
