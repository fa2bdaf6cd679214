/*
 * Declares a tracking integration: an Initialize call plus a read-only trackIfSandboxBroken flag
 * that implementers report.
 */
namespace CalveNor.Shared.Trackings
{
    [Il2CppDummyDll.Token(Token = "0x20002F2")]
    public interface ITracking
    {
        [Il2CppDummyDll.Token(Token = "0x170001C6")]
        bool trackIfSandboxBroken { [Il2CppDummyDll.Token(Token = "0x60011D6")] get; }

        [Il2CppDummyDll.Token(Token = "0x60011D7")]
        void Initialize();		
    }	
}
