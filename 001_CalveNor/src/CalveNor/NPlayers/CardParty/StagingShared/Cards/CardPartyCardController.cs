/*
 * Drives the scene side of card-party play. It summons pooled scene cards, moves them between the
 * draw pile, discard pile and player hands through the animator, and returns how many seconds the
 * caller should wait. GameStarted stages the opening deal, HandleGameEvent replays one event, and
 * SelectWildSuit recolours the wild on top of the discard pile. Awake must run first, because
 * every path uses the pool and animator it creates. Seat 0 is routed to the user hand, and a
 * default CpPlayerId also has index 0.
 */
using System.Linq;
using DG.Tweening;
using CalveNor.SyviRex;
using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Cards;
using CalveNor.NPlayers.CardParty.Core;
using UnityEngine;
using UnityEngine.Assertions;

namespace CalveNor.NPlayers.CardParty.StagingShared.Cards
{
   [RequireComponent(typeof(CardSoundFx))]
   [RequireComponent(typeof(CardPartyCardAnimator))]
   public partial class CardPartyCardController : MonoBehaviour
   {
      /// <summary>
      /// Per-card stagger that feeds DealPlayerCards' returned duration.
      /// </summary>
      [SerializeField] private float _playerDealStaggerSeconds = 0.075f;
      /// <summary>
      /// A fixed wait added once each time DealPlayerCards or ReclaimDiscards is called.
      /// </summary>
      [SerializeField] private float _drawCardsDealDelay = 1.5f;

      [SerializeField] private CardPartyDrawPile _drawPile;
      [SerializeField] private CardPartyDiscardPile _discardPile;
      [SerializeField] private CardPartyUserHand _userHand;
      [SerializeField] private CardPartyPlayerHand[] _playerHands;
      [SerializeField] private CardPartyCard _cardPrefab;
      [SerializeField] private CardPartyCardSettings _cardSettings;
      [SerializeField] private CardPartyPlayerHand _presentationHand;
      [SerializeField] private CardPartyPlayerHand _shufflerHand;

      /// <summary>
      /// Built in Awake from the prefab; cards spawn at the draw pile's position under the discard
      /// pile's parent.
      /// </summary>
      private Pool<SceneCard<CpCard>> _cardPool;
      private CardPartyCardAnimator _cardAnimator;
      private CardSoundFx _cardSoundFx;

      /// <summary>
      /// Timing runs on one counter. The shuffle steps are added together, ReclaimDiscards and
      /// DealPlayerCards return the new total rather than an increment, and the presentation hand's
      /// transfer time is added last.
      /// </summary>
      public float GameStarted(CpGame game)
      {
         _cardPool.Dispose(sceneCard => game.AllCardReferences.Contains(sceneCard.HandledCard));

         float shuffleDelayRoutine = 0f;
         shuffleDelayRoutine += _drawPile.Shuffle(_drawPile.RestingPosition);
         shuffleDelayRoutine += _drawPile.SortOutWithShuffler(game.DiscardPile.AsArray(), _shufflerHand);
         shuffleDelayRoutine = ReclaimDiscards(game.DiscardPile.AsArray(), shuffleDelayRoutine);
         shuffleDelayRoutine += _drawPile.Shuffle(_discardPile.RestingPosition);

         // Player hands start filling before the shuffle ends, earlier by the transfer time for
         // all scene hands.
         float totalTimeLeftForSummon = shuffleDelayRoutine - PlayerCardTransferTime(_playerHands.Length);

         for (int playerIndex = 0; playerIndex < _playerHands.Length; playerIndex++)
         {
            // Indexes game.Players by scene-hand slot, so the game must have at least as many
            // players as _playerHands has entries.
            CpPlayer player = game.Players[playerIndex];
            CpCard[] handedUpCards = player.Hand.Where(card => !card.IsHidden).ToArray();

            CardPartyPlayerHand sceneHand = PlayerHand(player.Id.Index);
            // Only seat 0's scene hand is flagged hidden.
            sceneHand.IsHidden = player.Id == CpPlayerId.FromIndex(0);

            //At this point, hidden cards should utilize a hidden card.
            Assert.AreEqual(handedUpCards.Length, player.Hand.Count(card => !card.IsHidden));

            // The returned delay is not used; these draws fire later without moving the running
            // total.
            DrawAfterDelay(player.Id, handedUpCards, totalTimeLeftForSummon);
         }

         if (game.Penalty.Cards.Count > 0)
         {
            // default(CpPlayerId) has index 0, so the draw targets the user hand. The array Draw
            // returns 0, so only Discard's time is added.
            totalTimeLeftForSummon += Draw(default, game.DrawPile.Peek().AsArray());
            totalTimeLeftForSummon += Discard(null, game.DiscardPile.Peek());
         }

         // The returned time below adds the presentation transfer to this running total.
         totalTimeLeftForSummon = DealPlayerCards(default, game.DrawPile.Peek().AsArray(), totalTimeLeftForSummon);
         totalTimeLeftForSummon += ReclaimDiscards(game.DiscardPile.AsArray(), 0f);

         return totalTimeLeftForSummon + _presentationHand.TransferToSceneHand(_userHand);
      }

      /// <summary>
      /// Throws if the event carries any hidden cards. Then it handles the penalty draws and
      /// discard, clears the pool, runs the event-specific moves, and finally deals the played
      /// cards to the receiver after startDelay.
      /// </summary>
      public float HandleGameEvent(CpEvent ev)
      {
         if (ev.HiddenCards.Count > 0)
         {
            throw new System.Exception("Hidden cards should not be transmitted.");
         }

         float startDelay = 0f;

         if (ev.Penalty.Cards.Count > 0)
         {
            startDelay += Draw(default, ev.Penalty.Cards.ToArray());
            // The discarded card is built from the penalty instruction: ChooseSuit gets the Black
            // suit, and any other instruction gets None.
            startDelay += Discard(ev.Penalty.OwnerId, new CpCard(ev.Penalty.Instruction, suit: CpInstruction.ChooseSuit != ev.Penalty.Instruction ? CpSuit.None : CpSuit.Black));
         }
         else if (ev.Penalty.Instruction == CpInstruction.SkipPlayerFromTurn)
         {
            for (int i = 0; i < 1; i++)
            {
               _cardPool.Dispose(sceneCard => !sceneCard.VisibleHandingOut);
            }
         }

         for (int i = 0; i < 2; i++)
         {
            _cardPool.Dispose(sceneCard => !sceneCard.VisibleHandingOut);
         }

         if (ev.Instruction == CpInstruction.FlipPlayableCard)
         {
            Assert.AreEqual(0, ev.Penalty.Cards.Count);
            Assert.AreEqual(ev.DrawnCards.Length, ev.Moves.Count);

            // The receiver's hand is taken out of use, then the card of each move is revealed, one
            // move per drawn card.
            SceneHandByPlayerId(ev.ReceiverId).HideFromUse();

            for (int i = 0; i < ev.DrawnCards.Length; i++)
            {
               ev.Moves[i].Card.RevealRank();
            }
         }

         // Draw caused by events not Penalty.
         if (ev.Instruction == CpInstruction.Reclaim)
         {
            Assert.AreEqual(1, ev.DrawnCards.Length);
            startDelay += Draw(ev.ReceiverId, ev.DrawnCards[0]);
         }
         else if (ev.Instruction == CpInstruction.ChooseSuit)
         {
            Assert.AreEqual(1, ev.DrawnCards.Length);
            // The wild the receiver played, taken from the last move, goes onto the discard pile
            // before the single drawn card goes to that same player.
            startDelay += Discard(ev.ReceiverId, ev.Moves.Last().OriginalCard);
            startDelay += Draw(ev.ReceiverId, ev.DrawnCards[0]);
         }

         // Played cards are transferred from the draw pile to the receiver's scene hand.
         float nextDelay = DealPlayerCards(ev.ReceiverId, ev.PlayedCards, startDelay);
         return startDelay + nextDelay;
      }

      public float SelectWildSuit(CpSuit suit, CpPlayDirection playDirection)
      {
         // The top discard must be Black; Unity assertions are compiled only into builds that
         // define UNITY_ASSERTIONS.
         Assert.AreEqual(CpSuit.Black, _discardPile.Peek.HandledCard.Suit);
         CardPartyCard pickedWild = (CardPartyCard)_discardPile.Peek;
         float animTime = pickedWild.AnimateWildSelection(suit, playDirection);

         pickedWild.SetSortingOrder(_discardPile.TemporaryIndex);

         CpCard newCard = new CpCard(pickedWild.HandledCard.Rank, suit);
         // The same scene card is re-initialised with a card of the original rank and the chosen
         // suit, after the animation has started on it.
         pickedWild.Initialize(newCard, _cardSettings);
         return animTime;
      }

      /// <summary>
      /// The serialized _cardPrefab, _drawPile and _discardPile must be assigned, because the pool
      /// is built from them here.
      /// </summary>
      private void Awake()
      {
         _cardAnimator = GetComponent<CardPartyCardAnimator>();
         _cardPool = new Pool<SceneCard<CpCard>>(_cardPrefab, _drawPile.transform.position, _discardPile.transform.parent, 1);
         _cardSoundFx = GetComponent<CardSoundFx>();
      }

      /// <summary>
      /// Summons one pooled card with all interaction and user input off. Regular cards are shown
      /// face down and instruction cards face up. Returns the target hand's draw duration.
      /// </summary>
      private float Draw(CpPlayerId playerId, CpCard card)
      {
         SceneCard<CpCard> sceneCard = _cardPool.Summon(card);
         sceneCard.SceneInteractivity.AllInteraction(false);
         sceneCard.SceneInteractivity.User.Input(false);

         if (card.IsRegularCard)
         {
            sceneCard.ShowBack();
         }
         else
         {
            sceneCard.ShowFront();
         }

         return SceneHandByPlayerId(playerId).DrawCard(sceneCard);
      }

      /// <summary>
      /// Always returns 0, so callers that add its result gain no wait time.
      /// </summary>
      private float Draw(CpPlayerId playerId, CpCard[] cards)
      {
         foreach (CpCard card in cards)
         {
            Draw(playerId, card);
         }

         return 0f;
      }

      /// <summary>
      /// Returns the delay itself, not the time the scheduled draws take.
      /// </summary>
      private float DrawAfterDelay(CpPlayerId playerId, CpCard[] cards, float delay)
      {
         DOVirtual.DelayedCall(delay, () =>
         {
            foreach (CpCard card in cards)
            {
               Draw(playerId, card);
            }
         });
         return delay;
      }

      private float DealPlayerCards(CpPlayerId receiverId, CpCard[] cards, float delay)
      {
         // Stays off while cards are summoned and transferred, and is turned back on once every
         // TransferCards call has returned.
         CardPartyUserHand.Controller.SetOtherFireIfCardsAreReady(false);

         var sceneCards = new SceneCard<CpCard>[cards.Length];
         for (int i = 0; i < cards.Length; i++)
         {
            CpCard current = cards[i];

            SceneCard<CpCard> sceneCard = _cardPool.Summon(current);
            sceneCard.SceneInteractivity.AllInteraction(false);
            sceneCard.SceneInteractivity.User.Input(false);

            sceneCards[i] = sceneCard;
         }

         //Give the user priority when outputing together.
         System.Array.Sort(sceneCards, (a, b) => b.HandledCard.IsHidden.CompareTo(a.HandledCard.IsHidden));
         // Comparing IsHidden in descending order puts hidden cards first. The offset below
         // reduces to i, so three cards get TemporaryIndex, +1 and +2.
         for (int i = 0; i < sceneCards.Length; i++)
         {
            sceneCards[i].SetSortingOrder(_discardPile.TemporaryIndex + (sceneCards.Length - (sceneCards.Length - i)));
         }

         for (int i = 0; i < sceneCards.Length; i++)
         {
            SceneCard<CpCard> sceneCard = sceneCards[i];
            // Regular cards are turned face down before the transfer; other cards keep their
            // current face.
            if (sceneCard.HandledCard.IsRegularCard)
            {
               sceneCard.ShowBack();
            }

            _cardAnimator.TransferCards(_drawPile, SceneHandByPlayerId(receiverId), sceneCard);
         }

         CardPartyUserHand.Controller.SetOtherFireIfCardsAreReady(true);

         // Example with the defaults and 3 cards: delay + 1.5 + 0.075 × 6 + 1 = delay + 2.95
         // seconds.
         int cardsToRemove = cards.Length * 2;
         return delay + _drawCardsDealDelay + (_playerDealStaggerSeconds * cardsToRemove) + 1f;
      }

      /// <summary>
      /// After the delay, each reclaimed card is drawn into seat 0's hand, then the pool's Dispose
      /// runs once per card with the not-handing-out predicate. The return value is the delay plus
      /// the fixed deal delay and does not count the draws.
      /// </summary>
      private float ReclaimDiscards(CpCard[] reclaimed, float delay)
      {
         DOVirtual.DelayedCall(delay, () =>
         {
            foreach (CpCard card in reclaimed)
            {
               Draw(CpPlayerId.FromIndex(0), card);
            }

            for (int i = 0; i < reclaimed.Length; i++)
            {
               _cardPool.Dispose(sceneCard => !sceneCard.VisibleHandingOut);
            }
         });
         return delay + _drawCardsDealDelay;
      }

      private float Discard(CpPlayerId? playerId, CpCard card)
      {
         // Read before summoning, so the animator prepares the previous top card and not the new
         // one.
         SceneCard<CpCard> topCard = _discardPile.Peek;

         //No need to animate to an empty.
         SceneCard<CpCard> sceneCard = _cardPool.Summon(card);

         _cardAnimator.SetupDiscardCard(topCard);
         sceneCard.SetSortingOrder(_discardPile.TemporaryIndex);
         sceneCard.transform.position = _discardPile.transform.position;

         // A null player id sends the card through the user hand's played-card path. Any id,
         // including seat 0, goes through that hand's Discard.
         return playerId.HasValue ? SceneHandByPlayerId(playerId.Value).Discard(sceneCard) : _userHand.DiscardPlayedCard(sceneCard);
      }

      private PlayerHand<CpCard> SceneHandByPlayerId(CpPlayerId playerId)
      {
         // Seat 0 maps to the user hand; other seats are looked up through PlayerHand by index.
         return playerId == CpPlayerId.FromIndex(0) ? _userHand : PlayerHand(playerId.Index);
      }
   }
}
