using System;
using UnityEngine.Events;

namespace CalveNor.SyviRex
{
    [Serializable]
    public class TouchEvent : UnityEvent<JTouch>
    {
    }

    [Serializable]
    public class GestureEvent : UnityEvent<Gesture>
    {
    }
}
