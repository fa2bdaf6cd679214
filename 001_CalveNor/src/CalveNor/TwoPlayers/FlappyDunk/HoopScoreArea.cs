using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     /// <summary>
     /// Trigger region inside a hoop. It points back to its owning hoop, so a hit on the area can
     /// be mapped to that hoop.
     /// </summary>
     public class HoopScoreArea : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private Hoop _parent;

          //public gettter only properties
          public Hoop Parent => _parent;
     }
}
