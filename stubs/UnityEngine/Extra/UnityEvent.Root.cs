// Stand-in for UnityEngine.Events.UnityEvent<T0, T1>: a two-argument event with runtime and persistent listeners.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[System.Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
		public void Invoke(T0 arg0, T1 arg1) => Call(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
	}
}
