using DG.Tweening;
using CalveNor.NPlayers.CardParty.Core;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.CardParty.Hud
{
    /// Widget for when we select the new color after playing an AS
    [RequireComponent(typeof(JTransition))]
    public class CardPartySelectColorWidget : MonoBehaviour
    {
        /// Display it and allow user interaction.
        public void Show() => _transition.TweenIn();

        private void Awake() => Initialize();

        /// Make it go away and return its exit animation duration.
        /// <paramref name="selectedSuit"/> is the current suit
        public float Hide(CpSuit? selectedSuit = null, CpPlayDirection playDirection = CpPlayDirection.Forwards)
        {
            // Both parameters are ignored; only the exit duration from the transition is returned.
            return _transition.TweenOut();
        }

        /// <summary>
        /// Awake calls Initialize, so the transition, colour and image arrays are set before use;
        /// the tween helpers below need it first.
        /// </summary>
        void Initialize()
        {
            _transition = GetComponent<JTransition>();
            // Captures the editor-set colours before any reset to white, so tweens can restore
            // them; order must match the index constants below.
            _topColors = new[] { _blueButton.color, _greenButton.color, _redButton.color, _yellowButton.color };
            _botColors = new[]
                { _blueButtonBot.color, _greenButtonBot.color, _redButtonBot.color, _yellowButtonBot.color };
            // Same blue, green, red, yellow order as the colour arrays, so one index picks
            // matching image and colour.
            _topImages = new[] { _blueButton, _greenButton, _redButton, _yellowButton };
            _botImages = new[] { _blueButtonBot, _greenButtonBot, _redButtonBot, _yellowButtonBot };
        }

        /// <summary>
        /// Whitens both halves of the blue button so the tweens below can fade them back to their
        /// saved colours.
        /// </summary>
        private void ResetBlueButtonColors() => _blueButton.color = _blueButtonBot.color = Color.white;
        private void TweenBlueTopColor() => _blueButton.DOColor(_topColors[BlueIdx], _colorTweenDuration);
        private void TweenBlueBotColor() => _blueButtonBot.DOColor(_botColors[BlueIdx], _colorTweenDuration);

#pragma warning disable CS0649

        [SerializeField]
        private Image _redButton;

        [SerializeField]
        private Image _redButtonBot;

        [SerializeField]
        private Image _greenButton;

        [SerializeField]
        private Image _greenButtonBot;

        [SerializeField]
        private Image _blueButton;

        [SerializeField]
        private Image _blueButtonBot;

        [SerializeField]
        private Image _yellowButton;

        [SerializeField]
        private Image _yellowButtonBot;

        [SerializeField]
        private float _colorTweenDuration;

        [SerializeField]
        private float _buttonSequenceDelay;

        [SerializeField]
        private GameObject _selectColorFx;

        [SerializeField]
        private float _colorFxDuration;

        private JTransition _transition;

#pragma warning restore CS0649

        /// <summary>
        /// Indices into the four parallel arrays; changing one means reordering every array built
        /// in Initialize.
        /// </summary>
        private const int BlueIdx = 0;
        private const int GreenIdx = 1;
        private const int RedIdx = 2;
        private const int YellowIdx = 3;
        private const int NColors = 4;

        private Color[] _topColors;
        private Color[] _botColors;

        private Image[] _topImages;
        private Image[] _botImages;
    }
}
