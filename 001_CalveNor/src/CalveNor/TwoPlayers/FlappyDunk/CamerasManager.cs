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
          /// <summary>
          /// Each camera follows its player's ball from where it stands now; its touch area flaps
          /// that ball until the round ends.
          /// </summary>
          public void Init(ControllerFlappyDunk controller)
          {
               _player1Camera.Init(controller);
               _player2Camera.Init(controller);
               _player1Camera.SetTarget(0, controller.Player1.transform, _player1Camera.transform.position - controller.Player1.transform.position);
               _player2Camera.SetTarget(1, controller.Player2.transform, _player2Camera.transform.position - controller.Player2.transform.position);
               // When the round ends the taps stop.
               controller.OnGameEnd += () =>
               {
                    _player1Camera.TouchArea.enabled = false;
                    _player2Camera.TouchArea.enabled = false;
               };
          }
     }
}
