using UnityEngine;

namespace CalveNor.NPlayers
{
    /// <summary>
    /// The board games' clock: the time of the frame that the games count with.
    /// </summary>
    public static class NTime
    {
        public static float deltaTime => Time.deltaTime;
    }
}
