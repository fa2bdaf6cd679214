using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.NPlayers.CardParty.StagingShared.Cards;
using TMPro;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Hud
{
	// The table's HUD: the players, whose turn and which suit, the colour buttons after a wild, the winner and the points
	public class CardPartyHudController : MonoBehaviour
	{
		[SerializeField] private CardPartyGameController _gameController;
		[SerializeField] private CardPartyCardController _cardController;
		[SerializeField] private TMP_Text _turnText;
		[SerializeField] private GameObject _suitButtons;
		[SerializeField] private CardPartyNotifier _notifier;
		[SerializeField] private CardPartyScorePanel _scorePanel;

		private readonly Dictionary<string, Material> _players = new Dictionary<string, Material>();
		private readonly Queue<CpEvent> _animations = new Queue<CpEvent>();
		private bool _interactive;

		public CpSuit SelectedSuit { get; private set; } = CpSuit.None;
		public CardPartyNotifier Notifier => _notifier;
		public CardPartyScorePanel ScorePanel => _scorePanel;

		public void Init()
		{
			_notifier.Show("");
			_scorePanel.Score = Enumerable.Empty<KeyValuePair<PlayerIdentity, int>>();
			_suitButtons.SetActive(false);
		}

		public void ResetPlayers() => _players.Clear();

		public void RegisterPlayer(string displayName, Material photo) => _players[displayName] = photo;

		public KeyValuePair<string, Material> GetPlayerProfile(string displayName) =>
			new KeyValuePair<string, Material>(displayName, _players.GetValueOrDefault(displayName));

		public void EnableInteractive() => _interactive = true;

		// A colour is to be chosen: the buttons show
		public void ClearSuitSelectedVoice()
		{
			SelectedSuit = CpSuit.None;
			_suitButtons.SetActive(true);
		}

		// A colour button
		public void SelectSuit(int suit)
		{
			if (!_interactive) return;
			SelectedSuit = (CpSuit)suit;
			_suitButtons.SetActive(false);
		}

		public void EnqueueCardAnimation(CpEvent cpEvent) => _animations.Enqueue(cpEvent);

		public void FlushAnimationsInTheQueue() => _animations.Clear();

		// The queued events are shown: a refused move's reason, then the table and the turn as they now stand
		private void Update()
		{
			if (_animations.Count == 0 || _gameController.Game == null) return;
			while (_animations.Count > 0)
			{
				if (_animations.Dequeue() is CpStaticEvent refused) _notifier.Show(refused.Text);
			}
			CpGame game = _gameController.Game;
			_cardController.ShowTable(game);
			_turnText.text = game.IsGameOver ? "" : game.CurrentPlayer.Name + " to play on " + game.CurrentSuit + " " + game.TopDiscard?.Rank;
		}
	}

	// Announcements over the table
	public class CardPartyNotifier : MonoBehaviour
	{
		[SerializeField] private TMP_Text _text;

		public void Show(string text) => _text.text = text;

		public void EnqueueGameOverAnnouncement(CpPlayer winner) => Show(winner.Name + " wins!");
	}

	// Each player's points at the end of the game
	public class CardPartyScorePanel : MonoBehaviour
	{
		[SerializeField] private TMP_Text _text;
		private List<KeyValuePair<PlayerIdentity, int>> _score = new List<KeyValuePair<PlayerIdentity, int>>();

		public IEnumerable<KeyValuePair<PlayerIdentity, int>> Score
		{
			get => _score;
			set
			{
				_score = value.ToList();
				_text.text = string.Join("\n", _score.Select(s => s.Key.Name + ": " + s.Value));
			}
		}
	}

	public readonly struct PlayerIdentity
	{
		public readonly string Name;

		public PlayerIdentity(string name) => Name = name;
	}
}
