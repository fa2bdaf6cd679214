using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     /// <summary>
     /// Holds the two per-player cameras and exposes them to other scripts through read-only
     /// properties.
     /// </summary>
     public class CamerasManager : MonoBehaviour
     {
          //private constructor Fields

          [SerializeField] private CameraController _player1Camera;
          [SerializeField] private CameraController _player2Camera;

          //public gettter only properties
          public CameraController Player1Camera => _player1Camera;
          public CameraController Player2Camera => _player2Camera;

          //methods
          public void Init(ControllerFlappyDunk controller)
          {
          }
     }
}
