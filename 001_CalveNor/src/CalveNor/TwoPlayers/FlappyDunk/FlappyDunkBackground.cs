using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     /// <summary>
     /// Background that scrolls with a parallax factor. It keeps its collider and width in fields.
     /// </summary>
     public class FlappyDunkBackground : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private float _parallaxFactor;
          
          private BoxCollider2D _collider;
          private float _width;
          
          //methods
          public void Start()
          {
          }
          
          /// <summary>
          /// Background movement belongs to the physics step rather than to frame updates.
          /// </summary>
          private void FixedUpdate()
          {
          }
     }
}
