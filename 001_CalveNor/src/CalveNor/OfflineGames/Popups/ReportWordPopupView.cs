/*
 * Shows a word that the player may report. The static Open stores the word, the game id, the
 * language and a callback on the popup. The report button runs the callback and closes the popup.
 */
using System;
using I2.Loc;
using CalveNor.SyviRex;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Popups {
	class ReportWordPopupView : DarkModeSupportingPopupView {
		[SerializeField] private TextMeshProUGUI badWordText;
		
		private Action onReportedCallback;
		private string badWord;
		private string gameId;
		private string lang;
		
		
		public static void Open(string badWord, string gameId, string lang, Action onReportedCallback) {
			Shared.Views.PopupManager.instance.OpenPopup<ReportWordPopupView>(popupView => {
				popupView.badWord = badWord;
				popupView.gameId = gameId;
				popupView.lang = lang;
				popupView.onReportedCallback = onReportedCallback;
			});
		}
		
		internal override void Open() {
			base.Open();
			badWordText.text = badWord;
		}
		
		public override void ClosePressed() {
			// Presses made while the popup is not open are ignored.
			if(!open) return;

            base.ClosePressed();
		}
		
		public void OnReportNowPressed() {
			// Ignored when the popup is not open; otherwise the callback runs first and the popup
			// closes after it.
			if(!open) return;

            onReportedCallback?.Invoke();
			Close();
		}
	}
}
