namespace CalveNor.NPlayers.Mancala
{
    /// <summary>
    /// A hole's seed count as the controller reads and writes it; it compares as an int.
    /// </summary>
    public class ItemCount
    {
        readonly Hole hole;

        public ItemCount(Hole hole)
        {
            this.hole = hole;
        }

        public int Value
        {
            get { return hole.ballsInsideCount; }
            set
            {
                hole.ballsInsideCount = value;
                if (hole.countText != null)
                    hole.countText.text = value.ToString();
            }
        }

        public static implicit operator int(ItemCount count)
        {
            return count.Value;
        }
    }
}
