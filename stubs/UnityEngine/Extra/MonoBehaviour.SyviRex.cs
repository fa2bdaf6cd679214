// Stand-in for MonoBehaviour.destroyCancellationToken: a token read after the behaviour was destroyed is cancelled.
using System.Threading;

namespace UnityEngine
{
	public partial class MonoBehaviour
	{
		CancellationTokenSource destroyTokenSource;

		public CancellationToken destroyCancellationToken
		{
			get
			{
				destroyTokenSource ??= new CancellationTokenSource();
				if (destroyed)
					destroyTokenSource.Cancel();
				return destroyTokenSource.Token;
			}
		}
	}
}
