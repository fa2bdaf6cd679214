using UnityEngine;

namespace CalveNor.Games.Flow
{
    /// <summary>
    /// The board's place in the game's order of appearance; the game keeps it and calls nothing on it.
    /// </summary>
    public class FlowSequencer : MonoBehaviour
    {
    }
}
