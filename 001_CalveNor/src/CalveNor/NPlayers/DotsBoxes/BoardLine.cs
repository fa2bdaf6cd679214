/*
 * A tappable board line. Its trigger's touch reaches LineIsTouched, which announces the touch and
 * then locks the line; LineIsCompleted and LineIsStatic recolour it instantly and stop further
 * input.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace CalveNor.NPlayers.DotsBoxes
{
    public class BoardLine : BoardComponent
    {
        [SerializeField] private BoardLineTrigger _lineTrigger;
        [SerializeField] private Transizione _spriteAnimation;

        public Action<BoardLine> OnLineTouched;
        public Action<BoardLine> OnLineCompleted;

        private bool _inputIsActive = true;

        void Start()
        {
            _lineTrigger.OnTouchTrigger += OnTouchTrigger;
        }

        public void LineIsTouched()
        {
            // Once input is off or the line is completed, a later touch does nothing.
            if (_inputIsActive == false || _isCompleted) return;

            // Handlers run before the flags below are set, so they still see IsCompleted as false.
            OnLineTouched?.Invoke(this);
            _inputIsActive = false;
            _isCompleted = true;
        }

        public void LineIsCompleted(Color lineColor)
        {
            _componentSprite.DOColor(lineColor, 0f);
            _inputIsActive = false;
        }

        public void LineIsStatic(Color lineColor)
        {
            _componentSprite.DOColor(lineColor, 0f);
            _inputIsActive = false;
        }

        private void OnTouchTrigger()
        {
            if (_inputIsActive == false) return;

            LineIsTouched();
        }
    }
}
