using CalveNor.NPlayers.CardParty.Core;
using CalveNor.SyviRex.Cards;

namespace CalveNor.NPlayers.CardParty.StagingShared.Cards
{
	// The user's hand: the cards the user taps
	public class CardPartyUserHand : UserHand<CpCard>
	{
		public static CardPartyUserHand Controller { get; private set; }

		// Off while cards are still being dealt to the hands
		public bool FiresIfCardsAreReady { get; private set; } = true;

		public void SetOtherFireIfCardsAreReady(bool fire) => FiresIfCardsAreReady = fire;

		public float DiscardPlayedCard(SceneCard<CpCard> sceneCard) => this.Discard(sceneCard);

		// The interactive cards follow the hand's interactivity
		public void SetInteractive(bool interactive)
		{
			IsHandInteractive = interactive;
			ArrangeSceneCards(0f, null);
		}

		protected override void Awake()
		{
			base.Awake();
			Controller = this;
		}
	}
}
