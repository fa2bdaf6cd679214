/*
 * Keeps a nestable lock count: each AddLock raises it, each RemoveLock lowers it, and Locked means
 * the count is above zero; ScopedLockCounted ties one increment to a using block.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell {
    public class ScopedLockCounted : System.IDisposable {
        private LockCounted myLock;
        private bool locked;

        public ScopedLockCounted(LockCounted myLock, bool enforceNotLockedAlready) {
            this.myLock = myLock;
            myLock.AddLock(enforceNotLockedAlready);
            locked = true;
        }

        public void Unlock() {
            myLock.RemoveLock();
            locked = false;
        }
        /// <summary>
        /// Releases only if Unlock was not already called, so an early Unlock followed by disposal
        /// removes one lock, not two.
        /// </summary>
        public void Dispose() {
            if (locked)
                Unlock();
        }
    }

    public class LockCounted {
        private int lockCounter = 0;
        public bool Locked {
            get => lockCounter > 0;
        }
        public int Count => lockCounter;
        /// <summary>
        /// The assert only reports; the counter rises either way.
        /// </summary>
        public void AddLock(bool enforceNotLockedAlready = false) {
            if(enforceNotLockedAlready) {
                Debug.Assert(!Locked);
            }
            ++lockCounter;
        }
        public void RemoveLock() {
            Debug.Assert(Locked);
            --lockCounter;
        }
        public ScopedLockCounted GetScopedLock(bool enforceNotLockedAlready = false) {
            return new ScopedLockCounted(this, enforceNotLockedAlready);
        }
    }
}
