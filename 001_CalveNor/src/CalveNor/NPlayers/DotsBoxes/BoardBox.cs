/*
 * Counts how many of a box's bordering lines have completed; when every connected line has
 * reported, it marks the box complete, plays the box sound and raises OnBoxCompleted.
 * SetIsCompleted sets the finished state and colour directly, with no sound or event.
 */
using System;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.DotsBoxes
{
    public class BoardBox : BoardComponent
    {
        [SerializeField] private Transizione _spriteAnimation;

        [SerializeField] [ReadOnly] private int _numberOfLinesCompleted;
        public int NumberOfLinesCompleted { get { return _numberOfLinesCompleted; } }

        public Action<BoardBox> OnBoxCompleted;

        void Start()
        {
            // The connections must be in place before Start runs, because lines added later are
            // never subscribed.
            foreach (var line in _lineConnections)
                line.OnLineCompleted += OnLineCompleted;
        }

        private void OnLineCompleted(BoardLine boardLine)
        {
            _numberOfLinesCompleted++;

            // With four connected lines, the fourth event completes the box.
            if (_numberOfLinesCompleted == _lineConnections.Count)
            {
                SFXController.PlaySound(DotsBoxesController.instance.boxCompletedSFX);
                _isCompleted = true;
                OnBoxCompleted?.Invoke(this);
            }
        }

        public void SetIsCompleted(Color boxColor)
        {
            _isCompleted = true;
            _componentSprite.DOColor(boxColor, 0f);
        }
    }
}
