/*
 * Two UI cells for a letter game. Key is a letter button whose pointer down, drag and up events go
 * to an optional keyboard; its look comes from a normal, selected or disabled style, and SetState
 * tweens its colors to show a letter's result. Tile is a cell holding one letter, where a space
 * marks an empty cell; its fill color and outline follow its TileState. Both read their result
 * colors from the shared CalculationVariableManager instance.
 */
using DG.Tweening;
using System;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CalveNor.Games.Wordfinder
{
    /// <summary>
    /// Each pointer handler uses a null-conditional call, so a key with no keyboard assigned
    /// ignores touches.
    /// </summary>
    public class Key : KeyBase, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public LetterState letterState{
            get;
            private set;
        }

        public char letter;
        public LetterState normalState;
        public LetterState selectedState;
        public LetterState disabledState;
        // Where the key sits around the circle; a shuffle swaps these between keys.
        public Vector2 relativeStartPosition;
        public Vector2 homePosition;
        public Keyboard keyboard;
        private KeyState keyState;
        /// <summary>
        /// Cleared whenever state is assigned, so a key that is disabled and later re-enabled comes
        /// back unselected.
        /// </summary>
        private bool isSelected;

        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// Normal or disabled; a disabled key can't be selected.
        /// </summary>
        public KeyState state{
            get => keyState;
            set{
                keyState = value;
                isSelected = false;
                ShowLook();
            }
        }

        public void SetSelected(bool selected){
            isSelected = selected;
            ShowLook();
        }

        private void ShowLook(){
            // Disabled wins over selected, and selected wins over normal, so a disabled key never
            // shows the selected look.
            LetterState look = keyState == KeyState.Disabled ? disabledState : isSelected ? selectedState : normalState;
            fill.color = look.fillColor;
            text.color = look.textColor;
        }

        // A touch counts on the key within its own size.
        public bool Contains(Vector2 worldPos){
            // The hit area is a circle of radius half the width. With a width of 100, a touch
            // within 50 units of the center counts, but the rect's corners do not.
            return Vector2.Distance(worldPos, GetCenterPos()) <= rectTransform.rect.width / 2f;
        }

        public void OnPointerDown(PointerEventData eventData) => keyboard?.OnTouchBegan(this);

        /// <summary>
        /// A drag passes only the pointer position, so the keyboard decides which key is under the
        /// finger.
        /// </summary>
        public void OnDrag(PointerEventData eventData) => keyboard?.OnTouchMoved(eventData.position);

        public void OnPointerUp(PointerEventData eventData) => keyboard?.OnTouchEnded(this);

        [SerializeField]
        private Image fill;

        [SerializeField]
        public TextMeshProUGUI text;

        private Color textColor;

        private bool startStateSaved;
        private Color startColor;
        private Color startTextColor;

        public Vector2 GetCenterPos(){
            return rectTransform.transform.position;
        }

        public void SetKey(char c){
            // Clearing the flag makes the next SetState capture the key's current colors as the
            // new baseline for None.
            startStateSaved = false;
            text.text = c.ToString().ToUpper();
        }

        public void SetState(LetterState state){
            this.letterState = state;

            var colorful = CalculationVariableManager.instance.colourful;

            // The baseline is taken before the first tween starts, so None later restores the
            // colors shown before any result.
            if (!startStateSaved){
                startColor = fill.color;
                startTextColor = text.color;

                startStateSaved = true;
            }

            // Every state other than Right and WrongPosition, None included, gets the wrong color
            // here; the next lines replace it with the baseline for None.
            var fillColor = state == LetterState.Right ? colorful.rightColorKey : (state == LetterState.WrongPosition ? colorful.misplacedColorKey : colorful.wrongColorKey);
            var textColor = state == LetterState.None ? startTextColor : colorful.textColor;
            fillColor = state == LetterState.None ? startColor : fillColor;

            // Running tweens are killed first, so a quick second call does not fight an earlier
            // fade.
            fill.DOKill();
            fill.DOColor(fillColor, 0.3f);

            text.DOKill();
            text.DOColor(textColor, 0.3f);
        }

        public override void ResetState(){
            var seq = DOTween.Sequence();
            // The fade back to None starts 0.2 seconds after the reset begins.
            seq.InsertCallback(0.2f, () =>{
                SetState(LetterState.None);
            });

            transform.DOKill();
            // The id includes this key's instance id, so only this key's pending reset is
            // cancelled, and an older sequence cannot fire after a newer one.
            DOTween.Kill("key_reset_" + transform.GetInstanceID());

            seq.Play().SetId("key_reset_" + transform.GetInstanceID());
        }
    }


    public class Tile : MonoBehaviour
    {
        public TileState state{ get; private set; }

        public char letter{ get; private set; }

        [SerializeField]
        private TextMeshProUGUI text;

        [SerializeField]
        private Image fill;

        [SerializeField]
        private Outline outline;

        public bool IncomingLetter{ get; set; }

        // Its height in the row, moved by a shake.
        public float y{
            get => transform.localPosition.y;
            set => transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
        }

        public Sequence lastShakeSeq;

        private void Awake(){
            SetLetter(' ');
        }

        /// <summary>
        /// A space is the empty marker, set in Awake and by Reset.
        /// </summary>
        public bool HasLetter => letter != ' ';

        public void SetLetter(char letter){
            this.letter = letter;

            text.text = char.ToUpper(letter).ToString();
            SetState(HasLetter ? TileState.Typed : TileState.Empty);
        }

        public void SetState(TileState state){
            this.state = state;

            var colorShortfifted = CalculationVariableManager.instance.colourful;

            // Only empty tiles show an outline.
            outline.enabled = state == TileState.Empty;

            fill.color = state switch{
                _ when state == TileState.Empty => colorShortfifted.emptyColor.ColorA,
                _ when state == TileState.Typed => colorShortfifted.typedColor,
                _ when state == TileState.Wrong => colorShortfifted.wrongColor,
                _ when state == TileState.WrongPosition => colorShortfifted.misplacedColor,
                _ when state == TileState.Right => colorShortfifted.rightColor,
                _ => colorShortfifted.emptyColor.ColorB,
            };
        }

        public void Reset(TileState emptyState){
            // SetLetter sets the state to Empty, and SetState then replaces it, so emptyState
            // alone decides the final color and whether the outline shows.
            SetLetter(' ');
            SetState(emptyState);
        }
    }
}
