using UnityEngine;

namespace graph
{
    /// <summary>
    /// The board's measures: the puzzle's side and the depth of the walls (lines) between its pieces, in pixels.
    /// </summary>
    public class GraphDefinition : MonoBehaviour
    {
        public static GraphDefinition Instance;

        public float puzzleSize;
        public float WALL_DEPTH;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}
