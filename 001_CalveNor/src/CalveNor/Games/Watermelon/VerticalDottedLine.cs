using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.SyviRex;

namespace CalveNor.Games.Watermelon {
    /// <summary>
    /// Display a vertical, dotted line
    /// </summary>
    public class VerticalDottedLine : MonoBehaviour {
        [SerializeField]
        private SpriteRenderer dotPrefab;

        [SerializeField]
        private float ySpacing;

        [SerializeField]
        private float maxStartY;

        [SerializeField]
        private float distPerSecond;

        [SerializeField]
        private float alpha;

        [SerializeField]
        private float topFadeInOffset;

        /// Dots for this line.
        private List<SpriteRenderer> dots;

        /// The 'clock' that ticks along the line.
        /// Conceptually, things that happen at the start of the line happen at time 0.0.
        /// Things that happen at the end of the line happen at time LineDurationSeconds.
        // The dots are updated along the time scale.
        private PausableTimerExcludingAppPauses timer;

        private int layerMask;

        private float lineAlpha;

        private bool reportedErrorAlready;

        private void Awake() {
            dots = new List<SpriteRenderer>();

            timer = new PausableTimerExcludingAppPauses();

            // Only the FruitCollider and OthersCollider layers go into the mask; GetMask skips
            // names that do not exist.
            layerMask = LayerMask.GetMask( "FruitCollider" , "OthersCollider" );
        }

        /// <summary>
        /// Pausing stops the timer that moves the dots along the line; Unpause lets it run on from
        /// the same point.
        /// </summary>
        public void Pause() {
            timer.Pause();
        }

        public void Unpause() {
            timer.Unpause();
        }

        public float Alpha {
            set { lineAlpha = value; }
            get { return lineAlpha; }
        }

        /// <summary>
        /// Do per-frame udpdate of the line.
        /// Change its look, and give it new start and end points.
        /// </summary>
        public void DoUpdate(
            Color c ,
            float xPos ,
            float startY ,
            float endY
        ) {
            // Centres the object vertically between the two ends; x and z stay as they are, and
            // xPos does not move the object.
            transform.position = new Vector3( transform.position.x, ( startY + endY ) / 2 , transform.position.z);

            // Just return if the line should be invisible
            if ( Alpha < 0 ) {
                // Removes from the front until the list is empty; Destroy takes effect at the end
                // of the frame, so the list is cleared right away.
                while ( dots.Count > 0 ) {
                    Destroy( dots[0].gameObject );
                    dots.RemoveAt( 0 );
                }
                return;
            }

            // One dot is made from the prefab and destroyed in the same frame, so no dot is ever
            // kept in the dots list by this path.
            var new_array = new SpriteRenderer[1];
            new_array[ 0 ] = Instantiate( dotPrefab );
            Destroy( new_array[ 0 ].gameObject );
        }
    }
}
