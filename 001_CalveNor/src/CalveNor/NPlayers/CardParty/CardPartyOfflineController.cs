/*
 * Hosts the card game offline. On Start it resumes a game saved in PlayerPrefs, or starts a new
 * one at TargetDifficulty. It saves a checkpoint each time the game controller reports one and
 * when the level is about to exit, and deletes the save on game over or restart. The save is the
 * checkpoint bytes stored as Base64 text under SaveKey, and mouse-button presses are passed to the
 * controller as clicks.
 */
using System;
using System.Text;
using CalveNor.SyviRex;
using CalveNor.SyviRex.SaveGame;
using CalveNor.NPlayers.CardParty.Core;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty
{
    public class CardPartyOfflineController : LevelControllerExt
    {
        /// <summary>
        /// PlayerPrefs key holding the Base64 save text.
        /// </summary>
        private const string SaveKey = "CardParty.Save";
        /// <summary>
        /// Label given to checkpoints rebuilt from the save.
        /// </summary>
        private const string Version = "0.1";
        
        [SerializeField] private CardPartyGameController _gameController;
        
        
        private BinaryCheckPoint _reportCheckpoint;
        
        
        /// <summary>
        /// These subscriptions are removed again in OnDestroy; the controller's events ignore a
        /// repeated add of the same handler.
        /// </summary>
        protected override void Awake()
        {
            _gameController.CheckPointReached += OnCheckPointReached;
            _gameController.GameOver += OnGameComplete;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _gameController.CheckPointReached -= OnCheckPointReached;
            _gameController.GameOver -= OnGameComplete;
        }
        
        
        public override void Start()
        {
            base.Start();            
            // Played at the difficulty the game view set after Awake.
            // Resumes from the saved game if it loads, otherwise starts a new one.
            if (!_gameController.Play(TargetDifficulty,LoadCheckPoint()))
            {
                _gameController.Play(TargetDifficulty);
            }
        }
        
        public override void Initialize()
        {
        }
        
        public override bool CanRestart()
        {
            return true;
        }

        public override bool CanRestartRightNow()
        {
            return true;
        }

        /// <summary>
        /// The save is deleted before the new game starts, so a later Start does not resume the
        /// abandoned game.
        /// </summary>
        protected override void Restart()
        {
            PlayerPrefs.DeleteKey(SaveKey);
            _gameController.Play(TargetDifficulty);
        }

        public override bool GameHasDoneSomething()
        {
            return _gameController.HasSomethingHappened;
        }

        /// <summary>
        /// Stores the current state only if a game is running, since CreateCheckPoint returns null
        /// otherwise.
        /// </summary>
        protected override void GameIsAboutToExit()
        {
            var checkPoint = _gameController.CreateCheckPoint();
            if(checkPoint!=null) SaveCheckPoint(checkPoint);
        }

        private void ReportError(string message)
        {
        }
        
        private void SaveCheckPoint()
        {
            var checkpoint = _gameController.CreateCheckPoint();
            if(checkpoint==null) return;

            SaveCheckPoint(checkpoint);
        }

        private void SaveCheckPoint(BinaryCheckPoint checkPoint)
        {
            PlayerPrefs.SetString(SaveKey,checkPoint.Data.ToBase64(Encoding.UTF8));
            PlayerPrefs.Save();
        }
        
        private BinaryCheckPoint LoadCheckPoint()
        {
            // Null or empty text means nothing is saved, and Start then begins a new game.
            var rawdata = PlayerPrefs.GetString(SaveKey,null);
            if(string.IsNullOrEmpty(rawdata)) return null;
            
            
            // Reverses SaveCheckPoint: the Base64 text is taken as UTF-8 bytes and decoded back
            // into checkpoint data.
            var data = Encoding.UTF8.GetBytes(rawdata).FromBase64();
            var checkpoint = new BinaryCheckPoint(Version,data);
            
            _reportCheckpoint = checkpoint;
            return checkpoint;            
        }
        
        private void OnCheckPointReached(object sender, EventArgs args)
        {
            SaveCheckPoint();
        }
        
        private void OnGameComplete(object sender, CardPartyGameController.GameOverArgs args)
        {
            // The save is removed so a finished game is not resumed next time.
            PlayerPrefs.DeleteKey(SaveKey);
        }

        private void Update()
        {
            // A touch goes to the game as a click at its screen point.
            if (Input.GetMouseButtonDown(0) && canTap)
            {
                _gameController.UserClick(Input.mousePosition);
            }
        }
    }
}
