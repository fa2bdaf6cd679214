// Stand-in for the Firebase app: the dependency check completes at once with every dependency available.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableOther
	}

	public static class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}
