using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Unity.Mathematics;

namespace CalveNor.TwoPlayers.Solitaire
{
    /// <summary>
    /// Holds per-aspect camera settings and applies them at Start.
    /// </summary>
    public class CameraAdjuster : MonoBehaviour
    {
        [SerializeField]
        private Camera myCamera;
        
        [SerializeField]
        private float horizontalUnits1080;

        [SerializeField]
        private float horizontalUnits2048;

        [SerializeField]
        private float yOffsetFor4d9;

        [SerializeField]
        private float yOffsetFor3;

        private void Start()
        {
            UpdateCamConfig();
        }

        private void UpdateCamConfig()
        {
            // The screen's shape sets the camera: from a 1080x1920 screen to a 2048x2732 one the units across go from
            // horizontalUnits1080 to horizontalUnits2048, and from a 4:9 screen to a 3:4 one it rises from yOffsetFor4d9 to yOffsetFor3.
            float aspect = (float)Screen.width / Screen.height;
            float units = Mathf.Lerp(horizontalUnits1080, horizontalUnits2048, Mathf.InverseLerp(1080f / 1920f, 2048f / 2732f, aspect));
            myCamera.orthographicSize = units / aspect / 2f;
            Vector3 position = myCamera.transform.position;
            position.y += Mathf.Lerp(yOffsetFor4d9, yOffsetFor3, Mathf.InverseLerp(4f / 9f, 3f / 4f, aspect));
            myCamera.transform.position = position;
        }
    }
}
