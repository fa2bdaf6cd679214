namespace CalveNor.NPlayers
{
    /// <summary>
    /// How hard 2048's new-tile generator plays, from easy to extreme.
    /// </summary>
    public enum Difficulty
    {
        easy,
        normal,
        hard,
        veryHard,
        extreme
    }
}
