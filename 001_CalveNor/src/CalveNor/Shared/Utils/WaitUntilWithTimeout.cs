/*
 * Custom yield instruction that keeps a coroutine waiting until a predicate returns true or
 * Time.time passes a deadline, and sets timedOut in the second case.
 */
using System;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
	internal class WaitUntilWithTimeout : CustomYieldInstruction
	{
		public bool timedOut { get; private set; }

		public override bool keepWaiting
		{
			get
			{
				bool waiting = false;
				// The deadline is checked first, so once time is up the predicate is no longer
				// called.
				if (Time.time > this.waitUntil)
				{
					this.timedOut = true;
				}
				else
				{
					waiting = !this.predicate();
				}
				return waiting;
			}
		}

		private float waitUntil;

		private Func<bool> predicate;
	}
}
