using System;
using CalveNor.SyviRex;

using UnityEngine;

using Random = UnityEngine.Random;

namespace CalveNor.Games.Watermelon
{
    /// <summary>
    /// Unity adds a BoxCollider2D if missing and blocks its removal while this component is
    /// attached.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class WatermelonGame : LevelControllerExt
    {
        
    }
}
