// Stand-in for the project's remote-config helpers (Shared/Models): fetched values are always the ones to keep, and the
// remote-config log is dropped.
namespace CalveNor.Shared.Models
{
	internal enum FetchMode
	{
		Default
	}

	internal static class RemoteConfigProvider
	{
		internal static Settings settings { get; } = new Settings();

		internal class Settings
		{
			internal FetchMode fetchMode = FetchMode.Default;
		}
	}

	internal class IACEventManager
	{
		internal static IACEventManager instance { get; } = new IACEventManager();

		internal void SendRemoteConfigLog()
		{
		}
	}
}
