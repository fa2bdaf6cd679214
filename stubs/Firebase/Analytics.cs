// Stand-in for Firebase Analytics: calls are accepted and dropped.
namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void SetUserProperty(string name, string property)
		{
		}
	}
}
