using UnityEngine;

#pragma warning disable 0649

namespace CalveNor.Shared {
    public class KeepInSafeArea : MonoBehaviour {
        [SerializeField]
        private bool iOSTightMode = true;

        private RectTransform rectTransform;

        private Rect lastSafeArea;

        internal void Awake() {
            rectTransform = GetComponent<RectTransform>();

#if !UNITY_EDITOR
            Destroy(this);
#endif
        }

        internal void Start() {
            CheckSafeArea();
        }

        internal void Update() {
            CheckSafeArea();
        }

        private void CheckSafeArea() {
        }

        private void ApplySafeArea(Rect safeArea) {
        }
    }
}
