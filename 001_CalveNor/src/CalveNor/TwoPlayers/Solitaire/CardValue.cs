namespace CalveNor.TwoPlayers.Solitaire
{
    /// <summary>
    /// A card's rank; the value is the card's number, the ace one and the king thirteen.
    /// </summary>
    public enum CardValue
    {
        Ace = 1,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King
    }
}
