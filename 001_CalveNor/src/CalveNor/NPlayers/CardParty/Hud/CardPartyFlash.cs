/*
 * Shows a colored flash: it tints every listed image, plays the JTransition's appear animation,
 * schedules the disappearance after ShowTime, and reports the total time the flash takes.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.CardParty.Hud
{
    [RequireComponent(typeof(JTransition))]
    public class CardPartyFlash : MonoBehaviour
    {
        [Tooltip("Time to show the flash excluding appearing and disappearing animations.")]
        public float ShowTime;
        
        public List<Image> ActiveColorImages;
        
        private JTransition _transition;

        /// <summary>
        /// Looks up the required JTransition once and caches it.
        /// </summary>
        public JTransition Transition
        {
            get
            {
                if (_transition == null)
                {
                    _transition = GetComponent<JTransition>();
                }

                return _transition;
            }
        }
        
        public float Flash(Color activeColor)
        {
            foreach (var image in ActiveColorImages)
            {
                image.color = activeColor;
            }

            Transition.Appear();
            
            // Invoke runs PrepareDisappear on this object after ShowTime seconds of scaled game
            // time.
            Invoke(nameof(PrepareDisappear), ShowTime );
            
            // The return value is the sum of the three phases. For example, a ShowTime of 1 with
            // appear 0.25 and disappear 0.5 returns 1.75 seconds.
            return ShowTime + Transition.AppearingTime + Transition.DisappearingTime;
        }

        private void PrepareDisappear()
        {
            Transition.Disappear();
        }
    }
}
