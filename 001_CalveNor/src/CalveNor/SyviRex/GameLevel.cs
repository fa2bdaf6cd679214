/*
 * Shows the level number in a text field and can replay a one-shot effect by toggling its object.
 */
using UnityEngine;
using TMPro;

namespace CalveNor.SyviRex
{
    public class GameLevel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private GameObject newLevelEffect;
        
        public void SetLevel(int level, bool doLevelUpAnimation)
        {
            // Pads to at least three digits: 7 becomes "007", 1234 stays "1234".
            levelText.text = level.ToString().PadLeft(3, '0');
            if (doLevelUpAnimation)
                TriggerLevelUpAnimation();
        }

        public void TriggerLevelUpAnimation()
        {
            // Turning it off first makes the following SetActive(true) take effect even when the
            // object is already active.
            newLevelEffect.SetActive(false);
            newLevelEffect.SetActive(true);
        }

        public void ClearLevelText()
        {
            levelText.text = "";
        }
    }
}
