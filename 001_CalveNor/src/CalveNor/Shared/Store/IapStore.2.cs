using UnityEngine;
using UnityEngine.Purchasing;

namespace CalveNor.Shared.Store
{
    internal partial class IapStore
    {
        /// <summary>
        /// Purchase analytics: each step of a purchase is logged.
        /// </summary>
        private void TrackIAP(string step, IapFailure? iapFailure = null, Product product = null)
        {
            Debug.Log($"[IapStore] Track {step} {iapFailure} {product?.definition.id}");
        }

        private partial class StoreListener
        {
            internal StoreListener(IapStore iapStore)
            {
                this.iapStore = iapStore;
            }
        }
    }
}
