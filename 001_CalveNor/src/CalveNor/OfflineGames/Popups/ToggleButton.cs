using CalveNor.SyviRex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static DG.Tweening.DOTween;

namespace CalveNor.OfflineGames.Popups
{
    /// <summary>
    /// Switch that reads and writes its state through the getValue and setValue delegates; without
    /// them it keeps its value itself.
    /// </summary>
    public class ToggleButton : MonoBehaviour
    {
        [SerializeField] private Transform onChild;
        [SerializeField] private Transform offChild;
        [SerializeField] private Image onBackgroundImage;
        [SerializeField] private Transform onCheckIconChild;
        [SerializeField] private Color[] backgroundColors;
        [SerializeField] private Color[] checkIconColors;
        [SerializeField] private Image onCheckIconImage;
        public System.Func<bool> getValue;
        public System.Action<bool> setValue;
        public bool playHapticOnValueChange;

        /// <summary>
        /// Raised on every change of the value (the inspector's listeners and the code's).
        /// </summary>
        public UnityEvent<bool> ActionOnToggle = new UnityEvent<bool>();
        public event System.Action<bool> OnValueChanged;
        private bool status;

        public bool value { get { return status; } set { SetStatus(value, false); } }

        public void Awake()
        {
            // Without delegates of its own the switch keeps its value itself.
            getValue ??= () => status;
            setValue ??= newValue => status = newValue;
            // Only the off state is applied here; the on state relies on how the children are laid
            // out.
            if (!getValue())
            {
                offChild.gameObject.SetActive(true);
                onChild.gameObject.SetActive(false);
                onBackgroundImage.color = backgroundColors[1];
                onCheckIconChild.gameObject.SetActive(false);
                onCheckIconImage.color = checkIconColors[1];
            }
        }

        /// <summary>
        /// Shows the given value, animated or at once, and tells the listeners unless notify is
        /// false.
        /// </summary>
        public void SetStatus(bool status, bool animate, bool notify = true)
        {
            this.status = status;
            AnimateTo(status, animate ? 0.5f : 0f);
            if (notify)
            {
                ActionOnToggle.Invoke(status);
                OnValueChanged?.Invoke(status);
            }
        }

        protected virtual bool GetValue()
        {
            return false;
        }

        protected virtual void SetValue(bool newValue)
        {
        }

        /// <summary>
        /// Resyncs with the stored value each time the switch is shown, since it may have changed
        /// while hidden.
        /// </summary>
        public void OnEnable()
        {
            AnimateTo(getValue(), 0f);
        }

        /// <summary>
        /// Index 0 of both colour arrays is the on colour and index 1 the off colour. The duration
        /// is accepted but not used, so every change is instant.
        /// </summary>
        private void AnimateTo(bool isOn, float duration)
        {
            offChild.gameObject.SetActive(!isOn);
            onChild.gameObject.SetActive(isOn);
            onBackgroundImage.color = backgroundColors[isOn ? 0 : 1];
            onCheckIconChild.gameObject.SetActive(isOn);
            onCheckIconImage.color = checkIconColors[isOn ? 0 : 1];
        }

        public void Pressed()
        {
            // Reads the current value again rather than caching it, so outside changes are
            // respected.
            var newValue = !getValue();
            setValue(newValue);
            AnimateTo(newValue, 0.5f);
            ActionOnToggle.Invoke(newValue);
            OnValueChanged?.Invoke(newValue);

            // Vibrates only when switching on, never when switching off.
            if (playHapticOnValueChange && newValue)
            {
                Haptic.LightFeedback();
            }
        }
    }
}
