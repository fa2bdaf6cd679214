/*
 * Declares camera sizing settings: a target width, a minimum and maximum aspect, and the last
 * screen width and height. Camera returns null, both size getters return zero, and IsCameraChanged
 * returns false.
 */
namespace CalveNor.Shared.Views {
using UnityEngine;

    /// <summary>
    /// RequireComponent makes Unity add a Camera, and ExecuteInEditMode lets Update run in the
    /// editor.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class GameScaler : MonoBehaviour {
        private Camera m_Camera;
        public float CameraTargetWidth;
        public float MaxCameraAspect;
        public float MinCameraAspect;

        private int m_CurrentScreenWidth;
        private int m_CurrentScreenHeight;

        public Camera Camera { get { return null; } }

        public float CameraHeigth {
            get {
                return 0f;
            }
        }

        public float CameraWidth {
            get {
                return 0f;
            }
        }

        public bool IsCameraChanged {
            get {
                return false;
            }
        }

        private void Update() {
        }

        private void OnValidate() {
        }

        private void OnDrawGizmosSelected() {
        }

        private void FitCamera() {
        }
    }
}
