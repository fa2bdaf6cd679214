/*
 * Copies the world position of the assigned transform onto this object every frame; with no
 * transform assigned, the object stays where it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.SyviRex
{
    public class ShadowPositioner : MonoBehaviour
    {
        [SerializeField]
        private Transform _parentTransform;

        private void Awake()
        {
        }

        private void Update()
        {
            UpdateShadowPosition();
        }

        public void UpdateShadowPosition()
        {
            if (_parentTransform == null)
            {
                return;
            }
            transform.position = _parentTransform.position;
        }
    }
}
