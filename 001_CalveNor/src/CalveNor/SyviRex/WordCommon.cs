using System;
using System.Linq;
using CalveNor.SyviRex.Logging;
using CalveNor.Shared;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Logger = CalveNor.SyviRex.Logging.Logger;

namespace CalveNor.SyviRex
{
    public class WordCommon
    {
        private RollingWindow<string> recentWords;
         private Model model;
        private const string RECENT_WORDS_PREF = "recentWords";

        // The language words are picked in; keys that delete and submit.
        public Language language;
        public readonly char backspaceChar = '<';
        public readonly char submitChar = '>';
        // The words guesses are checked against, and what to call once a word is loaded.
        public string[] wordLexicon = new string[0];
        public Action loadedWordCallback;
        public bool HasLoadedWord { get; private set; }

        public void NowHasLoadedWord() => HasLoadedWord = true;
        /// <summary>
        /// Zero until the first SelectWord call creates the window.
        /// </summary>
        public int RecentWordsCount => recentWords?.Count ?? 0;
    
        public string SelectWord(string[] solutions, Difficulty diff, Predicate<string> wordIsOk,
            int extraEasiness)
        {
            if (solutions.Length == 0)
            {
                return null;
            }
            
            if (recentWords == null)
            {
                // The history is restored from a comma-joined preference, so words containing
                // commas would be split apart.
                recentWords = new RollingWindow<string>(UserSettingsSessionState.WordsPlayedHistory, PlayerPrefs.GetString(RECENT_WORDS_PREF, "").Split(','));
            }

            // The word is chosen before being queued, so the current pick is checked against the
            // earlier history only.
            string word = SelectWord(solutions, diff, wordIsOk, extraEasiness, recentWords.Snapshot);
            if (word != null)
                recentWords.Enqueue(word);
            // Persisted after every pick so the history survives restarts.
            PlayerPrefs.SetString(RECENT_WORDS_PREF, string.Join(",", recentWords.Snapshot));
            return word;
        }

        private static string SelectWord(string[] solutions, Difficulty diff, Predicate<string> wordIsOk, int extraEasiness, string[] recentWords)
        {
            // On EASY only the first 3 solutions (or fewer) pass freely; other rows are accepted
            // with chance 0.5 + 0.1 * extraEasiness.
            int upToRow = diff == Difficulty.Easy ? Mathf.Min(3, solutions.Length) : solutions.Length;
            // Count of solutions not in history; it can be negative or zero, and then the
            // look-back falls back to at least 3.
            var ct = solutions.Length - recentWords.Length;
            // A random start in 0..14999 taken modulo the array length picks the first candidate,
            // then candidates are walked in order. After one full pass without a pick, only
            // wordIsOk is applied; after a second pass with no acceptable word, null is returned.
            var start = UnityEngine.Random.Range(0, 15000);
            for (var potentialSolution = start; potentialSolution - start < 2 * solutions.Length; potentialSolution++)
            {
                var relaxed = potentialSolution - start >= solutions.Length;
                var i = potentialSolution % solutions.Length;
                var word = solutions[i];

                if (!wordIsOk(word))
                    continue;

                if (!relaxed && i >= upToRow && UnityEngine.Random.Range(0f, 1f) > (.5f + extraEasiness * .1f))
                    continue;

                // Half the time look-back is the minimum; otherwise it scales by a random
                // fraction, for example ct = 40 and level 0.5 gives a look-back of max(10, 3) = 10
                // recent words.
                var level = UnityEngine.Random.Range(0f, 1f) < .5f ? 0f : UnityEngine.Random.Range(0, solutions.Length)/(float)solutions.Length;
                {
                    var rg = UnityEngine.Random.Range(0, (int)Mathf.Max((ct / 2) * level, 3f));
                    Logger.Log(() => $"Got word {word} (look back: {rg}/{recentWords.Length})");
                }
                // Only the first look-back entries of the snapshot are checked; order is whatever
                // RollingWindow.Snapshot returns.
                if (!relaxed && recentWords.Take((int)Mathf.Max((ct / 2) * level, 3f)).Contains(word))
                    continue;

                Logger.Log(() => $"Selected word {word}");
                return word;
            }
            return null;
        }
    }
}
