using System.Collections;
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.UI
{
	// The keys of what the table's dude says.
	public static class Speech
	{
		public const string encounteredQS = "encounteredQS";
		public const string goodGuess = "goodGuess";
		public const string badGuess = "badGuess";
		public const string encounteredHeartsWithInnocent = "encounteredHeartsWithInnocent";
		public const string encounteredHeartsWithBadDude = "encounteredHeartsWithBadDude";
		public const string encounteredHeartsOnly = "encounteredHeartsOnly";
		public const string heartsBroken = "heartsBroken";
	}

	// A line of speech shown for a while.
	public class HeartsDialogue : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text label;

		public string Current { get; private set; }

		public void Show(string key, float seconds, bool typewrite, bool replace)
		{
			if (!replace && gameObject.activeSelf)
			{
				return;
			}
			Current = key;
			label.text = key;
			gameObject.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(HideIn(seconds));
		}

		public void Hide() => gameObject.SetActive(false);

		private IEnumerator HideIn(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Hide();
		}
	}

	// Announces the card now winning the trick and who played the last card.
	public class HeartsAnnouncer : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text label;

		public void Show(HsPlayerId player, HsCardId winningCard, HsCard card, float seconds)
		{
			label.text = winningCard == HsCardId.Invalid ? $"{player} leads" : $"{player} plays, {card.rank} of {card.suit} was winning";
			gameObject.SetActive(true);
		}
	}

	public partial class HeartsHudController
	{
		public HeartsDialogue dialogue;

		public HeartsAnnouncer announcer;

		public void InitDialogue()
		{
			dialogue.Hide();
			announcer.gameObject.SetActive(false);
		}

		// The frames show the seats from the start of play on; RemoveOnUIActions hides them again.
		public void SetupMainUIActions() => HideFrames(immediate: true);

		public void RemoveOnUIActions()
		{
			StopAllCoroutines();
		}

		// Every seat's frame shows this round's hearts and queen.
		public void UpdateAll(HsGame game)
		{
			foreach (HsPlayerState player in game.Players)
			{
				HsPlayerRoundStats stats = game.Round.PlayerStats[(int)player.Identifier];
				InitPlayer(player, stats.HeartsTaken, stats.QueenOfSpadesTaken, immediate: true);
			}
		}
	}
}
