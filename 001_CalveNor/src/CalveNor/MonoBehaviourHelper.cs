using UnityEngine;

namespace CalveNor
{
    /// <summary>
    /// Runs coroutines for code that is no MonoBehaviour, on an object made when first needed.
    /// </summary>
    public class MonoBehaviourHelper : MonoBehaviour
    {
        private static MonoBehaviourHelper runner;

        public static new Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (runner == null)
                runner = new GameObject(nameof(MonoBehaviourHelper)).AddComponent<MonoBehaviourHelper>();
            return ((MonoBehaviour)runner).StartCoroutine(routine);
        }
    }
}
