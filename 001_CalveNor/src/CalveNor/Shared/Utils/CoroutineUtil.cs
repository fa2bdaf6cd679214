/*
 * Helpers for running iterators as Unity coroutines. Try wraps an iterator so that an exception
 * thrown while advancing it is logged and ends the wrapper, instead of propagating into Unity's
 * coroutine runner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
    internal class CoroutineUtil
    {
        internal static IEnumerator Try(IEnumerator enumerator)
        {
            while (true)
            {
                try
                {
                    // C# forbids a yield inside a try that has a catch, so only MoveNext is
                    // guarded and the yield follows it. A nested IEnumerator yielded as Current is
                    // run by Unity outside this guard.
                    if (!enumerator.MoveNext())
                        yield break;
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                    Debug.LogError(ex.StackTrace);
                    yield break;
                }
                yield return enumerator.Current;
            }
        }

        public static Coroutine StartThrowingCoroutine(MonoBehaviour monoBehaviour, IEnumerator enumerator, Action<Exception> done)
        {
            return monoBehaviour.StartCoroutine(RunThrowingIterator(enumerator, done));
        }

        internal static IEnumerator RunThrowingIterator(IEnumerator enumerator, Action<Exception> done)
        {
            yield break;
        }
    }
}
