/*
 * Routes placement-phase UI calls to one of two player containers: Red goes to the first, any
 * other Player value to the second. Initialize must run first, since it stores the controller and
 * hands it to both containers. ChangePlayer sets which ships are shown, and a single coroutine
 * timer counts down on one container and then flashes its time-out message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship.Placement
{
    public class BattleshipPlacementUI : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private BattleshipPlayerContainer _player1Container;
        [SerializeField] private BattleshipPlayerContainer _player2Container;
        
        [Header("Config")]
        [SerializeField] private float _timeOutMessageTime;
        [SerializeField] private float _allSetMessageTime;

        private ControllerBattleship _controller;

        public List<RectTransform> Player1ShipSlots => _player1Container.ShipSlots;
        public List<RectTransform> Player2ShipSlots => _player2Container.ShipSlots;

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void Initialize(ControllerBattleship controller)
        {
            _controller = controller;
            _player1Container.Initialize(controller);
            _player2Container.Initialize(controller);
        }

        public void ChangePlayer(Player player, bool isBot)
        {
            // On a bot's turn the active player's ships are hidden too. The other player is
            // derived as Blue for Red and Red for any other value, and its ships are always
            // hidden.
            GetPlayerContainer(player).SetShipsContainerEnabled(!isBot);
            GetPlayerContainer(player == Player.Red ? Player.Blue : Player.Red).SetShipsContainerEnabled(false);
            SetOkButtonEnabled(player, false);
            SetBotMessageActive(isBot);
        }

        private BattleshipPlayerContainer GetPlayerContainer(Player player)
        {
            return player == Player.Red ? _player1Container : _player2Container;
        }

        public void SetShipsContainerEnabled(Player player, bool enabled)
        {
            GetPlayerContainer(player).SetShipsContainerEnabled(enabled);
        }

        public void SetOkButtonEnabled(Player player, bool enabled)
        {
            GetPlayerContainer(player).SetOkButtonEnabled(enabled);
        }

        public void SetRandomButtonInteractable(Player player, bool interactable)
        {
            GetPlayerContainer(player).SetRandomButtonInteractable(interactable);
        }

        public void StartTimer(Player player, float time)
        {
            // Stopping every coroutine first keeps only one countdown running. Starting a timer
            // for one player therefore cancels the other player's timer and any time-out wait in
            // progress.
            StopAllCoroutines();
            StartCoroutine(Timer(GetPlayerContainer(player), time));
        }

        // Counts down in whole seconds; at zero the time-out message shows for its time.
        private IEnumerator Timer(BattleshipPlayerContainer container, float time)
        {
            // Whole seconds come off a fractional start, so the shown count rounds up: 3.5 shows
            // 4, 3, 2 and 1 over four one-second waits, and the loop ends at -0.5. A start of zero
            // or less skips the loop and times out at once.
            for (; time > 0f; time -= 1f)
            {
                container.SetTimerText(Mathf.CeilToInt(time).ToString());
                yield return new WaitForSeconds(1f);
            }
            // The loop never writes zero itself, so it is set here before the time-out message
            // appears.
            container.SetTimerText("0");
            container.TimeOutMessage.Show();
            yield return new WaitForSeconds(_timeOutMessageTime);
            container.TimeOutMessage.Hide();
        }

        public void SetTimerText(Player player, string text)
        {
            GetPlayerContainer(player).SetTimerText(text);
        }

        public void SetBotMessageActive(bool active)
        {
            _player1Container.SetBotMessageActive(active);
            _player2Container.SetBotMessageActive(active);
        }

        public void Show1stPlayerMessage(Player player, float time, Action callback)
        {
            GetPlayerContainer(player).Show1stPlayerMessage(time, callback);
        }

        public void Show2ndPlayerMessage(Player player, float time, Action callback)
        {
            GetPlayerContainer(player).Show2ndPlayerMessage(time, callback);
        }
    }
}
