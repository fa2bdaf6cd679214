using DG.Tweening;
using CalveNor.Games2D;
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
          }
          
          public void Spawn(ControllerFlappyDunk controller)
          {
          }
          
          public void Despawn()
          {
          }
          
          /// <summary>
          /// Runs after all Update calls, so it sees the ball's position for the frame.
          /// </summary>
          private void LateUpdate()
          {
          }

          /// <summary>
          /// Turns the rim colliders on or off as a group.
          /// </summary>
          public void EnableCollision(bool enabled)
          {
          }
     }
}
