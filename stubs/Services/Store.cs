// Stand-in for the store's service adapters (Shared/Store): Unity Services start at once; payment analytics are dropped.
using System.Threading.Tasks;
using UnityEngine.Purchasing;

namespace CalveNor.Shared.Store
{
	internal static class Facade
	{
		internal static class UnityServices
		{
			internal static Task Initialize()
			{
				return Task.CompletedTask;
			}
		}
	}

	internal static class PaymentAnalytics
	{
		internal static void TrackIAP(string step, IapFailure? iapFailure = null, Product product = null)
		{
		}

		internal static void TrackPurchase(string firebaseId, string transactionId, string storeSpecificId, long priceAmountMicros,
			string currencyCode, string reason)
		{
		}
	}

	internal static class PurchaseEvent
	{
		internal static void TrackPurchase(decimal localizedPrice, string isoCurrencyCode, string receipt, long priceAmountMicros,
			string reason)
		{
		}
	}
}
