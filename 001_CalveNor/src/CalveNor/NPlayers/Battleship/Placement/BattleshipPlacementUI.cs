using System;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship.Placement
{
    /// <summary>
    /// Placement screen holding one container per player; the methods that take a Player act on one
    /// of these two containers.
    /// </summary>
    public class BattleshipPlacementUI : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private BattleshipPlayerContainer _player1Container;
        [SerializeField] private BattleshipPlayerContainer _player2Container;
        
        [Header("Config")]
        [SerializeField] private float _timeOutMessageTime;
        [SerializeField] private float _allSetMessageTime;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private ControllerBattleship _controller;

        /// <summary>
        /// Returns the container's own list, not a copy, so changes made through it alter that
        /// container's slots.
        /// </summary>
        public List<RectTransform> Player1ShipSlots => _player1Container.ShipSlots;
        public List<RectTransform> Player2ShipSlots => _player2Container.ShipSlots;

        private void OnDisable()
        {
        }

        public void Initialize(ControllerBattleship controller)
        {
        }

        public void ChangePlayer(Player player, bool isBot)
        {
        }

        private BattleshipPlayerContainer GetPlayerContainer(Player player)
        {
            return null;
        }

        public void SetShipsContainerEnabled(Player player, bool enabled)
        {
        }

        public void SetOkButtonEnabled(Player player, bool enabled)
        {
        }

        public void SetRandomButtonInteractable(Player player, bool interactable)
        {
        }

        public void StartTimer(Player player, float time)
        {
        }

        public void SetTimerText(Player player, string text)
        {
        }

        public void SetBotMessageActive(bool active)
        {
        }

        public void Show1stPlayerMessage(Player player, float time, Action callback)
        {
        }

        public void Show2ndPlayerMessage(Player player, float time, Action callback)
        {
        }
    }
}
