using System;
using DG.Tweening;
using CalveNor.Shared;
using Lean.Transition;
using NaughtyAttributes;
using QuaroZo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
#pragma warning disable CS1717 // Assignment made to same variable
#pragma warning disable CS0472

namespace CalveNor.Shared.NPlayers
{
    public partial class LevelController : MonoBehaviour
    {
        [HeaderStackable("Controller driven", headerSize: 11), SerializeField]
        bool inspector_header_8;
    
        [ReadOnly] public bool isVsComputer;
        [ReadOnly] public Difficulty difficultySetting;

        [Header("Generic settings")] public float gameRotationSinglePlayer;
        public float gameRotationMultiplayerPlayer;
        [ReadOnly]
        public float gameRotation;

        [Header("Score")]
        public int scoreToWin;

        public GameObject playerControlsOpponent;
        
        [ReadOnly, SerializeField, Header("Control")] 
        bool _canTap = true;

        public virtual bool canTap
        {
            get => _canTap;
            set => _canTap = value;
        }

        [ReadOnly] public bool inited;

        [Header("Difficulty settings"), Tooltip("e.g.: If 5, it means that if the score difference is 5 points, the CPU is at the extreme (lower or higher) of the difficulty")]
        public int differenceOfScoreForExtremeDifficulty;

        private protected GameView gameView => GameView.instances[playerScores[0].player];

        /// <summary>
        /// The players in the game (those of GameView.instances) with their scores.
        /// </summary>
        internal PlayerScores playerScores => new PlayerScores(GameView.instances.Keys);

        internal GameCoordinator coordinator = new GameCoordinator();

        public bool gameWon { get; set; }

        [ReadOnly, SerializeField] private float difficultyValue;

        [ReadOnly, SerializeField] private float difficultyValueInverse;

        [ReadOnly, SerializeField]
        private float
            difficultyRandomSelectedAtStart;

        [ReadOnly, SerializeField]
        private float
            difficultyRandom;

        [ReadOnly, SerializeField]
        private float
            difficultyRandomInverse;

        [SerializeField, Range(0, 1)] private float
            difficultyRandomVariationPercentage;
        

        public bool playingOnlineMode
        {
            get
            {
#if UNITY_EDITOR
                return false;
#else
                return DongleKitWrapper.singleton.playingOnlineMode;
#endif
            }
        }

        [Header("Turn-Based Settings")]
        [SerializeField]
        internal float turnDuration =
            1f; //How long each turn lasts
        
        [field: SerializeField, ReadOnly]
        [field: Range(0, 1)]
        public float difficultyCalculated { get; private set; }

        [field: SerializeField, ReadOnly]
        [field: Range(0, 1)]
        public float difficultyCalculatedInverse { get; private set; }

        [LineHorizontalStackable, SerializeField]
        bool inspector_lineaOrizzontale_24;

        internal Scores scores => Scores.singleton;

        public Vector2 GetDifficultyInterval()
        {
            return new Vector2(
                difficultyValue < 0.5f
                    ? Mathf.Clamp(
                        difficultyValue -
                        (Math.Abs(Mathf.Min((float)(Scores.singleton.CpuScore - Scores.singleton.PlayerScore - 1), 0)) * 0.1f /
                         differenceOfScoreForExtremeDifficulty), 0, difficultyValue)
                    : Mathf.Clamp(difficultyValue + (Mathf.Max((float)(Scores.singleton.PlayerScore - Scores.singleton.CpuScore + 1), 0) * 0.1f / differenceOfScoreForExtremeDifficulty), difficultyValue, 1),
                difficultyValue < 0.5f
                    ? Mathf.Clamp(
                        difficultyValue + (Mathf.Max((float)(Scores.singleton.CpuScore - Scores.singleton.PlayerScore + 1), 0) * 0.1f / differenceOfScoreForExtremeDifficulty), difficultyValue, 1)
                    : Mathf.Clamp(difficultyValue -
                                  (Math.Abs(Mathf.Min((float)(Scores.singleton.PlayerScore - Scores.singleton.CpuScore - 1), 0)) * 0.1f / differenceOfScoreForExtremeDifficulty), 0, difficultyValue));
        }

        public void CalculateDifficulty(DifficultyCalculationType difficultyCalculationType = DifficultyCalculationType.Variable)
        {
            switch (difficultyCalculationType)
            {
                case DifficultyCalculationType.Variable:
                {
                    var intervalloVariazione = GetDifficultyInterval();


                    var difficoltaRaggiunta =
                        Mathf.Clamp(
                            UnityEngine.Random.Range(difficultyValue - difficultyRandomVariationPercentage,
                                difficultyValue + difficultyRandomVariationPercentage), intervalloVariazione.x, intervalloVariazione.y);
                    difficultyCalculated = Mathf.Clamp(difficoltaRaggiunta, 0, 1);
                    difficultyCalculatedInverse = 1 - difficultyCalculated;

                    break;
                }
                //##################################################################################################DIFFICOLTA RANDOM!!!!!!!!!!!!!!!!!!!!
                case DifficultyCalculationType.Random: // sostituendo metto tutto a difficultyValue
                {
                    difficultyCalculated = difficultyValue;
                    difficultyCalculatedInverse = 1 - difficultyCalculated;
                    break;
                }
            }
        }

        public void SetDifficulty(float valore)
        {
            difficultyValue = valore;
            difficultyValueInverse = 1 - difficultyValue;
        }


        public virtual void Start()
        {
            GameView.OnGameInitialized += Initialize;
        }

        public virtual void OnDestroy()
        {
            GameView.OnGameInitialized -= Initialize;
        }

        public virtual void Initialize()
        {
            playerControlsOpponent = AtmosRef.singleton.playerControls;
            
            Difficulty difficulty = gameView.difficulty;
             difficultySetting = difficulty;
            isVsComputer = gameView.playingAgainstBot;
            
            switch (difficulty)
            {
                case Difficulty.Easy:
                    difficultyValue = 0.25f;
                    gameView.aimingView.SetIndicator(1);
                    break;
                
                case Difficulty.Medium:
                    difficultyValue = 0.5f;
                    gameView.aimingView.SetIndicator(1);
                    break;
                
                case Difficulty.Hard:
                    difficultyValue = 0.75f;
                    gameView.aimingView.SetIndicator(2);
                    break;
            }
                
            difficultyValueInverse = 1 - difficultyValue;
            SetControlliCPU();

            Scores.singleton.scoreToWin = scoreToWin;
            Scores.singleton.OnWinner = GameFinished;
            Scores.singleton.OnWinnerSingle = GameFinishedSingle;

            int randomSeed = UnityEngine.Random.Range(1, 4);
            string valore = "D";

            valore += randomSeed;
            FB_Analytics.impostazioniUtente.Imposta_Campo_Analytics_Impostazioni_Utente(valore);
            UserInterface_Abstract.singolo.Imposta_Identificativo_Persistenza_Livello(valore);

            inited = true;
        }

        public void SetControlliCPU()
        {
            SetControlliCPU(false);
        }

        /// <summary>
        /// With valore set the CPU plays the opponent, so the opponent's controls are hidden.
        /// </summary>
        public void SetControlliCPU(bool valore)
        {
            if (playerControlsOpponent != null)
                playerControlsOpponent.SetActive(!valore);
        }

        private bool UpdatePlayerScoreHelper(Player player, Func<double> updateScore, bool callVictoryCallbackAutomatically, Action<Player> victoryCallback, float victoryScreenDelay, DifficultyCalculationType difficultyCalculationType)
        {
            var previousScore = GetPlayerScoreAsDouble(player);
            var scoreChange = updateScore();

            switch (player)
            {
                case Player.Blue:
                    Scores.singleton.CpuScore = scoreChange;
                    break;
                case Player.Red:
                    Scores.singleton.PlayerScore = scoreChange;
                    break;
                case Player.Green:
                    Scores.singleton.Player2Score = scoreChange;
                    break;
                case Player.Yellow:
                    Scores.singleton.Player3Score = scoreChange;
                    break;
                case Player.Red2:
                    Scores.singleton.Player4Score = scoreChange;
                    break;
            }
            gameView.UpdateScore(player, scoreChange);

            // A winner only once the highest score has reached scoreToWin.
            Player? winner = GetPlayerWithHighestScore();
            if (GetPlayerScoreAsDouble(winner.Value) < scoreToWin)
                winner = null;
            if (callVictoryCallbackAutomatically && winner != null)
            {
                if (victoryCallback == null)
                {
                    if (winner != null)
                        GameFinished(winner.Value, victoryScreenDelay);
                }
                else
                {
                    victoryCallback((Player) winner);
                }
            }

            // If score updated, calculate difficulty
            CalculateDifficulty(difficultyCalculationType);


            if (Math.Abs(scoreChange - previousScore) > 0.0001d)
                return true; // Score updated, meaning changed

            return false; // No score update: meaning no score change. Might imply that victory callback executed or not
        }
        
        /// <summary>
        /// Update player score and set the game to finish with victory screen if finishes:
        /// In case of victory condition reached an automatic win will be triggered by calling GameFinished
        ///  and a Call Back for the winner will be also triggered by calling victoryCallback
        ///  if callVictoryCallbackAutomatically is true and victoryCallback is null,
        ///  the victoryCallback will point to GameFinished method (GameFinished method has same
        ///  delegate (Action<Player>) as victoryCallback. GameFinished(Player winner)),
        /// </summary>
        /// <param name="player">Player to update the score of</param>
        /// <param name="newScore">new score value to give to player</param>
        /// <param name="callVictoryCallbackAutomatically">If you want the victory screen to be called</param>
        /// <param name="victoryCallback">callback for victory when game finished</param>
        /// <param name="victoryScreenDelay">If you want to delay the victory animation screen by a time in seconds</param>
        /// <param name="difficultyCalculationType">How the difficulty is calculated if game continues</param>
        /// <returns>if score has been updated</returns>
        public bool UpdatePlayerScore(Player player, long newScore, bool callVictoryCallbackAutomatically = true, Action<Player> victoryCallback = null, float victoryScreenDelay = 0.0f, DifficultyCalculationType difficultyCalculationType = DifficultyCalculationType.Variable)
        {
            return UpdatePlayerScoreHelper(player, () => newScore, callVictoryCallbackAutomatically, victoryCallback,victoryScreenDelay, difficultyCalculationType);
        }
        
        /// <summary>
        /// See other overload
        /// </summary>
        public bool UpdatePlayerScore(Player player, double newScore, bool callVictoryCallbackAutomatically = true, Action<Player> victoryCallback = null, float victoryScreenDelay = 0.0f, DifficultyCalculationType difficultyCalculationType = DifficultyCalculationType.Variable)
        {
            return UpdatePlayerScoreHelper(player, () => newScore, callVictoryCallbackAutomatically, victoryCallback,victoryScreenDelay, difficultyCalculationType);
        }

        /// <summary>
        /// See UpdatePlayerScore
        /// </summary>
        /// <param name="player">Player to increase the score of</param>
        /// <param name="pointsToAdd">How many points to add to the current score</param>
        /// <param name="callVictoryCallbackAutomatically">See UpdatePlayerScore</param>
        /// <param name="victoryCallback">See UpdatePlayerScore</param>
        /// <param name="victoryScreenDelay">See UpdatePlayerScore</param>
        /// <param name="difficultyCalculationType">See UpdatePlayerScore</param>
        /// <returns>see UpdatePlayerScore</returns>
        public bool IncreasePlayerScore(Player player, long pointsToAdd, bool callVictoryCallbackAutomatically = true, Action<Player> victoryCallback = null, float victoryScreenDelay = 0.0f, DifficultyCalculationType difficultyCalculationType = DifficultyCalculationType.Variable)
        {
            return UpdatePlayerScoreHelper(player, () => GetPlayerScore(player) + pointsToAdd, callVictoryCallbackAutomatically, victoryCallback, victoryScreenDelay, difficultyCalculationType);
        }
        
        /// <summary>
        /// See other overload
        /// </summary>
        public bool IncreasePlayerScore(Player player, double pointsToAdd = 1d, bool callVictoryCallbackAutomatically = true, Action<Player> victoryCallback = null, float victoryScreenDelay = 0.0f, DifficultyCalculationType difficultyCalculationType = DifficultyCalculationType.Variable)
        {
            return UpdatePlayerScoreHelper(player, () => GetPlayerScoreAsDouble(player) + pointsToAdd, callVictoryCallbackAutomatically, victoryCallback,victoryScreenDelay, difficultyCalculationType);
        }

        /// <summary>
        /// See UpdatePlayerScore
        /// </summary>
        /// <param name="player">Player to decrease the score of</param>
        /// <param name="pointsToRemove">How many points to remove to the current score</param>
        /// <param name="callVictoryCallbackAutomatically">See UpdatePlayerScore</param>
        /// <param name="victoryCallback">See UpdatePlayerScore</param>
        /// <param name="victoryScreenDelay">See UpdatePlayerScore</param>
        /// <param name="difficultyCalculationType">See UpdatePlayerScore</param>
        /// <param name="invertVictoryCondition">See UpdatePlayerScore</param>
        /// <returns>see UpdatePlayerScore</returns>
        public bool DecreasePlayerScore(Player player, int pointsToRemove = 1, bool callVictoryCallbackAutomatically = false, Action<Player> victoryCallback = null, float victoryScreenDelay = 0.0f, DifficultyCalculationType difficultyCalculationType = DifficultyCalculationType.Variable, bool invertVictoryCondition = false)
        {
            return UpdatePlayerScoreHelper(player, () => GetPlayerScore(player) - pointsToRemove, callVictoryCallbackAutomatically, victoryCallback, victoryScreenDelay, difficultyCalculationType);
        }


        /// <summary>
        /// A game that ends with no winner: the victory screen shows after the delay.
        /// </summary>
        public virtual void GameFinished(float victoryScreenDelay = 0.0f)
        {
            gameWon = true;
            GameFinishedCommon(victoryScreenDelay, gameView.ShowVictoryScreen);
		}

        public virtual void GameFinished(Player winner, float victoryScreenDelay = 0.0f)
        {
            gameWon = true;
            gameView.namedWinner = winner;

#pragma warning disable CS0168 // The variable 'e' is declared but never used
            switch (winner)
            {
                case Player.Red:
                case Player.Green:
                case Player.Yellow:
                case Player.Red2:
                {
                    var winnerIconPosition = gameView.playerStatus.icons[winner].transform.position;
                    StartCoroutine(
                        coordinator.ReplaceGeneric(GameView.instances[winner],
                            0f, winner, () =>
                            {
                                try
                                {
                                    gameView.transitionViewController.RunGameWonTransition(winnerIconPosition);
                                    UserInterface_Abstract.singolo.AggiornaRecordVittorie(null);
                                    UserInterface_Abstract.singolo.AddScore(winner);
                                } catch (Exception e) { }
                                
                                SaveFileCustom.singleton.Save();
                            }));
                    break;
                }
                default:
                {
                    UserInterface_Abstract.singolo.AggiornaRecordVittorie(null);
            
                    SaveFileCustom.singleton.Save();

                    gameView.transitionViewController.RunGameWonTransition();
                    break;
                }
            }
#pragma warning restore CS0168 // The variable 'e' is declared but never used
        }
        
        public virtual void GameFinishedSingle(GameFinishedState gameFinishedState, float victoryScreenDelay = 0.0f)
        {
            var winner = GetPlayerWithHighestScore();
            GameFinished(winner, victoryScreenDelay);
		}

        private void GameFinishedCommon(float victoryScreenDelay, Action callback)
        {
            Lean.Transition.LeanTransition.DelayThenInvoke(this, victoryScreenDelay, () =>
            {
                FB_Analytics.ogni_Tipo_Partita.ogni_Ambiente.Finita_Partita(Mathf.Max((int) Scores.singleton.PlayerScore, (int) Scores.singleton.CpuScore));
                FB_Analytics.ogni_Tipo_Partita.ogni_Ambiente.Finita_Partita_Proporzionale();
                
                callback();
                
                FB_Analytics.ogni_Tipo_Partita.ogni_Inizio_Finita.Finita_Partita(winner: GetPlayerWithHighestScore());
            });
        }

        public long GetPlayerScore(Player player)
        {
            return (long)playerScores[player].score;
        }

        public double GetPlayerScoreAsDouble(Player player)
        {
            return playerScores[player].score;
        }

        /// <summary>
        /// Gets the player (or the playergroup) with the highest score
        /// </summary>
        /// <returns>Player/Playergroup enum</returns>
        public Player GetPlayerWithHighestScore()
        {
            double playerWithHighest = playerScores[0].score;
            var winner = playerScores[0];
            for (int i = 1; i < playerScores.Length; i++)
            {
                if (playerScores[i].score > playerWithHighest)
                {
                    playerWithHighest = playerScores[i].score;
                    winner = playerScores[i];
                }
                else if(Math.Abs(playerScores[i].score - playerWithHighest) < 0.001f)
                {
                    foreach (var playerGroup in Scores.groupScores)
                    {
                        if (playerGroup.Contains(playerScores[i].player))
                        {
                            playerWithHighest = playerScores[i].score;
                            winner = playerScores[i];
                            break;
                        }
                    }
                }
            }

            return winner.player;
        }

        public long GetDifferenceInScores()
        {
            return (long) Mathf.Abs((float) Scores.singleton.CpuScore - (float) Scores.singleton.PlayerScore);
        }

        public virtual void TurnTimerCompleted()
        {
        }

        /// <summary>
        /// Utile per capire se il livello può facilitare la partita al giocatore lento. Se così, il controller non utilizzerà la miniclessidra,
        /// ma il sistema di regolazione automatica della difficoltà "STARTER BOOST - facilitazioni se non tocca lo schermo prima degli 8 secondi / SISTEMA RUBBER BAND '
        /// </summary>
        public virtual bool GameHasDoneSomething()
        {
            return false;
        }
    }

}
