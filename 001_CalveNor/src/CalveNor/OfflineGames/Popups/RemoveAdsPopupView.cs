/*
 * Starts the in-app purchase that removes ads and reacts to the store's answer. On success it
 * records the removal and closes the popup; on failure it shows the failure in the price text.
 */
using I2.Loc;
using TMPro;
using CalveNor.Shared.Models;
using CalveNor.Shared.Store;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CalveNor.OfflineGames.Popups {
	class RemoveAdsPopupView : Shared.ObvaLix.ObvaLixPopupView {
		[SerializeField] private TMP_Text priceText;
		/// <summary>
		/// Set by OnPurchase and read by Update, so the popup closes on the frame loop rather than
		/// inside the store callback. Open clears it for each new opening.
		/// </summary>
		private bool closingOnPurchased;
		
		internal override void Open() {
			base.Open();
			closingOnPurchased = false;
		}

		public void Update() {
			if (closingOnPurchased) {
				Close();
			}
		}

		public void BuyPressed() {
			// Removing the handler before adding it keeps a single subscription, however often Buy
			// is pressed.
			IapStore.instance.OnPurchase -= OnPurchase;
			IapStore.instance.OnPurchase += OnPurchase;
			IapStore.instance.OnPurchaseFailed -= OnPurchaseFailed;
			IapStore.instance.OnPurchaseFailed += OnPurchaseFailed;
			IapStore.instance.Purchase(GameProducts.REMOVE_ADS, "remove_ads_popup");
		}

		// Bought: ads are removed for good and the popup closes on the next Update.
		private void OnPurchase(IapProduct iapProduct, string reason) {
			if (iapProduct.id != GameProducts.REMOVE_ADS) {
				return;
			}
			RemoveAds.instance.Purchase();
			RemoveAds.instance.Save();
			closingOnPurchased = true;
		}

		// Not bought: the popup says why.
		private void OnPurchaseFailed(IapProduct iapProduct, IapFailure iapFailure) {
			priceText.text = iapFailure.ToString();
		}
	}
}
