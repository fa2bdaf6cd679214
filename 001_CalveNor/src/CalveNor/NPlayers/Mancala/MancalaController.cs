#pragma warning disable 0649

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers;
using CalveNor.Shared.Behaviors;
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
        [Foldout("Sounds")]
        public AudioClip catchBall;

        [BoxGroup("Background")]
        public Color definedBorderColor;
        [BoxGroup("Background")]
        public Color definedCaptureColor;

        [BoxGroup("Test")]
        public int[] testBoard;
        [BoxGroup("Test")]
        public int testDepth;
        [Foldout("References")]
        public TMP_Text timeText;

        [HideInInspector] public Player currentPlayer;

        public bool doneSomething = false;

        /// <summary>
        /// 0 when Red plays, 1 when Blue plays.
        /// </summary>
        public int playerTurn;

        MancalaGameState gameState;

        public bool GameStarted => inited;

        /// <summary>
        /// Both sides play on this device (a friend or the bot), not online.
        /// </summary>
        public bool GameIsLocal => !playingOnlineMode;

        public int botDifficulty => (int)difficultySetting;

        /// <summary>
        /// The holes run their effects, sounds and state changes through the controller.
        /// </summary>
        public MancalaController managmentSystem => this;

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

        /// <summary>
        /// The game starts when the view says it is initialized (base.Start listens for it); starting it here too
        /// would run it twice, the first time before the view has its players.
        /// </summary>
        public override void Start()
        {
            base.Start();
        }

        public override void Initialize()
        {
            base.Initialize();

            isGameOver = false;
            gameState = MancalaGameState.WaitingForPlayer;
            SetPlayerTurn(gameView.GetNextStartingPlayer() == Player.Blue ? 1 : 0);
            if (gameView.IsPlayerBot(currentPlayer))
                BotMove();
        }

        public void SetPlayerTurn(int turn)
        {
            playerTurn = turn;
            currentPlayer = turn == 0 ? Player.Red : Player.Blue;
            gameView.ChangeTurn(currentPlayer);
        }

        public void DispatchEvent(StateChangedEvent<MancalaGameState> stateChangedEvent)
        {
            gameState = stateChangedEvent.NewState;
        }

        public void PlaySound(AudioClip clip, float pitch = 1f, bool loop = false)
        {
            SFXController.PlaySound(clip);
        }

        /// <summary>
        /// A player may tap a hole while the game waits for a player who is not the bot.
        /// </summary>
        public bool CanSelectHole()
        {
            return GameStarted && !isGameOver && gameState == MancalaGameState.WaitingForPlayer && !gameView.IsPlayerBot(currentPlayer);
        }

        /// <summary>
        /// A hole of the player in turn that holds seeds is played.
        /// </summary>
        public void SelectHole(Hole hole)
        {
            if (isGameOver || gameState != MancalaGameState.WaitingForPlayer || hole.isMancala || hole.player != currentPlayer || hole.itemCount == 0)
                return;

            doneSomething = true;
            SFXController.PlaySound(clickOnHoleSound);
            hole.SelectHole();
        }

        /// <summary>
        /// Sows the hole's seeds one by one into the holes after it, then applies the rules; the turn passes unless the
        /// last seed fell in the player's own mancala. The bot plays when its turn comes.
        /// </summary>
        public IEnumerator Move(Hole hole)
        {
            Player player = currentPlayer;
            List<Hole> nextHoles = GetNextHoles(hole.index, hole.itemCount.Value, player);
            hole.itemCount.Value = 0;
            foreach (Hole nextHole in nextHoles)
            {
                nextHole.itemCount.Value++;
                PlaceBalls();
                SFXController.PlaySound(nextHole.isMancala ? ballDropOnMancalaSound : ballDropOnHoleSound);
                yield return new WaitForSeconds(delayBetweenBalls);
            }

            Hole lastHole = nextHoles[nextHoles.Count - 1];
            ApplyRuleAfterMove(player, lastHole);
            ApplyRuleAfterCapture();
            PlaceBalls();
            gameView.UpdateScore(Player.Red, (long)redMancala.itemCount.Value);
            gameView.UpdateScore(Player.Blue, (long)blueMancala.itemCount.Value);
            if (isGameOver)
                yield break;

            if (lastHole != GetMancala(player))
                ChangeTurn();
            if (gameView.IsPlayerBot(currentPlayer))
                BotMove();
        }

        /// <summary>
        /// Balls follow the counts: a hole holding more balls than seeds gives them to holes holding fewer.
        /// </summary>
        void PlaceBalls()
        {
            List<Hole> all = holes.Append(blueMancala).ToList();
            foreach (Hole hole in all)
                while (hole.balls.Count < hole.itemCount)
                {
                    Hole from = all.FirstOrDefault(other => other.balls.Count > other.itemCount);
                    if (from == null)
                        break;
                    Ball ball = from.balls[from.balls.Count - 1];
                    from.balls.RemoveAt(from.balls.Count - 1);
                    hole.AddBall(ball);
                    ball.SetCurrentHole(hole);
                    ball.GoToCenter();
                }
        }

        /// <summary>
        /// The larger mancala wins; equal mancalas are a draw.
        /// </summary>
        void EndGame()
        {
            UpdatePlayerScore(Player.Red, (long)redMancala.itemCount.Value, false);
            UpdatePlayerScore(Player.Blue, (long)blueMancala.itemCount.Value, false);
            if (redMancala.itemCount.Value == blueMancala.itemCount.Value)
                GameFinished();
            else
                GameFinished(GetPlayerWithHighestScore());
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
        /// Returns the count holes sown after startIndex. Index 6 is the red mancala, which blue
        /// skips. Past the end comes blue's mancala, which red skips, and sowing resumes at
        /// holes[0].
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
                    // Past blue's last pit comes blue's mancala (red skips it), then red's first pit.
                    iteratingIndex = -1;
                    hole = player == Player.Blue ? blueMancala : null;
                }
                else if (iteratingIndex == 6)
                {
                    switch (player)
                    {
                        case Player.Red:
                            hole = instance.holes[iteratingIndex];
                            break;
                        case Player.Blue:
                            hole = null;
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

                // A skipped mancala takes no seed.
                if (hole == null)
                    i--;
                else
                    resultList.Add(hole);
                iteratingIndex++;
            }

            return resultList;
        }

        public void ApplyRuleAfterMove(Player player, Hole lastHole)
        {
            // A last seed landing in the player's own mancala gives the player another turn (see Move).
            if (lastHole == GetMancala(player))
            {
                SFXController.PlaySound(lastBallDropOnMancalaSound);
            }
            else if (lastHole.itemCount.Value == 1 && lastHole.player == player)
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
        /// side's seeds go to its own mancala.
        /// </summary>
        public bool CheckGameOver()
        {
            Hole redHole = holes.FirstOrDefault(hole => hole.itemCount >= 1 && hole.index < 6);
            Hole blueHole = holes.FirstOrDefault(hole => hole.itemCount >= 1 && hole.index > 6);

            if (redHole == null)
            {
                int blueAmount = holes.Where(hole => hole.itemCount >= 1 && hole.index > 6).Sum(hole => hole.itemCount.Value);

                foreach (Hole hole in holes.Where(hole => hole.index > 6))
                    hole.itemCount.Value = 0;
                blueMancala.itemCount.Value += blueAmount;

                GameOver();
                return true;
            }

            if (blueHole == null)
            {
                int redAmount = holes.Where(hole => hole.itemCount >= 1 && hole.index < 6).Sum(hole => hole.itemCount.Value);

                foreach (Hole hole in holes.Where(hole => hole.index < 6))
                    hole.itemCount.Value = 0;
                redMancala.itemCount.Value += redAmount;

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
