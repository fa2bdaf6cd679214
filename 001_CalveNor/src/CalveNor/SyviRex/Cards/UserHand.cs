using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex.Cards
{
	/// <summary>
	/// A <see cref="PlayerHand{TCard}"/> that allows the user to interact with its cards.  Because it
	/// is interactive, it may need to be notified to rearrange its cards when empty space occurs,
	/// such as for <see cref="CardLayout{TCard}.LayoutKind.HorizontalInteractive"/>.
	/// <br/> <br/>
	/// Interactivity is toggled at the level of whether the hand as a whole can be interacted with.
	/// If <see cref="DimNonInteractiveCardsWhenHandInteractive"/>, then it will also dim the
	/// individual cards that cannot be interacted with while the hand is interactive.
	/// </summary>
	public class UserHand<TCard> : PlayerHand<TCard>
		where TCard : struct, IEquatable<TCard>
	{
		/// <summary>
		/// Given a <see cref="SceneCard{TCard}"/>, will determine if it should be interactive when
		/// this hand is interactive, otherwise non-interactive.
		/// </summary>
		public Predicate<SceneCard<TCard>> ShouldCardBeInteractiveFunc = null;

		/// <summary>
		/// See <see cref="SceneCard{TCard}.CanInteract"/>
		/// </summary>
		public bool IsHandInteractive = false;
		public bool DimNonInteractiveCardsWhenHandInteractive = false;
		

		/// <summary>
		/// Rearranges all cards placed within this <see cref="UserHand{TCard}"/>,
		/// if it is <see cref="IsHandInteractive"/> (otherwise does nothing).
		/// </summary>
		public void Rearrange()
		{
			if (!IsHandInteractive)
				return;

			ArrangeSceneCards(0f, null);
		}

		protected override float ArrangeSceneCards(float initialDelay, List<SceneCard<TCard>> delayedCards)
		{
			float delay = base.ArrangeSceneCards(initialDelay, delayedCards);
			
			foreach (SceneCard<TCard> sceneCard in SceneCards)
			{
				// With no predicate every card is interactive whenever the hand is.
				sceneCard.CanInteract = IsHandInteractive && (ShouldCardBeInteractiveFunc?.Invoke(sceneCard) ?? true);
				// Dimming only applies when the hand is interactive, a predicate is set and
				// dimming is enabled; otherwise cards are always undimmed.
				if (!IsHandInteractive || ShouldCardBeInteractiveFunc == null || !DimNonInteractiveCardsWhenHandInteractive)
				{
					sceneCard.IsDimmed = false;
					continue;
				}
						
				sceneCard.IsDimmed = !sceneCard.CanInteract;
			}

			return delay;
		}
	}
}
