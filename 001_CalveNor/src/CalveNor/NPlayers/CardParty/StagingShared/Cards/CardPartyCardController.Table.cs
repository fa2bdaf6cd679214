using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.CardParty.Cards;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.SyviRex.Cards;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.StagingShared.Cards
{
	// What the game and its HUD ask of the cards: the user's cards on and off, and the table as the game stands
	public partial class CardPartyCardController
	{
		[SerializeField] private float _cardSpacing = 100f;

		public CardPartyPlayerHand PlayerHand(int index) => _playerHands[index];

		// Each hand is dealt one stagger step after the one before
		public float PlayerCardTransferTime(int nHands) => _playerDealStaggerSeconds * nHands;

		public void EnableInteractive() => _userHand.SetInteractive(true);

		public void DisableInteractive() => _userHand.SetInteractive(false);

		// The wild on the discard pile shows that its colour is to be chosen
		public void EnableSuitSelectionSoura()
		{
			if (_discardPile.TopCard != null) _discardPile.TopCard.SelectColorFx.SetActive(true);
		}

		// A card or the draw pile was tapped: the card's move is heard
		public void BreakRow(ICpCardComponent component) => _cardSoundFx.PlayCardMoveSfx(1);

		// The last card was declared: the card stays, its tap is heard
		public void BreakRowStop(ICpCardComponent component) => _cardSoundFx.PlayCardMoveSfx(1);

		private void Start()
		{
			_userHand.Initialize(_cardAnimator);
			foreach (CardPartyPlayerHand hand in _playerHands) hand.Initialize(_cardAnimator);
			_drawPile.Initialize(_cardPool, _cardSettings, _cardAnimator);
			_discardPile.Initialize(_cardPool, _cardSettings, _cardAnimator);
		}

		// Each hand holds its player's cards, the discard pile its top card, the draw pile its count
		public void ShowTable(CpGame game)
		{
			foreach (CpPlayer player in game.Players)
			{
				PlayerHand<CpCard> hand = SceneHandByPlayerId(player.Id);
				List<CpCard> missing = new List<CpCard>(player.Hand);
				foreach (SceneCard<CpCard> sceneCard in hand.SceneCards.ToList())
				{
					if (!missing.Remove(sceneCard.HandledCard)) _cardPool.Destroy(hand.TakeSceneCard(sceneCard.HandledCard));
				}
				foreach (CpCard card in missing) Draw(player.Id, card);
				Lay(hand);
			}

			SceneCard<CpCard> shown = _discardPile.Peek;
			if (shown != null && !shown.HandledCard.Equals(game.TopDiscard))
			{
				_cardPool.Destroy(_discardPile.TakeSceneCard(shown.HandledCard));
				shown = null;
			}
			if (shown == null && game.TopDiscard is { } top)
			{
				SceneCard<CpCard> sceneCard = _cardPool.Summon(top);
				sceneCard.CanInteract = false;
				sceneCard.ShowFront();
				sceneCard.transform.SetParent(_discardPile.transform);
				sceneCard.transform.position = _discardPile.transform.position;
				_discardPile.PlaceSceneCard(sceneCard);
			}
			_drawPile.SetCardCount(game.DrawPileCardCount);
		}

		// The cards side by side about the hand, each later one on top
		private void Lay(PlayerHand<CpCard> hand)
		{
			List<SceneCard<CpCard>> cards = hand.SceneCards;
			float step = Mathf.Min(_cardSpacing, 1000f / Mathf.Max(cards.Count, 1));
			for (int i = 0; i < cards.Count; i++)
				cards[i].transform.position = hand.transform.position + new Vector3((i - (cards.Count - 1) / 2f) * step, 0f, -0.01f * i);
		}
	}
}
