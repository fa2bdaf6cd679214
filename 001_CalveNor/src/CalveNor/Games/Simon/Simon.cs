/*
 * Runs a Simon-style memory game: it plays a growing sequence of steps, each a set of tile
 * indices, then checks the player's taps against it. SetupGame collects the tiles under "Layout",
 * records their colors, wires each JButton to ButtonPressed and ButtonReleased by child index, and
 * starts with one step. PlaySequence schedules every step on a DOTween sequence and ignores input
 * until it completes. ButtonPressed walks userSequencePos through currentSequence; finishing it
 * adds a point, appends a step and replays, while a wrong tap calls DoLose. Restart keeps the
 * sequence and sizes later steps by the score.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Core;
using Random = UnityEngine.Random;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using TMPro;
namespace CalveNor.Games.Simon
{
    public class Simon : LevelControllerExt
    {
        /// <summary>
        /// Divides playback timing by (1 + value): 0 gives 1 s between steps, 1 gives 0.5 s.
        /// </summary>
        [Header("UI")] public float playbackSpeedMul;
        public int playbackSpeedIncreaseAfter;
        public float playbackSpeedIncreaseStep;
        public float playbackSpeedIncreaseLimit;
        public float buttonBulgeAmount;
        /// <summary>
        /// Compared against milliseconds, so this is the longest gap in ms allowed between the two
        /// taps of a paired step.
        /// </summary>
        public float dualTapTimeThreshold;
        public TextMeshProUGUI scoreText;
        public TextMeshProUGUI scoreTextHeading;

        [Header("Sound")]
        public float volume;

        public AudioGenerators oscillators;

        [SerializeField][Header("Difficulty")]
        private Settings easySettings;

        [SerializeField]
        private Settings mediumSettings;

        [SerializeField]
        private Settings hardSettings;


        private double[] freqs;

        private GameObject[] tiles;

        private Sequence queuedPlays;

        /// <summary>
        /// Index of the step in currentSequence the player must match next; it is reset to 0
        /// whenever the sequence is replayed.
        /// </summary>
        [Header("Internals"), ReadOnly] private int userSequencePos;
        /// <summary>
        /// Each entry is one step; a set with more than one index is a paired step whose tiles
        /// flash together.
        /// </summary>
        [ReadOnly] private List<HashSet<int>> currentSequence = new();
        /// <summary>
        /// -1 means no tile of the current paired step has been tapped yet.
        /// </summary>
        [ReadOnly]private int firstTilePressed;
        [ReadOnly]private DateTime firstTilePressedTime;
        [ReadOnly]private int extraLivesUsed;
        [ReadOnly]private bool playingSequence;

        private Dictionary<int, Color> origColors;
        
        private DualOscillator gameOverOscillator;
        
        private DualOscillator prevOsc;
        private int prevOscTileN;
        private TimerExcludingAppPauses prevOscTime;

        /// <summary>
        /// Any difficulty other than Easy or Hard falls back to the medium settings.
        /// </summary>
        Settings GetSettings()
        {
            switch ((Difficulty)Sessions.Level.difficulty)
            {
                case Difficulty.Easy:   return easySettings;
                case Difficulty.Hard:   return hardSettings;
            }

            return mediumSettings;
        }

        
        /// <summary>
        /// Cuts the tone started by the last correct press when the finger lifts.
        /// </summary>
        void ButtonReleased(JButton a, int n)
        {
            prevOsc?.Kill();
        }
        
        void ButtonPressed(JButton a, int n)
        {
            // Taps during playback or while the base blocks input are ignored instead of counting
            // as wrong.
            if (playingSequence || inputBlocked)
                return;

            // Any tile outside the current step loses at once, for single and paired steps alike.
            if (!currentSequence[userSequencePos].Contains(n))
            {
                prevOsc?.Kill();
                prevOsc = null;

                DoLose();
                return;
            }
            
            prevOsc = oscillators.adsrs[n];
            prevOscTileN = n;
            prevOsc.Relase();

            // A paired step needs two different tiles from the set, the second within
            // dualTapTimeThreshold of the first.
            if (currentSequence[userSequencePos].Count > 1)
            {
                // The first tap only records the tile and time and waits for the partner tap.
                if (firstTilePressed == -1)
                {
                    firstTilePressed = n;
                    firstTilePressedTime = DateTime.Now;
                    prevOscTime = new();
                    return;
                }

                // Tapping the same tile twice does not satisfy a pair.
                if (firstTilePressed == n)
                {
                    prevOsc?.Kill();
                    DoLose();
                    return;
                }

                var currentTileN = n;

                bool rightOrder = currentSequence[userSequencePos].Contains(currentTileN) &&
                                  currentSequence[userSequencePos].Contains(firstTilePressed);

                float diff = (float)(DateTime.Now - firstTilePressedTime).TotalSeconds;
                float diffMs = diff * 1000f;


                // E.g. threshold 150: taps 0.12 s apart give 120 ms and pass, 0.2 s apart give 200
                // ms and lose.
                bool rightTiming = diffMs <= dualTapTimeThreshold;

                if (!(rightOrder && rightTiming))
                {
                    prevOsc?.Kill();
                    DoLose();
                    return;
                }
            }

            // The step advances after two matching taps, even when extra lives have put more than
            // two tiles in the set.
            userSequencePos++;
            firstTilePressed = -1;

            // The whole sequence was matched: score it, grow it by one step and play it all again
            // from the start.
            if (userSequencePos >= currentSequence.Count)
            {
                UpdateScore(score + 1);
                AddToSequence();
                PlaySequence();
            }
        }
        
        

        public override void OnDestroy()
        {
            base.OnDestroy();
        }


        /// <summary>
        /// Ends the level as a loss, silences the click sound and starts a one-shot tone with two
        /// LFOs, one on its frequency and one on its gain.
        /// </summary>
        private void DoLose()
        {
            Ended(false);
            oscillators.clickOsc.Kill();


            gameOverOscillator = oscillators.oneShot[0];
            gameOverOscillator.StartOneShot(1024, 0.7f, "Sine", 2.5f, 0.001, 0f, 0.1f, 0.3f, 0f, 0.000);

            gameOverOscillator.AddToLFO(gameOverOscillator.frequency.node, 0.0005, 49.5f, "Sine", pitchClass: EPitchClass.Chromatic, pitchOffset: 0);
            gameOverOscillator.AddToLFO(gameOverOscillator.masterGain.gain, 0.9, 0.8f, "Square", pitchClass: EPitchClass.Chromatic, pitchOffset: 0);
        }

        /// <summary>
        /// Sounds each tile's envelope 0.25 s apart, then ends the level as a win; with 6 tiles
        /// HandleGameEnd runs after 0.25*6*2+0.25 = 3.25 s.
        /// </summary>
        private void FlashTiles()
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                var n = i;
                DOVirtual.DelayedCall(0.25f * i, (() => { oscillators.adsrs[n].StartEnvelope(0.25f); }));
            }

            DOVirtual.DelayedCall(0.25f * tiles.Length * 2f + 0.25f, HandleGameEnd);
        }

        private void HandleGameEnd()
        {
            Ended(true);
        }

        /// <summary>
        /// Blocks input, rewinds the player's position and queues every step as a timed callback;
        /// playingSequence clears only when the tween sequence completes.
        /// </summary>
        private void PlaySequence(float delayBeforeStart = 1f)
        {
            playingSequence = true;

            queuedPlays = DOTween.Sequence();

            userSequencePos = 0;
            firstTilePressed = -1;

            for (int i = 0; i < currentSequence.Count; i++)
            {
                var list = currentSequence[i];
                foreach (var n in list)
                {
                    var n1 = n;
                    // Step i fires at delayBeforeStart + i/(1+playbackSpeedMul), so with mul 1
                    // steps play at 1.0, 1.5, 2.0 s; all tiles of a set light together but only
                    // the set's first element sounds, avoiding stacked tones.
                    queuedPlays.InsertCallback(delayBeforeStart + i * (1f / (1f + playbackSpeedMul)),
                        () => AnimateTile(n1, 1, list.Count <= 1 || n1 == list.First()));
                }
            }

            queuedPlays.OnComplete(() => { playingSequence = false; });
        }

        /// <summary>
        /// Sounds the tile's envelope, snaps the tile to white and fades it back to its recorded
        /// color after the same hold time the envelope uses.
        /// </summary>
        private void AnimateTile(int tileN, float speedMul = 1f, bool doSound = true)
        {
            if (doSound)
                oscillators.adsrs[tileN].StartEnvelope(0.5f / (1f + playbackSpeedMul) * speedMul);

            var img = tiles[tileN].GetComponent<Image>();

            img.color = Color.white;
            // Killing earlier color tweens stops an unfinished fade from overriding the new flash
            // when a tile repeats quickly.
            img.DOKill();


            img.DOColor(origColors[tileN], 0.5f).SetDelay(0.5f / (1f + playbackSpeedMul) * speedMul);
        }


        /// <summary>
        /// Appends one step: a random tile, sometimes a second distinct one, then one more distinct
        /// tile per extra life used. Indices come from the range of freqs, so tiles and
        /// oscillators.adsrs must have at least that many entries.
        /// </summary>
        private void AddToSequence(float delayBeforeStart = 1f)
        {
            var settings = GetSettings();

            var newSet = new HashSet<int>();

            int newLetter = Random.Range(0, freqs.Length);
            newSet.Add(newLetter);

            // Medium pairs on even scores from 3 up (4, 6, 8...), hard on multiples of 3 from 8 up
            // (9, 12...); easy never pairs here.
            if ((settings == mediumSettings && score >= 3 && score % 2 == 0) ||
                (settings == hardSettings && score >= 8 && score % 3 == 0))
            {
                newLetter = Random.Range(0, freqs.Length);
                while (newSet.Contains(newLetter))
                {
                    newLetter = Random.Range(0, freqs.Length);
                }

                newSet.Add(newLetter);
            }
            else if (settings == hardSettings)
            {
                // On other hard rounds a pair happens with probability probOfSecondTile.
                var secondTileProb = Random.Range(0f, 1f);
                var secondTile = settings.probOfSecondTile > secondTileProb;
                
                if (secondTile)
                {
                    newLetter = Random.Range(0, freqs.Length);
                    while (newSet.Contains(newLetter))
                    {
                        newLetter = Random.Range(0, freqs.Length);
                    }

                    newSet.Add(newLetter);
                }
            }

            // The count check keeps the distinct-pick loop from spinning forever once every tile
            // is in the set.
            for (int i = 0; i < extraLivesUsed && newSet.Count < freqs.Length; i++)
            {
                var newLetter2 = Random.Range(0, freqs.Length);
                while (newSet.Contains(newLetter2))
                {
                    newLetter2 = Random.Range(0, freqs.Length);
                }

                newSet.Add(newLetter2);
            }

            currentSequence.Add(newSet);
        }


        public override bool CanRestart()
        {
            return true;
        }

        /// <summary>
        /// Continues the same sequence rather than clearing it: two steps are added, then the whole
        /// thing replays.
        /// </summary>
        protected override void Restart()
        {
            // Equals score - 1; e.g. score 5 gives 4 extra tiles per new step, while score 0 or 1
            // gives none.
            extraLivesUsed = score + 1 - 2;
            AddToSequence(0);
            AddToSequence(0);
            base.Restart();
            PlaySequence();
        }


        /// <summary>
        /// Finds the LevelCompleteController on first use and reports the gain since
        /// Sessions.StartCount as the score to beat.
        /// </summary>
        private void UpdateScore(int newScore)
        {
            levelCompleteController ??= FindFirstObjectByType<LevelCompleteController>();

            score = newScore;

            levelCompleteController.initialScore = Sessions.StartCount;

            // E.g. StartCount 2, score 5, BetterScore 2: gain 3, so 3 is shown and isBetterScore
            // is true.
            float betterScoreCheck = Mathf.Max(BetterScore, score - Sessions.StartCount);
            levelCompleteController.UpdateBetScore((int)betterScoreCheck);
            levelCompleteController.isBetterScore = score - Sessions.StartCount >= BetterScore;

            scoreText.text = score + "";
            // A score of exactly 1 gets the larger "PERFECT!" heading.
            scoreTextHeading.text = score == 1 ? "PERFECT!" : "YOUR SCORE!";
            scoreTextHeading.fontSize = score == 1 ? 100 : 70;
        }

        public override void Start()
        {
            SetupGame();
        }

        private void Update()
        {
            
        }

        protected override void FillTrackingInf(Dictionary<string, object> inf)
        {
            base.FillTrackingInf(inf);

            // Unlike GetSettings, any unmatched difficulty is reported as Easy.
            string diff = "Easy";
            switch ((Difficulty)Sessions.Level.difficulty)
            {
                case Difficulty.Medium:
                    diff = "Medium";
                    break;
                case Difficulty.Hard:
                    diff = "Hard";
                    break;
            }

            inf["difficulty"] = diff;
        }

        protected override void GameIsAboutToExit()
        {
        }

        public Simon()
        {
        }

        /// <summary>
        /// Colors are read before any animation, so origColors holds the untinted colors
        /// AnimateTile fades back to.
        /// </summary>
        private void SetupGame()
        {
            freqs = new[] { 523.25, 587.33, 659.25, 739.99, 830.61, 987.77 };
            tiles = new GameObject[transform.Find("Layout").childCount];
            for (int tileIndex = 0; tileIndex < tiles.Length; tileIndex++)
            {
                tiles[tileIndex] = transform.Find("Layout").GetChild(tileIndex).gameObject;
            }

            origColors = new();
            for (int colorIndex = 0; colorIndex < tiles.Length; colorIndex++)
            {
                origColors[colorIndex] = tiles[colorIndex].GetComponent<Image>().color;
            }

            void RegisterButtons()
            {
                var jbs = GetComponentsInChildren<JButton>();

                for (int i = 0; i < jbs.Length; i++)
                {
                    var jb = jbs[i];
                    var ii = i;
                    // The button index is its order among child JButtons and is used as the tile
                    // index, so that order must match the Layout children.
                    jb.onClick.AddListener(() => ButtonPressed(jb, ii));
                    jb.onReleased.AddListener(() => ButtonReleased(jb, ii));
                }
            }

            base.Start();
            RegisterButtons();

            // Score is set, and the LevelCompleteController linked, before the first step is added
            // and played.
            UpdateScore(0);

            AddToSequence();
            PlaySequence();
        }

        [Serializable]
        public class Settings
        {
            public GameObject layout;
            public GameObject[] tiles;

            [SerializeField]
            public float probOfSecondTile;
        }
    }
}
