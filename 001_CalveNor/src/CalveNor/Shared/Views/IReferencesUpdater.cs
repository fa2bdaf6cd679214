/*
 * Declares one parameterless UpdateReferences call, for implementers to refresh their references.
 */
namespace CalveNor.Shared.Views
{
    [Il2CppDummyDll.Token(Token = "0x20002B8")]
    public interface IReferencesUpdater
    {
        [Il2CppDummyDll.Token(Token = "0x6001068")]
        void UpdateReferences();
    }
}
