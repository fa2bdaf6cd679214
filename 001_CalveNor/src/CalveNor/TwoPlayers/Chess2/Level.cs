namespace CalveNor.TwoPlayers.Chess2
{
    /// <summary>
    /// What the game reads of its level: an undo is earned every numMovesMilestone moves.
    /// </summary>
    internal static class Level
    {
        internal static class LevelPuzzle
        {
            internal const int numMovesMilestone = 10;
        }
    }
}
