using System;
using UnityEngine;

namespace CalveNor.NPlayers.PingPong{
    public class OmbraPallina : MonoBehaviour {
        public Transform target;
        public float modificatoreAltezza;
        public float coordinataYSuolo;

        public float riduzioneScala;
        
        private float altezzaPallinaDalSuolo;
        private Vector3 scalaIniziale;
        
        private void Start() {
            scalaIniziale = transform.localScale;
        }

        /// <summary>
        /// Runs after Update so the shadow follows the ball's position for this frame.
        /// </summary>
        private void LateUpdate() {
            Vector3 targetPosition = target.position;
            Vector3 minSize = new Vector3(0.08f, 0.08f, 0.08f);
            Vector3 maxSize = scalaIniziale;
            // While the ball is below zero height the shadow keeps its last position and scale.
            if (targetPosition.y < 0) {
            } else {
                transform.position = new Vector3(target.position.x, coordinataYSuolo, transform.position.z);
                // Blends from the initial scale toward a 0.08 minimum by height times both
                // factors; e.g. a product of 0.25 gives 0.25 of the initial scale plus 0.75 of the
                // minimum. Products above 1 push the scale past the initial size.
                transform.localScale =  Mathf.Abs(transform.position.y - target.position.y) * modificatoreAltezza * riduzioneScala * maxSize + (1 - (Math.Abs(transform.position.y - target.position.y) * modificatoreAltezza * riduzioneScala)) * minSize;
            }
            
        }
    }
}
