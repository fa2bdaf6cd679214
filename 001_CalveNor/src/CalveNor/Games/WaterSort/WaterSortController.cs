using CalveNor.SyviRex;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Games.WaterSort
{
    /// <summary>
    /// Empty subclass; all level flow and results come from LevelControllerExt, this type only
    /// gives the water sort level its own controller.
    /// </summary>
    public class WaterSortController : LevelControllerExt { }
}
