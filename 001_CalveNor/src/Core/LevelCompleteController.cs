using UnityEngine;

namespace Core
{
    /// <summary>
    /// The level-complete screen's numbers: the score the session started from and the best gain.
    /// </summary>
    public class LevelCompleteController : MonoBehaviour
    {
        public int initialScore;
        public int betterScore;
        public bool isBetterScore;

        public void UpdateBetScore(int score)
        {
            betterScore = score;
        }
    }
}
