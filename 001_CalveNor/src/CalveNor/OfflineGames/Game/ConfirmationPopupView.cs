using CalveNor.Shared.ObvaLix;
using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
    /// <summary>
    /// A yes/no question of the game view (restart, resume, close). Its buttons call the view.
    /// </summary>
    internal class ConfirmationPopupView : ObvaLixPopupView
    {
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private TextMeshProUGUI yesText;

        /// <summary>
        /// Texts left empty keep the popup's own.
        /// </summary>
        internal void Open(string title, string description, string yes)
        {
            if (!string.IsNullOrEmpty(title))
                titleText.text = title;
            if (!string.IsNullOrEmpty(description))
                descriptionText.text = description;
            if (!string.IsNullOrEmpty(yes))
                yesText.text = yes;
            Open();
        }
    }
}
