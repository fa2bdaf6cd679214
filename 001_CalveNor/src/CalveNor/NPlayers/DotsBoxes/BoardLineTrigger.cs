/*
 * Passes the start of a touch on as OnTouchTrigger and ignores the touch's end.
 */
using System;
using UnityEngine;

namespace CalveNor.NPlayers.DotsBoxes
{
    public class BoardLineTrigger : MonoBehaviour, ITouchable
    {
        public Action OnTouchTrigger;

        public void OnTouchBegin()
        {
            OnTouchTrigger?.Invoke();
        }

        public void OnTouchEnd()
        {
            return;
        }
    }
}
