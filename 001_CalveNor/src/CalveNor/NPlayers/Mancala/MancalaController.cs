#pragma warning disable 0649

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers;
using CalveNor.Shared.NPlayers;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CalveNor.NPlayers.Mancala
{
    public class MancalaController : LevelController
    {
        public static MancalaController instance;

        //references
        public Hole[] holes;
        public Hole redMancala;
        public Hole blueMancala;

        [ShowNonSerializedField] private bool isGameOver;

        [BoxGroup("Move To Center Movement")]
        public AnimationCurve moveToCenterCurve;
        [BoxGroup("Move To Center Movement")]
        public float moveToCenterDuration;
        [BoxGroup("Move To Center Movement")]
        public float delayBetweenBalls;

        float changeBackgroundTimer;
        [BoxGroup("Background")]
        public float timeToChangeBackground;
        [BoxGroup("Background")]
        public Camera gameCamera;

        [Foldout("Bot")]
        public AnimationCurve easyCurve;
        [Foldout("Bot")]
        public AnimationCurve mediumCurve;
        [Foldout("Bot")]
        public AnimationCurve hardCurve;
        [Foldout("Bot")]
        public int maxDepth;
        [Foldout("Bot")]
        public float timeToPlay;

        [Foldout("Sounds")]
        public AudioClip clickOnHoleSound, ballDropOnHoleSound, ballDropOnMancalaSound, lastBallDropOnMancalaSound, captureSound;

        [BoxGroup("Test")]
        public int[] testBoard;
        [BoxGroup("Test")]
        public int testDepth;
        [Foldout("References")]
        public TMP_Text timeText;

        [HideInInspector] public Player currentPlayer;

        public bool doneSomething = false;

        //game controller
        public override bool GameHasDoneSomething()
        {
            return doneSomething;
        }

        private void Awake()
        {
            instance = this;
        }

        public override void OnDestroy()
        {
            instance = null;
            base.OnDestroy();
        }

        public override void Start()
        {
            base.Start();
            Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();

            isGameOver = false;
        }

        void Update()
        {
            // Every timeToChangeBackground seconds, all hole and mancala backgrounds are
            // refreshed.
            changeBackgroundTimer -= NTime.deltaTime;
            if(changeBackgroundTimer <= 0)
            {
                changeBackgroundTimer = timeToChangeBackground;

                foreach (var hole in holes)
                {
                    hole.UpdateBackgroundVisual();
                }
                redMancala.UpdateBackgroundVisual();
                blueMancala.UpdateBackgroundVisual();
            }

            if (GameStarted && !isGameOver)
            {
                // The timer text is frozen once the game is over.
                timeText.text = StatusController.instance.playTime.ToString("0.00");
            }
        }

        //mancala controller
        public Hole GetMancala(Player player)
        {
            switch (player)
            {
                case Player.Red:
                    return redMancala;
                case Player.Blue:
                    return blueMancala;
            }

            // Any player other than red or blue has no mancala.
            return null;
        }

        /// <summary>
        /// Returns the count holes sown after startIndex. Index 6 is the red mancala, so when red
        /// sows past it the counter is stepped back and the hole is not counted. Past the end,
        /// sowing wraps to holes[6], and the index is reset to 0 so the next step resumes at
        /// holes[1].
        /// </summary>
        public List<Hole> GetNextHoles(int startIndex, int count, Player player)
        {
            int iteratingIndex = startIndex + 1;
            List<Hole> resultList = new List<Hole>();

            for (int i = 0; i < count; i++)
            {
                Hole hole;

                if (iteratingIndex >= instance.holes.Length)
                {
                    iteratingIndex = 0;
                    hole = instance.holes[iteratingIndex + 6];
                }
                else if (iteratingIndex == 6)
                {
                    switch (player)
                    {
                        case Player.Red:
                            hole = instance.holes[iteratingIndex];
                            i--;
                            break;
                        case Player.Blue:
                            hole = instance.holes[iteratingIndex];
                            break;
                        default:
                            hole = null;
                            break;
                    }
                }
                else if (iteratingIndex > 6)
                {
                    hole = instance.holes[iteratingIndex];
                }
                else
                {
                    hole = instance.holes[iteratingIndex];
                }

                resultList.Add(hole);
                iteratingIndex++;
            }

            return resultList;
        }

        public void ApplyRuleAfterMove(Player player, Hole lastHole)
        {
            // A last seed landing in the player's own mancala ends the game here.
            if (lastHole == GetMancala(player))
            {
                SFXController.PlaySound(lastBallDropOnMancalaSound);
                GameOver();
            }
            else if (lastHole.itemCount.Value == 1)
            {
                // Holes mirror across the array: with 13 holes, index 2 faces index 10.
                int oppIndex = (holes.Length - 1) - lastHole.index;
                Hole oppHole = holes[oppIndex];

                if (oppHole.itemCount > 0)
                {
                    Hole mancala = GetMancala(player);

                    SFXController.PlaySound(captureSound);
                    lastHole.itemCount.Value = 0;
                    // The captured seeds plus the one seed that landed go to the player's mancala.
                    mancala.itemCount.Value += oppHole.itemCount.Value + 1;
                    oppHole.itemCount.Value = 0;
                }
            }
        }

        public void ApplyRuleAfterCapture()
        {
            CheckGameOver();
        }

        /// <summary>
        /// Red's pits are indices below 6 and blue's are above 6. When one side is empty, the other
        /// side's seeds set its mancala total and the empty side's mancala is set to 0.
        /// </summary>
        public bool CheckGameOver()
        {
            Hole redHole = holes.FirstOrDefault(hole => hole.itemCount >= 1 && hole.index < 6);
            Hole blueHole = holes.FirstOrDefault(hole => hole.itemCount >= 1 && hole.index > 6);

            if (redHole == null)
            {
                int blueAmount = holes.Where(hole => hole.itemCount >= 1 && hole.index > 6).Sum(hole => hole.itemCount.Value);

                redMancala.itemCount.Value = 0;
                blueMancala.itemCount.Value = blueAmount;

                GameOver();
                return true;
            }

            if (blueHole == null)
            {
                int redAmount = holes.Where(hole => hole.itemCount >= 1 && hole.index < 6).Sum(hole => hole.itemCount.Value);

                redMancala.itemCount.Value = redAmount;
                blueMancala.itemCount.Value = 0;

                GameOver();
                return true;
            }

            return false;
        }

        public void ChangeTurn()
        {
            // In a local game the turn alternates between 0 and 1; otherwise it is always set to
            // 1.
            SetPlayerTurn(GameIsLocal ? 1 - playerTurn : 1);

            switch (playerTurn)
            {
                case 0:
                    currentPlayer = Player.Red;
                    break;
                case 1:
                    currentPlayer = Player.Blue;
                    break;
            }
        }

        void GameOver()
        {
            isGameOver = true;
            StartCoroutine(DelayEndGame());
        }

        /// <summary>
        /// Waits one frame before ending so the current frame's updates finish first.
        /// </summary>
        IEnumerator DelayEndGame()
        {
            yield return null;
            SFXController.StopBGM(true);
            EndGame();
        }

        void BotMove()
        {
            StartCoroutine(BotRoutine());
        }

        IEnumerator BotRoutine()
        {
            // Dividing by timeScale keeps the bot's delay the same length in real time when the
            // game is sped up or slowed down.
            yield return new WaitForSeconds(timeToPlay / Time.timeScale);

            var targetDepth = maxDepth;
            // Difficulty 2 uses hardCurve and every other level uses mediumCurve; easyCurve is
            // never read here.
            AnimationCurve curve = botDifficulty == 2 ? hardCurve : mediumCurve;

            // Add some depth based on teh game progress
            if (curve != null)
            {
                var playerRedTotalBalls = 0f;
                for (int i = 0; i < 6; i++)
                {
                    playerRedTotalBalls += holes[i].itemCount.Value;
                }
                // Red's seeds divided by 22 give a 0..1 progress value for the curve. For example,
                // 11 seeds gives 0.5, and a curve value of 0.8 with maxDepth 10 gives depth 8.
                playerRedTotalBalls = playerRedTotalBalls / 22;

                targetDepth = Mathf.RoundToInt(curve.Evaluate(playerRedTotalBalls) * maxDepth);
            }

            var v = MancalaAi.CalculateBestMove(this, targetDepth);
            print($"{v.bestMoveIndex} - {v.score}");

            doneSomething = false;
            holes[v.bestMoveIndex].OnClick();

            // If the click did nothing on difficulty 0, the bot waits a frame and tries again.
            if (!doneSomething && botDifficulty == 0)
            {
                yield return null;
                BotMove();
            }
        }
    }
}
