/*
 * Holds one purchasable product's id, title, price, currency and consumable flag. These are either
 * set field by field after the public constructor or read from a Unity IAP Product. Derived
 * properties turn the flag into a ProductType and the price into micros, and Log formats a
 * one-line summary.
 */
using UnityEngine.Purchasing;

namespace CalveNor.Shared.Store
{
    [Il2CppDummyDll.Token(Token = "0x20002FE")]
    public class IapProduct
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4000E85")]
        public string id;

        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4000E87")]
        public string title;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4000E86")]
        public bool isConsumable;

        [Il2CppDummyDll.FieldOffset(Offset = "0x28")]
        [Il2CppDummyDll.Token(Token = "0x4000E88")]
        public string formattedPrice;

        [Il2CppDummyDll.FieldOffset(Offset = "0x30")]
        [Il2CppDummyDll.Token(Token = "0x4000E89")]
        public decimal price;

        [Il2CppDummyDll.FieldOffset(Offset = "0x40")]
        [Il2CppDummyDll.Token(Token = "0x4000E8A")]
        public string currencyCode;

        internal ProductType productType => isConsumable ? ProductType.Consumable : ProductType.NonConsumable;

        /// <summary>
        /// Scales by one million and truncates toward zero: price 0.99 gives 990000, and 1.2345678
        /// gives 1234567.
        /// </summary>
        internal long priceAmountMicros => (long)(price * 1000000m);

        internal string priceCurrencyCode => currencyCode;

        public IapProduct()
        {
        }

        /// <summary>
        /// A product as the store describes it.
        /// </summary>
        internal IapProduct(Product product, bool salesAPICall)
        {
            id = product.definition.id;
            title = product.metadata.localizedTitle;
            price = product.metadata.localizedPrice;
            currencyCode = product.metadata.isoCurrencyCode;
            // Built from the decimal's string form in the current culture plus the ISO code, so
            // 0.99 and USD give "0.99 USD". isConsumable is not set here and keeps its default of
            // false.
            formattedPrice = price + " " + currencyCode;
        }

        internal string Log()
        {
            return $"{id} \"{title}\" {formattedPrice} consumable={isConsumable}";
        }
    }
}
