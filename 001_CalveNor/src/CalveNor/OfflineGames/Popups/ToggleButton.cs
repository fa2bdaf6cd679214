using CalveNor.Shared.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.DOTween;

namespace CalveNor.OfflineGames.Popups
{
    /// <summary>
    /// Switch that reads and writes its state through the getValue and setValue delegates, which
    /// must be assigned before Awake and OnEnable run.
    /// </summary>
    public class ToggleButton : MonoBehaviour
    {
        private Transform onChild;
        private Transform offChild;
        private Image onBackgroundImage;
        private Transform onCheckIconChild;
        private Color[] backgroundColors;
        private Color[] checkIconColors;
        private Image onCheckIconImage;
        public System.Func<bool> getValue;
        public System.Action<bool> setValue;
        public bool playHapticOnValueChange;

        public void Awake()
        {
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

            // Vibrates only when switching on, never when switching off.
            if (playHapticOnValueChange && newValue)
            {
                VibrationManager.Vibrate(VibrationTypes.Toggle);
            }
        }
    }
}
