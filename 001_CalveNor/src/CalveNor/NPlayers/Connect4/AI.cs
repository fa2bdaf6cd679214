namespace CalveNor.NPlayers.Connect4
{
	public class Ai
	{
		/// <summary>
		/// Static and stateless, so every position it reads comes through board.
		/// </summary>
		public static int MinMax(int depth, Connect4Board board, bool maximizingPlayer)
		{
			return 0;
		}
	}
}
