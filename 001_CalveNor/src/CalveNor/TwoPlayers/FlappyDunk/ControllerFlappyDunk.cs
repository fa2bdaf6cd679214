/*
 * Runs one two-ball round on top of the shared level controller. Initialize creates both balls,
 * hands them to the hoops and cameras, then starts them. Scores live in the shell's per-player
 * scores, and every point also raises a shared count. That count sets the difficulty index, which
 * picks the hoop size and hoop spacing, raises ball speed, spawn height offset and stop-jumping
 * distance, and shortens the AI's delay. The first player to reach the winning score ends the
 * round.
 */
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;
using DG.Tweening;
using CalveNor.Games2D;
using CalveNor.Shared;
using Random = UnityEngine.Random;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    public class ControllerFlappyDunk : LevelController
    {
        //private constructor Fields
        [SerializeField] private BallController _ballPrefab;
        private BallController _player1;
        private BallController _player2;
        [SerializeField] private BallData _ballConfigs;
        [SerializeField] private AIData _aiConfigs;
        [SerializeField] private List<float> _hoopsSize;
        [SerializeField] private HoopsManager _hoopsManager;
        [SerializeField] private CamerasManager _camerasManager;
        [SerializeField] private FlappyDunkParticlesManager _particlesManager;
        [SerializeField] private GameAudio _audio;
        [SerializeField] private List<Color> _playerColors;
        [SerializeField] private List<Color> _ringColors;
        
        //events
        public UnityAction OnGameStart;
        public UnityAction OnGameEnd;
        
        //public gettter only properties
        public BallController Player1 => _player1;
        public BallController Player2 => _player2;
        public BallData BallConfigs => _ballConfigs;
        public AIData AIConfigs => _aiConfigs;
        /// <summary>
        /// The index is capped at the list's last entry, so it stays in range as long as the list
        /// holds at least one size.
        /// </summary>
        public float HoopsSize => _hoopsSize[GetCurrentDifficulty()];
        public HoopsManager HoopsManager => _hoopsManager;
        public CamerasManager CamerasManager => _camerasManager;
        public FlappyDunkParticlesManager ParticlesManager => _particlesManager;
        public GameAudio Audio => _audio;
        public List<Color> PlayerColors => _playerColors;
        public List<Color> RingColors => _ringColors;

        // Points scored in the round by both players; the difficulty grows with it.
        public int count;

        // Each player's score is the shell's: player 1 plays Red, player 2 Blue (the CPU).
        private double currentPlayer1Score
        {
            get => GetPlayerScoreAsDouble(Player.Red);
            set => UpdatePlayerScore(Player.Red, value, false);
        }

        private double currentPlayer2Score
        {
            get => GetPlayerScoreAsDouble(Player.Blue);
            set => UpdatePlayerScore(Player.Blue, value, false);
        }

        public int GetPointsCount()
        {
            // Both players race to the same target, the inherited winning score.
            return scoreToWin;
        }

        
        //methods
        public override void Start()
        {
            base.Start();
        }

        public override void Initialize()
        {
            base.Initialize();
            // SetupGame must come first, because StartGame calls into both balls and they exist
            // only after it.
            SetupGame();
            StartGame();
        }

        /// <summary>
        /// The round is over: both balls stop and the one with more points wins.
        /// </summary>
        public override void GameFinished(float victoryScreenDelay = 0)
        {
            // EndGame fires OnGameEnd, which turns off both touch areas, and stops the balls
            // before the result is reported; a tie goes to player 1 (Red), since the comparison is
            // >=.
            EndGame();
            GameFinished(currentPlayer1Score >= currentPlayer2Score ? Player.Red : Player.Blue, victoryScreenDelay);
        }

        public void SetupGame()
        {
             // Player 1 starts above the middle and player 2 mirrored below it, both 2.85 units
             // off centre; the gap grows with the height offset, so a higher difficulty spreads
             // them further apart.
             _player1 = Instantiate(_ballPrefab,new Vector3(-2.85f,6.4f + GetHeightOffset(),0),Quaternion.identity);
             _player2 = Instantiate(_ballPrefab,new Vector3(2.85f,-6.4f - GetHeightOffset(),0),Quaternion.identity);

             _player1.transform.localRotation = Quaternion.Euler(0,0,0);
             // Turned 180 degrees, player 2's right points the other way, so its hoops are laid
             // out and move in the opposite direction.
             _player2.transform.localRotation = Quaternion.Euler(0,0,180);
             _player1.Init(this, 0);
             _player2.Init(this, 1);
             // Against the computer its AI flies player 2.
             if (isVsComputer)
                  _player2.GetComponent<AIController>().Init(this, 1);
             
             // Both managers read Player1 and Player2, so they are initialised only after the
             // balls are created.
             _hoopsManager.Init(this);
             _camerasManager.Init(this);
        }

        public void StartGame()
        {
             OnGameStart?.Invoke();
             _player1.StartGame();
             _player2.StartGame();
        }

        public void EndGame()
        {
             OnGameEnd?.Invoke();
             _player1.GameOver();
             _player2.GameOver();
        }
        
        public void AddPoint(int playerId,int points = 1)
        {
             // The shared count rises first, so the difficulty used by later hoops and speeds
             // already includes this point.
             count += points;
             // Any id other than 0 scores for player 2.
             if (playerId == 0)
             {
                  currentPlayer1Score += points;
                  // Reaching the target ends the round at once; the score sound plays only for
                  // points that don't win.
                  if(currentPlayer1Score >= GetPointsCount())
                       GameFinished();
                  else
                       Audio.Score.PlayFromArray(Client.Audios,0);
             }
             else
             {
                  currentPlayer2Score += points;
                  if(currentPlayer2Score >= GetPointsCount())
                       GameFinished();
                  else
                       Audio.Score.PlayFromArray(Client.Audios,0);
             }
        }


        public void PlayAudio(AudioClip audio,int channel)
        {
             Client.Audios[channel].PlayOneShot(audio);
        }
        
        public void InputJump(int playerId)
        {
             if (playerId == 0)
             {
                  Player1.Jump();
             }
             else
             {
                  Player2.Jump();
             }
        }
        
        public Vector2 GetBallSpeed()
        {
             return new Vector2(0, _ballConfigs.Speed + _ballConfigs.SpeedStep * GetCurrentDifficulty());
        }

        public float GetRandomDelay()
        {
             // Example: with a 0.5–1.0 range, difficulty 2 and a step of 0.1, the delay falls
             // between 0.3 and 0.8.
             var delay = Random.Range(_aiConfigs.MinDelay, _aiConfigs.MaxDelay) - GetCurrentDifficulty() * _aiConfigs.DifficultyStep;
             return delay;
        }
        
        public float GetHeightOffset()
        {
             return _ballConfigs.HeightOffset + GetCurrentDifficulty() * _ballConfigs.HeightOffsetStep;
        }
        
        public float GetDistanceToStopJumping()
        {
             return _ballConfigs.DistanceToStopJumping + _ballConfigs.DistanceToStopJumpingStep * GetCurrentDifficulty();
        }

        public int GetCurrentDifficulty()
        {
             // Every two points raise the level by one: with five points and three hoop sizes, 5/2
             // = 2 and min(2, 2) = 2; at seven points it stays 2.
             return Mathf.Min(count /2,_hoopsSize.Count - 1);
        }
    }
}
