using System;
using System.Collections;
using CalveNor.NPlayers.Hearts.Core;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
	// The game's own start for the shell: resumes the saved game of the difficulty or deals a new one,
	// saves after each round and reports the end (won when the user has the lowest total).
	public class HeartsGameManager : LevelControllerExt
	{
		public static HeartsGameManager Instance { get; private set; }

		[SerializeField]
		private HeartsShared table;

		private readonly HeartsSaveModel _save = new HeartsSaveModel();

		protected override void Awake()
		{
			base.Awake();
			Instance = this;
		}

		// A frame after the table's Start, which hands the card manager its hands.
		private IEnumerator Start()
		{
			yield return null;
			HsGame.FlatGame saved = _save.Load(difficultySetting);
			if (saved == null || !table.StartGameFrom(saved, OnRoundComplete))
			{
				table.StartGame(difficultySetting, null, OnRoundComplete);
			}
		}

		protected override void Restart()
		{
			base.Restart();
			table.StartGame(difficultySetting, null, OnRoundComplete);
		}

		private void OnRoundComplete(HsGame game)
		{
			score = game.Player(HeartsShared.UserPlayerId).Score.Total;
			if (!game.GameOver)
			{
				_save.Save(difficultySetting, game.Deflate());
				return;
			}
			_save.Save(difficultySetting, null);
			table.GameCompletePopup.OnNext = () => Ended(game.Winner == HeartsShared.UserPlayerId);
		}

		public IEnumerator CoroutineTimer(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}

		// Counts the text of an object up to a value over the given seconds.
		public IEnumerator TweenTextValue(GameObject target, string prefix, int value, float seconds, Action done)
		{
			TMP_Text text = target.GetComponent<TMP_Text>();
			int.TryParse(text.text.Substring(Math.Min(prefix.Length, text.text.Length)), out int from);
			for (float t = 0f; t < seconds; t += Time.deltaTime)
			{
				text.text = prefix + Mathf.RoundToInt(Mathf.Lerp(from, value, t / seconds));
				yield return null;
			}
			text.text = prefix + value;
			done();
		}
	}

	public static class GameUtils
	{
		public static bool HighThanTargetTotal(int total, int target) => total >= target;
	}

	public static class HeartsInfo
	{
		public const string gameType = "hearts";
	}

	// Analytics calls are logged and dropped.
	public static class AnalyticsManager
	{
		public static void AnalyticsLevelStart(string gameType, string level) => Debug.Log($"[Analytics] level start {gameType} {level}");

		public static void AnalyticsLevelComplete(string gameType) => Debug.Log($"[Analytics] level complete {gameType}");
	}

	public static class GameAnalyticsHelpers
	{
		public static string DifficultyToLevel(CalveNor.Shared.NPlayers.Difficulty difficulty) => difficulty.ToString().ToLowerInvariant();
	}

	// No ad is ever shown: the end of a game is only counted.
	public static class AdManager
	{
		public static int GamesEnded { get; private set; }

		public static void GameEnded() => GamesEnded++;
	}
}
