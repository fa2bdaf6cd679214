/*
 * Each frame moves this object to 10 world units along +x from a serialized parent transform.
 */
using UnityEngine;

namespace CalveNor.Shared.Views
{
    public class ShadowBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Transform _parentTransform;

        private void Awake()
        {
            if (_parentTransform == null)
            {
                Debug.LogError("[ShadowBehaviour] Parent transform is not set!");
                // Disabling stops Update, which would otherwise read the null parent.
                enabled = false;
                return;
            }

        }
        private void Update() =>
            transform.position = _parentTransform.position + Vector3.right * 10;
    }
}
