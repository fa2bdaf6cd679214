using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.Placements
{
	// The user's hand: pulled back while choosing cards to pass.
	public class HeartsUserHand : HeartsPlayerHand
	{
		public const float FarScale = 0.8f;
		public const float NormalScale = 1f;

		public bool AutoSizeCardBack;
		public bool AnimateScale;

		// Who gets the user's three cards this round.
		public HsPlayerId Recipient { get; set; }

		public void SetScale(float scale, bool immediate = false)
		{
			transform.localScale = Vector3.one * scale;
		}
	}

	// The middle of the table where the four cards of a trick land.
	public class HeartsTrickPlacement : HeartsCardPlacement
	{
		// The closed trick's cards leave the table.
		public override void Clear()
		{
			foreach (HsCardId id in Cards)
			{
				cardManager.StashCard(cardManager.CardFromId(id));
			}
			base.Clear();
		}
	}
}
