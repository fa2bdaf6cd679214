// Hearts/UI/HeartsTextContent.cs
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace CalveNor.NPlayers.Hearts.UI
{
    using CalveNor.Shared.NPlayers;
    // ── Text content ───────────────────────────────────────────────────────

    /// <summary>Generic body-message content.</summary>
    public class HeartsTextContent : HeartsPopupContent
    {
        [SerializeField] private TMP_Text textLabel;

        /// <summary>
        /// Holds the label's text as authored, read once in Awake.
        /// </summary>
        private string _textTemplate;

        public override void InitContent(HsGame game, Difficulty difficulty)
        {
            // Each init puts back that captured text, or an empty string when none was captured.
            if (textLabel != null)
                textLabel.text = _textTemplate ?? string.Empty;
        }

        /// <summary>
        /// Reading here, before any InitContent, keeps the authored text as the template.
        /// </summary>
        private void Awake()
        {
            if (textLabel != null)
                _textTemplate = textLabel.text;
        }
    }
}
