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
        private TimerExcludingAppPauses timer;

        private int layerMask;

        private float lineAlpha;

        private bool reportedErrorAlready;

        private void Awake() {
            dots = new List<SpriteRenderer>();

            timer = new TimerExcludingAppPauses();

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
            // Centres the object between the two ends, at the line's x.
            transform.position = new Vector3( xPos, ( startY + endY ) / 2 , transform.position.z);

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

            // One dot every ySpacing from the start down to the end, moving down with the clock; dots
            // above maxStartY stay hidden and those near the start fade in.
            int n = Mathf.Max( 0 , (int)( ( startY - endY ) / ySpacing ) );
            while ( dots.Count < n )
                dots.Add( Instantiate( dotPrefab , transform ) );
            while ( dots.Count > n ) {
                Destroy( dots[ dots.Count - 1 ].gameObject );
                dots.RemoveAt( dots.Count - 1 );
            }
            float offset = timer.Seconds * distPerSecond % ySpacing;
            for ( int i = 0 ; i < n ; i++ ) {
                float y = startY - offset - i * ySpacing;
                float fade = Mathf.Clamp01( ( startY - y ) / Mathf.Max( topFadeInOffset , 0.0001f ) );
                dots[ i ].transform.position = new Vector3( xPos , y , transform.position.z );
                dots[ i ].color = new Color( c.r , c.g , c.b , y > maxStartY ? 0f : alpha * lineAlpha * fade );
            }
        }
    }
}
