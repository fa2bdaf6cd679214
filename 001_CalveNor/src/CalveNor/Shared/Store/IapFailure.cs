/*
 * Purchase failure reasons numbered from zero in order: five PascalCase members, then six
 * upper-case ones from CONTROLLER_NULL to RECEIPT_ERROR. Deferred is zero, so a field that is
 * never set reads as Deferred.
 */
namespace CalveNor.Shared.Store
{
    [Il2CppDummyDll.Token(Token = "0x20002FD")]
    enum IapFailure
    {
        [Il2CppDummyDll.Token(Token = "0x4000E80")]
        Deferred,
        [Il2CppDummyDll.Token(Token = "0x4000E81")]
        Other,
        [Il2CppDummyDll.Token(Token = "0x4000E82")]
        PurchasingUnavailable,
        [Il2CppDummyDll.Token(Token = "0x4000E83")]
        SignatureInvalid,
        [Il2CppDummyDll.Token(Token = "0x4000E84")]
        UserCancelled,
        CONTROLLER_NULL,
        VERIFY_ERROR,
        NOT_INITIALIZED,
        INVALID_PRODUCT_ID,
        UN_AVAILABLE_PRODUCT,
        RECEIPT_ERROR
    }
}
