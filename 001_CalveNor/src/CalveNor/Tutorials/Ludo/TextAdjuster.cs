using CalveNor.Tutorials.Ludo;
using UnityEngine;

namespace CalveNor.Tutorials.Ludo
{
    /// <summary>
    /// Start is empty, so step6Text is never touched here.
    /// </summary>
    public class TextAdjuster : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI step6Text;

        void Start()
        {
            // The step's long text fits its box.
            step6Text.enableAutoSizing = true;
        }
    }
}
