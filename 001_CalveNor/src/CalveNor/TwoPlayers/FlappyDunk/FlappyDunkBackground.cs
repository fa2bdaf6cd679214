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
               _collider = GetComponent<BoxCollider2D>();
               _width = _collider.size.x;
          }
          
          /// <summary>
          /// Background movement belongs to the physics step rather than to frame updates.
          /// It slides back at the parallax speed and, a whole width gone, steps forward two widths
          /// (the next of the two tiles).
          /// </summary>
          private void FixedUpdate()
          {
               transform.localPosition += Vector3.left * (_parallaxFactor * Time.fixedDeltaTime);
               if (transform.localPosition.x <= -_width)
                    transform.localPosition += new Vector3(2f * _width, 0f, 0f);
          }
     }
}
