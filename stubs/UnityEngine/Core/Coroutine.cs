// Stand-in for UnityEngine's coroutines and yield instructions, run by the stand-in player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction
	{
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly MonoBehaviour owner;
		internal readonly IEnumerator Routine;
		internal bool done;
		float resumeAt = -1f;
		bool realtime;
		object waitingFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			Routine = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Waits(object kind)
		{
			if (done)
				return false;
			if (waitingFor is WaitForEndOfFrame || waitingFor is WaitForFixedUpdate)
				return waitingFor.GetType() == (Type)kind;
			if ((Type)kind != typeof(void))
				return false;
			if (resumeAt >= 0f)
				return (realtime ? Time.realtimeSinceStartup : Time.time) >= resumeAt;
			if (waitingFor is Coroutine c)
				return c.done;
			if (waitingFor is AsyncOperation op)
				return op.isDone;
			return true;
		}

		internal void Step()
		{
			resumeAt = -1f;
			waitingFor = null;
			while (!done)
			{
				if (owner.destroyed)
				{
					Stop();
					return;
				}
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
					return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Stop();
						return;
					}
					if (top is CustomYieldInstruction)
						continue;
					continue;
				}
				object current = top.Current;
				switch (current)
				{
					case null:
						return;
					case WaitForSeconds w:
						resumeAt = Time.time + w.seconds;
						realtime = false;
						return;
					case WaitForSecondsRealtime r:
						resumeAt = Time.realtimeSinceStartup + r.waitTime;
						realtime = true;
						return;
					case CustomYieldInstruction custom:
						if (custom.keepWaiting)
						{
							stack.Push(custom);
							return;
						}
						continue;
					case Coroutine c:
						if (c.done)
							continue;
						waitingFor = c;
						return;
					case AsyncOperation op:
						if (op.isDone)
							continue;
						waitingFor = op;
						return;
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					default:
						waitingFor = current;
						return;
				}
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		float until = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (until < 0f)
					until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < until)
					return true;
				until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => predicate();
	}

	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			progress = 1f;
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
