using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Interop;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.Games.Wordle
{
	/// <summary>
	/// The level's bookkeeping the game calls: tracking, starting and solving, reloading a saved board.
	/// </summary>
	public partial class Wordle
	{
		public class TrackModel
		{
			public string trackActionCommandLine;
		}

		private readonly TrackModel model = new TrackModel();
		// Keys made at run time on the fixed container, and when the last one was made.
		private readonly List <Key> liveKeys = new List <Key>();
		private long liveKeyDate;
		private string quickWord => Word;
		private bool levelBegan;

		private void Restart(LevelInfo info, object data)
		{
			base.Restart();
			levelBegan = info == LevelInfo.LEVEL_STARTED;
		}

		private bool IsUnderway() => !ended;

		private bool HasLevelBeenBegan() => levelBegan;

		private void IncSolved()
		{
			State.numSolved += 1;
			WordGameStatistics.levels += 1;
			level += 1;
		}

		private void LogLevelStart() => LogNotice("Level start, word " + Word.Length + " letters");

		private void LogLevelSolved() => LogNotice("Level solved in " + (rowIndex + 1) + " rows");

		private Dictionary <string, object> TrackingInfForUpdate(string action, bool reachedData, object level, string moreInf = null)
		{
			Dictionary <string, object> inf = GetTrackingInf();
			inf["action"] = action;
			inf["reached"] = reachedData;
			inf["levelIndex"] = level;
			if(moreInf != null) inf["more"] = moreInf;
			return inf;
		}

		private Dictionary <string, object> TrackingInfForLevelDone(LevelInfo info, int state, string moreInf)
		{
			Dictionary <string, object> inf = GetTrackingInf();
			inf["levelInfo"] = info;
			inf["levels"] = state;
			inf["more"] = moreInf;
			return inf;
		}

		private Dictionary <string, object> TrackingInfForM2(float value, bool afterOpenThisBuild)
		{
			return new Dictionary <string, object> { { "value", value }, { "afterOpenThisBuild", afterOpenThisBuild } };
		}

		// Pings after a solve are tracking only; they are logged once.
		private IEnumerator IntPingTracking(int maxNumPings, float trackPingTimes5MinMult, int slowPingEvery, int slowPingUntil, StateForDiff givenState, int oldMonkeyCoins)
		{
			LogNotice("Ping tracking: " + maxNumPings + " pings, slow every " + slowPingEvery + " until " + slowPingUntil);
			yield break;
		}

		private bool IsHintScreenAbortRequired() => ended;

		// Nothing here can leave a level stuck; the check ends at once.
		private IEnumerator CheckForStuckedLevel()
		{
			yield break;
		}

		/// <summary>
		/// Puts the saved rows back on the board once the word lists are loaded, and submits the finished ones again.
		/// </summary>
		private IEnumerator ReloadWhenWordLexiconLoads(int savedRowIndex, int savedColumnIndex)
		{
			yield return new WaitUntil(() => validWords != null);
			for(int r = 0; r < savedRowIndex; r++) {
				for(int c = 0; c < rows[r].tiles.Length; c++)     ParseInput(State.rows[r][c].ToString());
				ParseInput(wordCommon.submitChar.ToString());
				yield return new WaitUntil(() => rowIndex > r);
			}
			for(int c = 0; c < savedColumnIndex; c++)     ParseInput(State.rows[savedRowIndex][c].ToString());
		}

		private float GetCircleSpeedReward() => 1f + State.succeeded * 0.1f;

		/// <summary>
		/// The effect for the tile's new state: right place, wrong place or absent.
		/// </summary>
		private IEnumerable <ParticleSystem> ShouldShowEffect(char l, Tile tile, int i, bool areLoadingSavedState)
		{
			if(areLoadingSavedState) yield break;
			if(Word[tile.i] == l)          yield return correctPositionEffect;
			else if(Word.IndexOf(l) >= 0)  yield return correctLetterEffect;
			else                           yield return incorrectLetterEffect;
		}

		/// <summary>
		/// Whether the rows so far have ruled out enough letters that a hint would give the word away.
		/// </summary>
		private bool EnoughOfIncorrectHintsToDefinitelyHaveWordHintIfPlayerIsOnRowIndex(int rowIndex)
		{
			int known = rows.Take(rowIndex).SelectMany(r => r.tiles).Where(t => t.state == scheme.correctState).Select(t => t.i).Distinct().Count();
			return Word != null && known >= Word.Length - 1;
		}

		/// <summary>
		/// The last row was wrong: the loss is counted, the word shown and the game ends.
		/// </summary>
		private void Lose()
		{
			UpdateStats(false);
			State.gameIsFinished = true;
			LogNotice("Lost, the word was " + Word);
			if(GameView.instance is OfflineGamesGameView view)
				view.SetGameOverFailWord(Word, wordCommon.language.ToString(), showReportButton);
			Word = null;
			Loser();
		}

		/// <summary>
		/// Empties every tile and key and goes back to the first tile.
		/// </summary>
		private void ClearBoard()
		{
			foreach(Row r in rows) {
				foreach(Tile t in r.tiles) {
					t.SetLetter('\0');
					t.SetState(scheme.emptyState);
				}
			}
			foreach(Key k in keyboard.GetComponentsInChildren <Key>(true))     k.ResetState();
			rowIndex = 0;
			columnIndex = 0;
			SetCanSubmit(null);
		}

		// The language the game view started the game with; English outside it.
		private Language ShellLanguage()
		{
			return GameView.instance is OfflineGamesGameView view ? view.GetLanguage() : Language.English;
		}

		private static bool LegallyUpperCase(char c) => c >= 'A' && c <= 'Z';

		/// <summary>
		/// Each tile's state for the guess: right place first, then wrong place while the word still has that letter left.
		/// </summary>
		private LetterState[] ScoreGuess(string guess)
		{
			LetterState[] states = new LetterState[guess.Length];
			List <char> left = new List <char>();
			for(int i = 0; i < guess.Length; i++) {
				if(guess[i] == Word[i])     states[i] = scheme.correctState;
				else                        left.Add(Word[i]);
			}
			for(int i = 0; i < guess.Length; i++) {
				if(states[i] != null) continue;
				states[i] = left.Remove(guess[i]) ? scheme.wrongSpotState : scheme.incorrectState;
			}
			return states;
		}
	}
}
