/*
 * Drives a counted power-up button by switching child objects on and off: a number badge, an add
 * prompt, a no-video add prompt and an inactive overlay, plus a particle effect when the count
 * rises. lastNumber keeps the last count so that SetNumber can tell when the value increases.
 * Update recolours the label every frame from the overlay's state and the dark-mode flag. The
 * lower section maps other call names onto the same operations, so those calls end up in
 * SetNumber, SetInactive and StartIncreaseEffect.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

namespace CalveNor.SyviRex
{
    public class PowerButton : MonoBehaviour
    {
        public JButton button;
        public TextMeshProUGUI numberValue;

        public GameObject
            add,
            addNoVideo,
            value,
            inactive;

        public TextMeshProUGUI label;
        [FormerlySerializedAs("disabledLabelColor")] public Color inactiveLabelColor;
        public Color darkModeInactiveLabelColor;
        [SerializeField] private GameObject powerIncreaseAnimation;
        [SerializeField] private JTransition processing;
        /// <summary>
        /// Captured on the first Update, so the label colour at that moment becomes the colour used
        /// while the button is active.
        /// </summary>
        private Color? origLabelColor;
        private int lastNumber;

        // The label greys out while the button is inactive, in the current mode's grey.
        private void Update()
        {
            origLabelColor ??= label.color;
            label.color = !inactive.activeSelf ? origLabelColor.Value
                : MMS_DarkMode.darkMode ? darkModeInactiveLabelColor : inactiveLabelColor;
        }

        public void SetProcessing(bool areProcessing)
        {
            processing.Move(DirectionTrs.Start, areProcessing);
        }

        /// <summary>
        /// Going inactive hides the number, the add prompt and this object's Canvas; going active
        /// shows both the number and the add prompt until SetNumber or SwitchTo picks one. The
        /// no-video prompt is always turned off and processing is always stopped.
        /// </summary>
        public void SetInactive(bool inactive)
        {
            value.SetActive(!inactive);
            add.SetActive(!inactive);
            addNoVideo.SetActive(false);
            GetComponent<Canvas>().enabled = !inactive; // hides//shows button label
            this.inactive.SetActive(inactive);
            SetProcessing(false);
        }

        /// <summary>
        /// Also clears the inactive overlay, so Update puts the label back to its original colour.
        /// </summary>
        public void HideNumberAndAd()
        {
            value.SetActive(false);
            add.SetActive(false);
            addNoVideo.SetActive(false);
            this.inactive.SetActive(false);
            processing.Move(DirectionTrs.Start, false);
        }
        

        /// <summary>
        /// Particles play only when animation is requested and the count is strictly higher than
        /// before, but lastNumber is updated either way. Example: 2 to 3 plays, 3 to 3 or 3 to 1
        /// does not. Zero shows the add prompt, a positive count shows the number, and a negative
        /// count shows neither.
        /// </summary>
        public void SetNumber(int number, bool doIncreaseAnimation)
        {
            if (doIncreaseAnimation && number > lastNumber)
              foreach (var particle in powerIncreaseAnimation.GetComponentsInChildren<ParticleSystem>())
                particle.Play();

            lastNumber = number;
            addNoVideo.SetActive(false);
            value.SetActive(number > 0);
            add.SetActive(number == 0);
            numberValue.text = number.ToString();
        }
        
    
        // --- The names the games use for the same states and effects ---

        public enum State
        {
            AN_ENABLED,
            DISABLED_BUT_BUY_MORE,
        }

        /// <summary>
        /// onClick and onTap both expose the same button event.
        /// </summary>
        public WrappedEvent onClick => button.onClick;
        public WrappedEvent onTap => button.onClick;
        public JButton buttonScript => button;
        public TextMeshProUGUI txtNumRemaining => numberValue;

        /// <summary>
        /// Reads the last value passed to SetNumber; setting it never animates.
        /// </summary>
        public int count
        {
            get => lastNumber;
            set => SetNumber(value, false);
        }

        /// <summary>
        /// Grey means the inactive overlay object is active.
        /// </summary>
        public bool isGrey
        {
            get => inactive.activeSelf;
            set => SetInactive(value);
        }

        private bool glowing;

        /// <summary>
        /// Turning it on plays the increase particles once.
        /// </summary>
        public bool shouldGlow
        {
            get => glowing;
            // Particles play only on a false-to-true change; setting true again while already true
            // does nothing.
            set
            {
                if (value && !glowing)
                    StartAttraction();
                glowing = value;
            }
        }

        /// <summary>
        /// Enabled shows the badge as the number (none when empty); buy-more shows the add prompt.
        /// </summary>
        public void SwitchTo(State state, string labelText, string badge)
        {
            SetInactive(false);
            SetLabel(labelText);
            addNoVideo.SetActive(false);
            value.SetActive(state == State.AN_ENABLED && badge != "");
            add.SetActive(state == State.DISABLED_BUT_BUY_MORE);
            numberValue.text = badge;
        }

        public void SetLabel(string text)
        {
            label.text = text;
        }

        private bool isRed;
        private Color? origNumberColor;

        /// <summary>
        /// The first call captures the number's original colour so that turning red off can restore
        /// it.
        /// </summary>
        public void SetIsRed(bool red)
        {
            origNumberColor ??= numberValue.color;
            isRed = red;
            numberValue.color = red ? Color.red : origNumberColor.Value;
        }

        public bool IsRed() => isRed;

        public bool IsActive() => button.IsActive();

        public void SetHintAmount(int amount) => SetNumber(amount, true);

        /// <summary>
        /// source is ignored; the call goes straight to SetNumber.
        /// </summary>
        public void SetBadgeValue(int amount, bool doIncreaseAnimation, object source = null) => SetNumber(amount, doIncreaseAnimation);

        /// <summary>
        /// Showing the button can also play the increase particles; hiding it only sets it
        /// inactive.
        /// </summary>
        public void SetPresent(bool present, bool doIncreaseAnimation)
        {
            SetInactive(!present);
            if (present && doIncreaseAnimation)
                StartIncreaseEffect();
        }

        /// <summary>
        /// Shows the text in place of the number; empty hides it.
        /// </summary>
        public void SetInfoText(string text)
        {
            numberValue.text = text;
            value.SetActive(text != "");
        }

        public void StartIncreaseEffect()
        {
            foreach (var particle in powerIncreaseAnimation.GetComponentsInChildren<ParticleSystem>())
                particle.Play();
        }

        public void StartAttraction() => StartIncreaseEffect();

        public void StartClickEffect() => AnimUtils.QuickBulge(this);

        // A tip shown by the button until hidden.
        public TextMeshProUGUI tip;

        public void SetTip(string text)
        {
            tip.text = text;
            tip.gameObject.SetActive(true);
        }

        public void HideTip() => tip.gameObject.SetActive(false);
    }
}
