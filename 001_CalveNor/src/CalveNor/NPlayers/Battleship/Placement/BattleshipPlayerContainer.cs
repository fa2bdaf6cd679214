/*
 * Holds one player's placement controls and messages and forwards button clicks to the shared
 * controller. Initialize wires the OK, random and clear buttons, so it must run before they are
 * clicked. It should run only once, since each call adds another listener. Each of the two timed
 * messages shows a rounded-up countdown; when it times out or is skipped, it hides and runs its
 * stored callback once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Battleship.Placement
{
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

        [SerializeField] private GameObject _1stPlayerMessage;
        [SerializeField] private GameObject _2ndPlayerMessage;
        [SerializeField] private TextMeshProUGUI _1stPlayerMessageTimeText;
        [SerializeField] private TextMeshProUGUI _2ndPlayerMessageTimeText;
        [SerializeField] private Bottone _1stPlayerMessageSkipButton;
        [SerializeField] private Bottone _2ndPlayerMessageSkipButton;
        
        private ControllerBattleship _controller;
        private DG.Tweening.Tween _1stMessageDelay;
        private DG.Tweening.Tween _2ndMessageDelay;
        private Action _1stMessageCallback;
        private Action _2ndMessageCallback;

        public Transizione TimeOutMessage => _timeOutMessage;
        public Transizione AllSetMessage => _allSetMessage;
        public List<RectTransform> ShipSlots => _shipSlots;

        public void Initialize(ControllerBattleship controller)
        {
            _controller = controller;
            _okButton.onClick.AddListener(_controller.ConfirmPlacement);
            _randomButton.onClick.AddListener(RandomButtonClicked);
            _clearButton.onClick.AddListener(ClearPlacedShips);
        }

        public void RandomButtonClicked()
        {
            _controller.RandomPlacement();
        }
        
        public void ClearPlacedShips()
        {
            _controller.ClearPlacedShips();
        }

        public void SetShipsContainerEnabled(bool enabled)
        {
            // Turning off the container's own GameObject also hides its buttons, timer and
            // messages, not only the ships.
            gameObject.SetActive(enabled);
            _shipsContainer.SetActive(enabled);
        }
        
        public void SetOkButtonEnabled(bool enabled)
        {
            _okButton.interactable = enabled;
        }
        
        public void SetRandomButtonInteractable(bool interactable)
        {
            _randomButton.interactable = interactable;
        }

        public void SetBotMessageActive(bool active)
        {
            _botMessage.SetActive(active);
        }

        public void SetTimerText(string text)
        {
            _timerText.text = text;
        }

        public void SetAllSetText(bool isFirstPlayer)
        {
            // Exactly one of the two all-set texts is active after this call.
            _allSet1stPlayerText.SetActive(isFirstPlayer);
            _allSet2ndPlayerText.SetActive(!isFirstPlayer);
        }

        public void Show1stPlayerMessage(float time, Action callback)
        {
            _1stPlayerMessage.SetActive(true);
            _1stMessageCallback = callback;
            // The tween moves t from time down to 0 over time seconds and shows its ceiling, so a
            // time of 3 shows 3, then 2 and 1, and 0 at the end. Completion reuses the skip path,
            // so timing out and skipping behave alike.
            _1stMessageDelay = DOTween.To(t => _1stPlayerMessageTimeText.text = Mathf.CeilToInt(t).ToString(), time, 0f, time).OnComplete(SkipButtonClicked1);
        }

        public void Show2ndPlayerMessage(float time, Action callback)
        {
            _2ndPlayerMessage.SetActive(true);
            _2ndMessageCallback = callback;
            // Uses its own tween and callback fields, so both messages can run at the same time.
            _2ndMessageDelay = DOTween.To(t => _2ndPlayerMessageTimeText.text = Mathf.CeilToInt(t).ToString(), time, 0f, time).OnComplete(SkipButtonClicked2);
        }

        public void SkipButtonClicked1()
        {
            // Killing the tween on a manual skip stops OnComplete from calling this method again
            // later.
            _1stMessageDelay?.Kill();
            _1stPlayerMessage.SetActive(false);
            // The callback is cleared before it runs. A repeated skip then does nothing, and a
            // callback that starts a new message keeps the new callback it stores.
            Action callback = _1stMessageCallback;
            _1stMessageCallback = null;
            callback?.Invoke();
        }
        
        public void SkipButtonClicked2()
        {
            // Mirrors the first-player skip: kill, hide, then clear the callback and run it once.
            _2ndMessageDelay?.Kill();
            _2ndPlayerMessage.SetActive(false);
            Action callback = _2ndMessageCallback;
            _2ndMessageCallback = null;
            callback?.Invoke();
        }
    }
}
