namespace CalveNor.TwoPlayers.Freecell
{
	using CalveNor.TwoPlayers.Solitaire;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Card behavior MonoBehaviour.
	/// </summary>
	public class Card : CardBase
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
				return false;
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
		}

		/// <summary>
		/// Sets the card pile and also its position in it
		/// </summary>
		public void SetPile(Pile pile)
		{
		}

		/// <summary>
		/// Checks if <paramref name="other"/>
		/// can follow after this card.
		/// </summary>
		/// <param name="other">Other.</param>
		public bool CanFollow(Card other)
		{
			return false;
		}

		/// <summary>
		/// Raises the click event.
		/// </summary>
		public void OnClick()
		{
		}

		/// <summary>
		/// Drag the card following the mouse.
		/// </summary>
		IEnumerator Drag()
		{
			return null;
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
		}
	}
}
