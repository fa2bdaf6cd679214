/*
 * Generic base that gives each derived view type T its own static instance, set in Awake. The last
 * one to awake wins, and OnDestroy clears the instance only if it still points to this object.
 */
using UnityEngine;

namespace CalveNor.Shared.Views
{
    public abstract class SingletonBaseView<T> : MonoBehaviour where T : SingletonBaseView<T>
    {
        private static T _instance;

        internal static T instance
        {
            get
            {
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        internal virtual void Awake()
        {
            instance = (T)this;
        }

        internal virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
