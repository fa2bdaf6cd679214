using System;
using System.Collections;
using CalveNor.NPlayers.CardParty.Core;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Hud
{
    /// <summary>
    /// Simple component to hold a the background color that matches the current suit
    /// </summary>
    public class CardPartySuitColorField : MonoBehaviour
    {
        #region Public methods

        /// <summary>
        /// How much time (roughly) this needs to move from one color to the other
        /// </summary>
        public float TotalChangeColorAnimationTime() => _transition.TMax;

        /// <summary>
        /// Change the color and show a suit
        /// </summary>
        public void ShowSuit(CpSuit? suit)
        {
            _currentSuit = suit;
            // Each call starts a new coroutine; overlapping calls all read the latest suit when
            // they fade back in.
            StartCoroutine(ShowSuitSequence());
        }
        #endregion

        /// <summary>
        /// The default colour is read in Start, so a ShowSuit before Start would later restore an
        /// unsaved colour.
        /// </summary>
        private void Start()
        {
            // Save default color
            _defaultColor = _renderer.color;
        }

        /// <summary>
        /// Sequence to change the color
        /// </summary>
        private IEnumerator ShowSuitSequence()
        {
            // Waits for the fade-out to finish so the colour change is hidden.
            yield return new WaitForSeconds(_transition.TweenOut());
            SetCurrentSuitColorAndAppear();
        }

        private void SetCurrentSuitColorAndAppear()
        {
            // Set the color based on the suit
            _renderer.color = _currentSuit != null ? Array.Find(_suitColors, MatchesCurrentSuit).Color : _defaultColor;
            // If no pair matches the suit, Array.Find returns a default struct and the colour
            // becomes all zero.
            _transition.TweenIn();
        }

        private bool MatchesCurrentSuit(SuitColorPair pair) => pair.Suit == _currentSuit;


#pragma warning disable CS0649
        [SerializeField] private SpriteRenderer _renderer;
        [SerializeField] private JTransition _transition;

        [Serializable]
        public struct SuitColorPair
        {
            public CpSuit Suit;
            public Color Color;
        }

        /// <summary>
        /// Should hold one entry per suit; only the first match is used.
        /// </summary>
        [SerializeField] private SuitColorPair[] _suitColors;
#pragma warning restore CS0649

        // Default color.  Saved on <see cref="Start"/>
        private Color _defaultColor;

        // Current suit.  Null means default
        private CpSuit? _currentSuit;
    }
}
