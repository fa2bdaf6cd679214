/*
 * Tracks numbered locks as bits in a BitArray64, and lets ScopedLockMulti hold one lock for the
 * span of a using block. Lock index i is stored at bit i + 1. A ScopedLockMulti sets its bit in
 * the constructor and clears it on the first Unlock or Dispose.
 */
using System;
using UnityEngine;

#nullable enable

namespace CalveNor.SyviRex
{
    // note: supports up to 63 locks
    public class LockMulti
    {
        /// <summary>
        /// The setter throws, so Locked is read-only in practice; the state changes only through
        /// AddLock and RemoveLock.
        /// </summary>
        public bool Locked { get { return lockArr.Locked; } set => throw new Exception(); }
        /// <summary>
        /// When lockArr reports locked, the count is lockArr.Count minus one; otherwise it is 0.
        /// </summary>
        public int Count { get { return lockArr.Locked ? lockArr.Count - 1 : 0; } }

        public bool IsIndexLocked(int index) { return lockArr.Get(index + 1); }

        public void AddLock(int index)
        {
            lockArr.Set(index + 1, true);
        }

        public void RemoveLock(int index)
        {
            lockArr.Set(index + 1, false);
        }
        
        public ScopedLockMulti GetScopedLock(int index = 0)
        {
            // The assertion flags an index that is already held. Debug.Assert only logs, so
            // execution continues.
            Debug.Assert(!IsIndexLocked(index));
            return new ScopedLockMulti(this, index);
        }
        public BitArray64 lockArr = new BitArray64();
    }

    public class ScopedLockMulti : IDisposable
    {
        private LockMulti myLock;
		private bool locked;
        private int index;

        public ScopedLockMulti(LockMulti myLock, int index)
        {
            this.myLock = myLock;
            this.index = index;
            myLock.AddLock(index);
            locked = true;
        }

        public void Unlock()
		{
			// The locked flag makes repeated Unlock or Dispose calls clear the bit only once. A
			// second Dispose therefore cannot release a lock that another holder took on the same
			// index.
			if(locked)
			{
				Debug.Assert(myLock != null);
                myLock.RemoveLock(index);
				locked = false;
			}
		}

        // Implement IDisposable.
        public void Dispose()
        {
            Unlock();
        }
    }
}
