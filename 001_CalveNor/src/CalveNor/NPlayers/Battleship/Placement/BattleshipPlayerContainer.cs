using System;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.NPlugin.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Battleship.Placement
{
    /// <summary>
    /// One player's half of the placement screen: its buttons, countdown timer, ship slots and the
    /// messages shown to that player.
    /// </summary>
    public class BattleshipPlayerContainer : MonoBehaviour
    {
        [Header("References")] 
        [SerializeField] private Button _okButton;
        [SerializeField] private Button _randomButton;
        [SerializeField] private Button _clearButton;
        [SerializeField] private TextMeshProUGUI _timerText;
        [SerializeField] private Transizione _shipsContainer;
        [SerializeField] private List<RectTransform> _shipSlots;
        [SerializeField] private Transizione _timeOutMessage;
        [SerializeField] private Transizione _allSetMessage;
        [SerializeField] private GameObject _allSet1stPlayerText;
        [SerializeField] private GameObject _allSet2ndPlayerText;
        [SerializeField] private GameObject _botMessage;

        /// <summary>
        /// Each of the first and second messages has its own root object, time text and skip
        /// button; assign all three of a pair together in the inspector.
        /// </summary>
        [SerializeField] private GameObject _1stPlayerMessage;
        [SerializeField] private GameObject _2ndPlayerMessage;
        [SerializeField] private TextMeshProUGUI _1stPlayerMessageTimeText;
        [SerializeField] private TextMeshProUGUI _2ndPlayerMessageTimeText;
        [SerializeField] private Bottone _1stPlayerMessageSkipButton;
        [SerializeField] private Bottone _2ndPlayerMessageSkipButton;
        
        private ControllerBattleship _controller;
        /// <summary>
        /// Tweens and callbacks are stored separately for each message, so the first and second
        /// messages can be tracked independently.
        /// </summary>
        private Tween _1stMessageDelay;
        private Tween _2ndMessageDelay;
        private Action _1stMessageCallback;
        private Action _2ndMessageCallback;

        /// <summary>
        /// Read-only access that lets code outside the container reach these transitions.
        /// </summary>
        public Transizione TimeOutMessage => _timeOutMessage;
        public Transizione AllSetMessage => _allSetMessage;
        /// <summary>
        /// Returns the serialized list itself, so every caller shares it and can modify it.
        /// </summary>
        public List<RectTransform> ShipSlots => _shipSlots;

        public void Initialize(ControllerBattleship controller)
        {
        }

        public void RandomButtonClicked()
        {
        }
        
        public void ClearPlacedShips()
        {
        }

        public void SetShipsContainerEnabled(bool enabled)
        {
        }
        
        public void SetOkButtonEnabled(bool enabled)
        {
        }
        
        public void SetRandomButtonInteractable(bool interactable)
        {
        }

        public void SetBotMessageActive(bool active)
        {
        }

        public void SetTimerText(string text)
        {
        }

        public void SetAllSetText(bool isFirstPlayer)
        {
        }

        public void Show1stPlayerMessage(float time, Action callback)
        {
        }

        public void Show2ndPlayerMessage(float time, Action callback)
        {
        }

        /// <summary>
        /// There is one skip handler per message, so each can be wired to its own button.
        /// </summary>
        public void SkipButtonClicked1()
        {
        }
        
        public void SkipButtonClicked2()
        {
        }
    }
}
