/*
 * Acts as a single-suit foundation pile in Freecell. It accepts cards from the ace up to a
 * thirteenth card, animates inserted or returned cards flying in, then checks for a win and can
 * trigger auto-moves. Grab takes a card and every card above it off the pile and tracks them as
 * grabbed. A static table maps each card value to its integer, which is appended to the names of
 * the place and grab sounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.TwoPlayers.Solitaire;

namespace CalveNor.TwoPlayers.Freecell
{
   public class TargetPile : Pile
   {
      public Suit suit;
      public UnityEngine.GameObject highlight;
      public CardReference cardReference;
      bool playSound = true;
      // The place sound rises with the card: its number picks the sound.
      static readonly Dictionary<CardValue, int> defaultCardsCountByValue = new Dictionary<CardValue, int>();

      /// <summary>
      /// Runs once before first use and maps every CardValue member to its own underlying integer.
      /// </summary>
      static TargetPile()
      {
         foreach (CardValue value in Enum.GetValues(typeof(CardValue)))
            defaultCardsCountByValue[value] = (int)value;
      }

      // The top card, if any.
      public (Suit suit, int n)? targetCardN => cards.Count == 0 ? null : (suit, cards.Count);

      UnityEngine.Transform GetCurrentHolder(Card card) => transform;

      // Cards that fit a foundation go there by themselves.
      void CheckAutoMove(bool afterMove)
      {
         FreecellController.instance.CheckForAutoMoves();
      }

      public override void Insert(List<Card> cards, bool checkAutoMoveAfter)
      {
         StartCoroutine(InsertRoutine(cards, checkAutoMoveAfter, false));
      }

      /// <summary>
      /// Checks for a win first, then builds a visual card for each stored card and places it
      /// without animation.
      /// </summary>
      public void DoPostLoad()
      {
         CheckWin();
         foreach (var cd in cards)
         {
            CardPool.I.Create(false).Set(cd, this).PlaceNoMove();
         }
      }

      IEnumerator InsertRoutine(List<Card> cards, bool checkAutoMoveAfter, bool playSound = true)
      {
         // The cards list must not be empty; the sound suffix comes from the first card's value
         // only.
         var sizeList = defaultCardsCountByValue[cards[0].CardInfo.cardValue].ToString();

         if (playSound)
         {
            var soundName = "PlaceTarget" + sizeList;
            JFAudioManager.I.PlaySFX(soundName.GetAudioId());
         }

         foreach (Card card in cards)
         {
            card.Move(GetCurrentHolder(card), cardReference);
            card.Insert(this, true);
         }

         // Waits for the fly animation, then snaps back any card still in its move state.
         yield return StartCoroutine(Solitaire.FlyCards(cards, cardReference.cardBackSprite, true));
         foreach (Card card in cards)
         {
            if (card.StateMachine.CurrentState is CardMoveState) card.JumpBack(this);
         }

         if (true)
         {
            CheckWin();

            // Auto-moves run only when the caller asks for them and the auto-place setting is
            // Automatic.
            if (checkAutoMoveAfter && SolitaireManager.Setting.GetAutoPlaceAfterMove() == Solitaire.AutoPlace.Automatic)
               CheckAutoMove(true);
         }
      }

      /// <summary>
      /// Checks run in order: wrong suit, full pile, empty pile (Ace only), then a grabbed top
      /// card. Example: a pile holding Ace and Two accepts only Three.
      /// </summary>
      public override bool CanPlaceHere(CardInfo info)
      {
         if (suit != info.suit)
         {
            return false;
         }

         if (cards.Count == 13)
         {
            return false;
         }

         if (cards.Count == 0)
         {
            return info.cardValue == CardValue.Ace;
         }

         if (GrabbedCards.Contains(cards[cards.Count - 1]))
         {
            return false;
         }

         // Assumes the values are consecutive in the enum, so the next card's value is the top
         // card's value plus one.
         return info.cardValue == cards[cards.Count - 1].CardInfo.cardValue + 1;
      }

      public override void Highlight(bool state)
      {
         highlight.SetActive(state);
      }

      public override bool IsTargetPile()
      {
         return true;
      }

      public override void Return(List<Card> cards, bool checkAutoMoveAfter)
      {
         StartCoroutine(InsertRoutine(cards, checkAutoMoveAfter, false));
      }

      public override List<Card> Grab(CardInfo info)
      {
         // The first grab of a game moves the status from Start to Playing.
         if (GameData.I.CurrentStatus == MclThreeCardsManager.GameStatus.Start)
            GameData.I.SetGameStatus(MclThreeCardsManager.GameStatus.Playing);
         // The card given by info must be in the pile.
         var index = cards.FindIndex(card => card.CardInfo == info);
         var cs = new List<Card>();
         for (int i = index; i < cards.Count; i++) cs.Add(cards[i]);
         // With five cards and index 3, the cards at index 3 and 4 are taken.
         cards.RemoveRange(index, cs.Count);
         GrabbedCards.AddRange(cs);

         if (playSound)
         {
            var sizeList = defaultCardsCountByValue[cs[0].CardInfo.cardValue].ToString();
            var soundName = "GrabTarget" + sizeList;
            JFAudioManager.I.PlaySFX(soundName.GetAudioId());
         }

         return cs;
      }
   }
}
