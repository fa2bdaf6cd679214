namespace CalveNor.TwoPlayers.Solitaire
{
    /// <summary>
    /// How hard a deal is to win, from the level data (one value a level).
    /// </summary>
    public enum CardDifficulty
    {
        ExtraEasy,
        Easy,
        Medium,
        Hard,
        ExtraHard
    }

    public static class Deal
    {
        public static string CardDifficultyToString(CardDifficulty difficulty)
        {
            switch (difficulty)
            {
                case CardDifficulty.ExtraEasy: return "extra easy";
                case CardDifficulty.ExtraHard: return "extra hard";
                default: return difficulty.ToString().ToLowerInvariant();
            }
        }
    }
}
