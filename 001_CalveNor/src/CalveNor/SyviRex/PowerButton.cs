using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Shows the power-up as exactly one of: a count, an add/ad prompt, or an inactive overlay.
    /// </summary>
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

        public void SetInactive(bool inactive)
        {
            value.SetActive(!inactive);
            add.SetActive(!inactive);
            addNoVideo.SetActive(false);
            // The Canvas on this object draws the label, so turning it off hides the label too.
            GetComponent<Canvas>().enabled = !inactive; // hides//shows button label
            this.inactive.SetActive(inactive);
            SetProcessing(false);
        }

        public void HideNumberAndAd()
        {
            value.SetActive(false);
            add.SetActive(false);
            addNoVideo.SetActive(false);
            this.inactive.SetActive(false);
            processing.Move(DirectionTrs.Start, false);
        }
        

        public void SetNumber(int number, bool doIncreaseAnimation)
        {
            // Particles play only when the number goes up. lastNumber starts at 0, so the first
            // positive value also counts as an increase.
            if (doIncreaseAnimation && number > lastNumber)
              foreach (var particle in powerIncreaseAnimation.GetComponentsInChildren<ParticleSystem>())
                particle.Play();

            lastNumber = number;
            addNoVideo.SetActive(false);
            // A positive count shows the number; zero shows the add prompt. A negative count shows
            // neither.
            value.SetActive(number > 0);
            add.SetActive(number == 0);
            numberValue.text = number.ToString();
        }
        
    }
}
