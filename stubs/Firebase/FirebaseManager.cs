// Stand-in for the project's Firebase starter: it checks the dependencies once and tells each listener whether Firebase is ready.
using System;

namespace Firebase
{
	public class FirebaseManager
	{
		public static FirebaseManager instance { get; } = new FirebaseManager();

		private readonly bool ready;

		// The check is over by the time anyone listens, so each listener is told at once.
		public event Action<bool> onFirebaseReady
		{
			add
			{
				value(ready);
			}
			remove
			{
			}
		}

		private FirebaseManager()
		{
			ready = FirebaseApp.CheckAndFixDependenciesAsync().Result == DependencyStatus.Available;
		}
	}
}
