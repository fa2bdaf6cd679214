using DG.Tweening;
using CalveNor.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     /// <summary>
     /// One hoop aimed at a single ball. The score area and side colliders are wired in the
     /// inspector.
     /// </summary>
     public class Hoop : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private HoopScoreArea _scoreArea;
          /// <summary>
          /// The left and right rim colliders are separate from the score area trigger.
          /// </summary>
          [SerializeField] private Collider2D _rightCollider;             
          [SerializeField] private Collider2D _leftCollider;              
          /// <summary>
          /// Back and front sprites let the ball be drawn passing inside the ring.
          /// </summary>
          [SerializeField] private SpriteRenderer _spriteBack;
          [SerializeField] private SpriteRenderer _spriteFront;
          [SerializeField] private ParticleSystem _particle;
          
          private BallController _target;
          /// <summary>
          /// Distance used to decide that the ball has passed the hoop without scoring.
          /// </summary>
          private float _missOffset;
          private ControllerFlappyDunk _controller;    
          
          //public gettter only properties
          public BallController Target => _target;
          
          
          //methods
          public void SetTarget(BallController target)
          {
               _target = target;
          }
          
          /// <summary>
          /// Shows the hoop at the round's hoop size in one of the ring colours.
          /// </summary>
          public void Spawn(ControllerFlappyDunk controller)
          {
               _controller = controller;
               _missOffset = controller.HoopsManager.HoopDespawnPosition;
               transform.localScale = Vector3.one * controller.HoopsSize;
               _spriteBack.color = _spriteFront.color = controller.RingColors[Random.Range(0, controller.RingColors.Count)];
               EnableCollision(true);
               gameObject.SetActive(true);
          }
          
          public void Despawn()
          {
               _target = null;
               gameObject.SetActive(false);
          }
          
          /// <summary>
          /// Runs after all Update calls, so it sees the ball's position for the frame.
          /// The hoop comes at its ball at the ball speed; once behind it by the miss offset it
          /// counts as missed.
          /// </summary>
          private void LateUpdate()
          {
               if (_target is null)
               {
                    return;
               }

               Vector3 forward = _target.transform.right;
               transform.position -= forward * (_controller.GetBallSpeed().y * Time.deltaTime);
               if (Vector3.Dot(transform.position - _target.transform.position, forward) < -_missOffset)
               {
                    _controller.HoopsManager.HoopMissed(this);
               }
          }

          /// <summary>
          /// Turns the rim colliders on or off as a group.
          /// </summary>
          public void EnableCollision(bool enabled)
          {
               _leftCollider.enabled = enabled;
               _rightCollider.enabled = enabled;
          }
     }
}
