/*
 * Gives the nested StoreListener the IapStore passed to its constructor.
 */
namespace CalveNor.Shared.Store
{
    internal partial class IapStore
    {
        private partial class StoreListener
        {
            internal StoreListener(IapStore iapStore)
            {
                this.iapStore = iapStore;
            }
        }
    }
}
