using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CalveNor.OfflineGames.Popups {
	class RemoveAdsPopupView : Shared.ObvaLix.ObvaLixPopupView {
		[SerializeField] private TMP_Text priceText;
		private bool closingOnPurchased;
		
		internal override void Open() {
			base.Open();
			// The flag is reset on every open so that a purchase seen in an earlier session never
			// closes a fresh popup.
			closingOnPurchased = false;
		}

		/// <summary>
		/// Polled each frame; once the flag is set, the popup closes on the next Update while it
		/// stays set.
		/// </summary>
		public void Update() {
			if (closingOnPurchased) {
				Close();
			}
		}

		public void BuyPressed() {
		}
	}
}
