/*
 * Drives a difficulty slider for a game popup. It chooses between a default and an extra-hard
 * slider setup and recolors the UI as the value moves. UpdateGameInfo picks the active setup and
 * the slider range. HandleTouch turns a drag that starts on the handle into a slider value each
 * frame, and OnSliderChangedInternal records that value, publishes DifficultySelected and replays
 * the emoji clip. Update redraws the handle position, text rotation, and sprite, text and image
 * colors only while sliderPosNeedsUpdate is set, then clears it; the colors are blended between
 * per-difficulty palettes through _changeColorsCurve.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

using CalveNor.OfflineGames.Game;
using CalveNor.Shared.ObvaLix;
using NaughtyAttributes;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;

namespace CalveNor.OfflineGames.Popups
{
    public class GameDifficultySlider : MonoBehaviour
    {
        [Header("References"), SerializeField]
        private SliderSettings defaultSlider;
        [SerializeField] private SliderSettings extraHardSlider;
        /// <summary>
        /// Tinted with the difficulty color on each redraw; the Black list gets the same color at
        /// half strength, and the Shadow list gets the shadow palette.
        /// </summary>
        [SerializeField, Space] private List<Image> _imagesToColor;
        [SerializeField] private List<Image> _imagesToColorBlack;
        [SerializeField] private List<Image> _imagesToColorShadow;
        /// <summary>
        /// Invoked only for non-internal value changes, after DifficultySelected has been updated.
        /// </summary>
        [SerializeField] private UnityEvent onSliderChanged;

        /// <summary>
        /// Blend endpoints for GetColorBySliderValue: Easy to Medium below 2, Medium to Hard above
        /// 2, and Hard to ExtraHard above 3 when the extra-hard slider is shown.
        /// </summary>
        [SerializeField, Header("Colors")] private Color _colorEasy;
        [SerializeField] private Color _colorMedium;
        [SerializeField] private Color _colorHard;
        [SerializeField] private Color _colorExtraHard;

        [SerializeField] private Color _colorShadowEasy;
        [SerializeField] private Color _colorShadowMedium;
        [SerializeField] private Color _colorShadowHard;
        [SerializeField] private Color _colorShadowExtraHard;

        [SerializeField, Header("Animations")] private float _sliderVelocityLerp;
        [SerializeField] private AnimationCurve _changeColorsCurve;
        /// <summary>
        /// Used only for the extra-hard setup: its value at the slider position becomes the grey
        /// level of every text.
        /// </summary>
        [SerializeField] private AnimationCurve textExtraHardAlphaCurve;

        private float _sliderTargetValue;
        private bool _sliderIsPressed;
        private bool _updateSliderAnimation;
        private Model model;
        private string difficultyKey;
        private bool ignoreRestThisTouch;
        /// <summary>
        /// Selects extraHardSlider over defaultSlider in Settings; UpdateGameInfo sets it before
        /// any range is assigned.
        /// </summary>
        private bool showExtraHard;
        private float? lastSetSliderValue;
        /// <summary>
        /// Dirty flag read by Update; UpdateGameInfo, OnEnable and OnSliderChangedInternal set it
        /// so the visuals are redrawn once per change rather than every frame.
        /// </summary>
        private bool sliderPosNeedsUpdate;
        /// <summary>
        /// The slider position that all visuals are drawn from; HandleTouch and
        /// OnSliderChangedInternal write it.
        /// </summary>
        private float lastSliderValue;
        public Difficulty DifficultySelected { get; private set; }

        /// <summary>
        /// The extra-hard setup is used whenever showExtraHard is set; Slider, SliderRect and every
        /// Settings access in this class follow that choice.
        /// </summary>
        private SliderSettings Settings
        {
            get
            {
                return showExtraHard ? extraHardSlider : defaultSlider;
            }
        }
        private RectTransform SliderRect
        {
            get
            {
                // Prefers the explicit bounds rect so that tapping within it can move the slider;
                // without one, the slider's own RectTransform is used.
                if (Settings.sliderRect) return Settings.sliderRect;
                return Settings.slider.GetComponent<RectTransform>();
            }
        }
        private Slider Slider { get { return Settings.slider; } }

        public void UpdateGameInfo(GameInfo gameInfo, bool showExtraHard)
        {
            // Stored first because Slider and Settings below depend on it.
            this.showExtraHard = showExtraHard;
            difficultyKey = gameInfo.difficultyKey;
            Slider.minValue = (float)Difficulty.Easy;
            // The range always starts at Easy; it ends at ExtraHard only when the extra-hard
            // slider is shown, and otherwise at Hard.
            if (showExtraHard)
            {
                Slider.maxValue = (float)Difficulty.ExtraHard;
            }
            else
            {
                Slider.maxValue = (float)Difficulty.Hard;
            }
            sliderPosNeedsUpdate = true;
            // The default slider stays active in both modes; the extra-hard one is shown only when
            // requested.
            defaultSlider.SetActive(true);
            extraHardSlider.SetActive(showExtraHard);
        }

        private float GetSliderTargetValue(Difficulty diff)
        {
            return ((float)diff);
        }

        private void SetSliderTargetValue(Difficulty diff)
        {
            _sliderTargetValue = GetSliderTargetValue(diff);
        }

        private void Start()
        {
            SetSliderTargetValue(Settings.slider.Diff());
        }

        private void OnEnable()
        {
            sliderPosNeedsUpdate = true;
            // Rebuilds the emoji clip each time the object is enabled, so a clip named
            // emojiAnimation exists before OnSliderChangedInternal plays it.
            Settings.SetupEmojiAnimation();
        }

        private void HandleTouch()
        {
            // don't update the slider position if we're touching another canvas
            if (Input.GetMouseButton(0) && !ignoreRestThisTouch)
            {
                // check if input is over the slider handle
                if (!_sliderIsPressed)
                {
                    // On held frames before the slider's press event has fired, a touch that is
                    // not inside the handle (child index 1 of the slider) marks the whole touch as
                    // ignored; only OnSliderReleased clears that mark.
                    var handle = Settings.slider.transform.GetChild(1).GetComponent<RectTransform>();
                    bool isInHandle = RectTransformUtility.RectangleContainsScreenPoint(handle, Input.mousePosition);
                    ignoreRestThisTouch = !isInHandle;
                }

                if (!ignoreRestThisTouch)
                {
                    var rect = SliderRect;

                    // The rect's left and right edges in world x, taken from its local origin and
                    // its local width; the pointer's screen x is clamped between them.
                    var min = rect.TransformPoint(Vector3.zero).x;
                    var max = rect.TransformPoint(new Vector3(rect.sizeDelta.x, 0, 0)).x;

                    var difference = max - min;
                    var currentValue = Mathf.Clamp(Input.mousePosition.x, min, max);

                    // convert value to difficulty level
                    var d = (((currentValue - min) / difference) * Slider.maxValue);

                    // Example: with edges at 100 and 500 and the pointer at 300, the fraction is
                    // 0.5, and times maxValue 3 gives 1.5; the left edge maps to 0 and the right
                    // edge to maxValue.
                    Slider.value = d;
                    lastSliderValue = d;
                    // Clearing lastSetSliderValue marks this value as coming from the drag rather
                    // than from OnSliderChangedInternal.
                    lastSetSliderValue = null;
                }
            }
        }

        void Update()
        {
            // Touch handling runs every frame; the redraw below runs only when flagged.
            HandleTouch();
            if (sliderPosNeedsUpdate)
            {
                Rect rect = SliderRect.rect;
                float width = rect.width;
                // The handle's x offset scales with the value's share of maxValue: width 300,
                // value 2 and max 3 put the handle 200 units in.
                float sliderOffset = width * lastSliderValue / Slider.maxValue;
                Vector3 position = new Vector3(sliderOffset, 0, 0);
                Settings.sliderHandleScale.SetPosition(position);

                if (Settings.textRotationContainer != null)
                {
                    // One full turn spans the whole range; for example, value 1.5 of max 3 turns
                    // the container 180 degrees.
                    Settings.textRotationContainer.localEulerAngles = new Vector3(
                        0,
                        0,
                        360f * lastSliderValue / Slider.maxValue
                    );
                }

                if (Settings.spritesToColor != null)
                {
                    foreach (var sprite in Settings.spritesToColor)
                    {
                        if (sprite != null)
                        {
                            var color = GetColorBySliderValue(lastSliderValue);
                            sprite.color = color;
                        }
                    }
                }

                if (Settings.texts != null)
                {
                    // Extra-hard mode replaces each text color with an opaque grey from
                    // textExtraHardAlphaCurve. Otherwise only alpha changes: each text uses the
                    // curve at its own index and is skipped when no curve exists for it.
                    if (showExtraHard)
                    {
                        var value = textExtraHardAlphaCurve.Evaluate(lastSliderValue);
                        var color = new Color(value, value, value);
                        foreach (var text in Settings.texts)
                        {
                            if (text != null)
                            {
                                text.color = color;
                            }
                        }
                    }
                    else if (Settings.textAlphaCurves != null)
                    {
                        for (var i = 0; i < Settings.texts.Length; ++i)
                        {
                            var text = Settings.texts[i];
                            if (text == null) continue;
                            if (i >= Settings.textAlphaCurves.Length) continue;
                            var curve = Settings.textAlphaCurves[i];
                            if (curve == null) continue;
                            var alpha = curve.Evaluate(lastSliderValue);
                            Color color = text.color;
                            color = new Color(
                                color.r,
                                color.g,
                                color.b,
                                alpha
                            );
                            text.color = color;
                        }
                    }
                }
                if (_imagesToColor != null)
                {
                    foreach (var image in _imagesToColor)
                    {
                        if (image != null)
                        {
                            var color = GetColorBySliderValue(lastSliderValue);
                            image.color = color;
                        }
                    }
                }

                if (_imagesToColorBlack != null)
                {
                    foreach (var image in _imagesToColorBlack)
                    {
                        if (image != null)
                        {
                            // Same blend at half strength; multiplying a Unity Color by 0.5 also
                            // halves its alpha.
                            var colorDarker = GetColorBySliderValue(lastSliderValue, true);
                            image.color = colorDarker;
                        }
                    }
                }

                if (_imagesToColorShadow != null)
                {
                    foreach (var image in _imagesToColorShadow)
                    {
                        if (image != null)
                        {
                            var colorShadow = GetShadowColorBySliderValue(lastSliderValue);
                            image.color = colorShadow;
                        }
                    }
                }

                // Cleared last, so the next redraw waits for another change.
                sliderPosNeedsUpdate = false;
            }
        }

        /// <summary>
        /// Picks two palette colors and a curve position from the value, then lerps between the
        /// colors by _changeColorsCurve at that position. Below 2 it blends Easy to Medium at value
        /// - 1 (1.25 gives 0.25); exactly 2 gives plain Medium. Above 2 it blends Medium to Hard at
        /// value - 2 (2.4 gives 0.4); above 3 in extra-hard mode it blends Hard to ExtraHard at
        /// value / maxValue (3.5 of 4 gives 0.875).
        /// </summary>
        private Color GetColorBySliderValue(float sliderValue, bool darkenColor = false)
        {
            var colorStart = _colorEasy;

            var colorEnd = _colorMedium;
            var curvePos = 0f;

            //check between 1.5 and 2 easy to medium
            if (Mathf.Approximately(sliderValue, 1.5f))
            {
                colorStart = _colorEasy;
                colorEnd = _colorMedium;
                curvePos = 0.5f;
            }
            else if (Mathf.Approximately(sliderValue, 2f))
            {
                colorStart = _colorMedium;
                colorEnd = _colorMedium;
            }
            else if (sliderValue > 2f)
            {
                colorStart = _colorMedium;
                colorEnd = _colorHard;
                curvePos = sliderValue - 2f;

                if (showExtraHard)
                {
                    if (sliderValue > 3)
                    {
                        colorStart = _colorHard;
                        colorEnd = _colorExtraHard;
                        curvePos = sliderValue / Slider.maxValue;
                    }
                }
            }
            else
            {
                curvePos = sliderValue - 1f;
            }

            var curveValue = _changeColorsCurve.Evaluate(curvePos);
            var currentColor = Color.Lerp(colorStart, colorEnd, curveValue);
            var currentColorDarker = darkenColor ? currentColor * 0.5f : currentColor;

            return currentColorDarker;
        }

        /// <summary>
        /// Same branch rules as GetColorBySliderValue, applied to the shadow palette; the callers
        /// here never pass darkenColor.
        /// </summary>
        private Color GetShadowColorBySliderValue(float sliderValue, bool darkenColor = false)
        {
            var colorStart = _colorShadowEasy;

            var colorEnd = _colorShadowMedium;
            var curvePos = 0f;

            //check between 1.5 and 2 easy to medium
            if (Mathf.Approximately(sliderValue, 1.5f))
            {
                colorStart = _colorShadowEasy;
                colorEnd = _colorShadowMedium;
                curvePos = 0.5f;
            }
            else if (Mathf.Approximately(sliderValue, 2f))
            {
                colorStart = _colorShadowMedium;
                colorEnd = _colorShadowMedium;
            }
            else if (sliderValue > 2f)
            {
                colorStart = _colorShadowMedium;
                colorEnd = _colorShadowHard;
                curvePos = sliderValue - 2f;

                if (showExtraHard)
                {
                    if (sliderValue > 3)
                    {
                        colorStart = _colorShadowHard;
                        colorEnd = _colorShadowExtraHard;
                        curvePos = sliderValue / Slider.maxValue;
                    }
                }
            }
            else
            {
                curvePos = sliderValue - 1f;
            }

            var curveValue = _changeColorsCurve.Evaluate(curvePos);
            var currentColor = Color.Lerp(colorStart, colorEnd, curveValue);
            var currentColorDarker = darkenColor ? currentColor * 0.5f : currentColor;

            return currentColorDarker;
        }

        // called from event trigger on the slider, so we know when it's pressed/ dragged
        public void OnSliderPressed()
        {
            _sliderIsPressed = true;
        }

        public void OnSliderReleased()
        {
            // Releasing also clears ignoreRestThisTouch, so the next touch is tested against the
            // handle again.
            _sliderIsPressed = false;
            ignoreRestThisTouch = false;
        }

        /// <summary>
        /// Entry point for the slider's value-changed event; it is always treated as a user change.
        /// </summary>
        public void OnSliderChanged(float sliderValue)
        {
            OnSliderChangedInternal(sliderValue, false);
        }

        public void OnSliderChangedInternal(float sliderValue, bool isInternalCall)
        {
            // Values above the range are pulled back to maxValue and written back to the slider as
            // well.
            if (sliderValue > Slider.maxValue)
            {
                sliderValue = (float)Slider.maxValue;
                Slider.value = sliderValue;
            }

            lastSliderValue = sliderValue;
            lastSetSliderValue = sliderValue;
            sliderPosNeedsUpdate = true;

            if (!isInternalCall)
            {
                // The enum cast truncates the float toward zero, so 2.7 selects the difficulty
                // whose value is 2.
                DifficultySelected = (Difficulty)sliderValue;
                onSliderChanged.Invoke();
            }
            // Restarts the emoji clip from its beginning; this relies on SetupEmojiAnimation
            // having added a clip under this name.
            Settings.emojiAnimation["emojiAnimation"].time = 0;
            Settings.emojiAnimation.Play("emojiAnimation");
        }

        /// <summary>
        /// One slider layout with its handle, animation, texts and sprites; the component holds one
        /// for the default mode and one for extra-hard.
        /// </summary>
        [Serializable]
        public class SliderSettings
        {
            public Slider slider;
            [Tooltip("This defines the bounds, as used by the code to also allow tap-down to jump to where tapped.")]
            public RectTransform sliderRect;

            public Scala sliderHandleScale;
            public Animation emojiAnimation;
            public Transform textRotationContainer;
            public List<SpriteRenderer> spritesToColor;
            public TMP_Text[] texts;
            [Tooltip("Not used in extra-hard")]
            public AnimationCurve[] textAlphaCurves;
            // For performance reason, remember the animation name so as to avoid creating new strings every frame

            public void SetActive(bool active)
            {
                slider.gameObject.SetActive(active);
            }

            /// <summary>
            /// Looks up the state by the fixed clip name, so it is valid only once a clip with that
            /// name is present.
            /// </summary>
            public AnimationState AnimationState
            {
                get
                {
                    return emojiAnimation["emojiAnimation"];
                }
            }

            private string emojiAnimationName = "emojiAnimation";

            /// <summary>
            /// Does nothing when no Animation is assigned. Otherwise it removes at most one
            /// existing clip whose name starts with emojiAnimation, stopping right after the
            /// removal. It then adds a new empty legacy clip under that name.
            /// </summary>
            public void SetupEmojiAnimation()
            {
                if (emojiAnimation == null) return;
                foreach (AnimationState state in emojiAnimation)
                {
                    var clip = state.clip;
                    if (clip.name.StartsWith("emojiAnimation"))
                    {
                        emojiAnimation.RemoveClip(clip);
                        break;
                    }
                }
                var emojiAnimationName = this.emojiAnimationName;
                AnimationClip newClip = new AnimationClip { name = emojiAnimationName };
                newClip.legacy = true;
                emojiAnimation.AddClip(newClip, emojiAnimationName);
                var newState = emojiAnimation[emojiAnimationName];
                newState.time = AnimationState.time;
            }
        }
    }
}
