namespace CalveNor.SyviRex
{
	using CalveNor.NPlayers.Connect4;
	using CalveNor.Shared.NPlayers;
	using System.Linq;
	using UnityEngine;

	public static partial class Globals
	{
		/// <summary>
		/// Connect 4's background for each turn: red's (turn 0), then blue's.
		/// </summary>
		public static Color[] CameraColors = { Player.Red.GetBackgroundColor(), Player.Blue.GetBackgroundColor() };

		public static Color sceneTransitionColor = Color.white;

		/// <summary>
		/// Connect 4's winner line for each line of Connect4Board.Lines: its length in cells and its centre on the
		/// board (one unit a cell, the bottom left corner at 0,0).
		/// </summary>
		public static float[] winnerLineSizes = Connect4Board.Lines.Select(l => Vector2.Distance(Centre(l[0]), Centre(l[3])) + 1f).ToArray();

		public static (float, float)[] winnerLineBounds = Connect4Board.Lines.Select(l => ((Centre(l[0]).x + Centre(l[3]).x) / 2f, (Centre(l[0]).y + Centre(l[3]).y) / 2f)).ToArray();

		private static Vector2 Centre((int, int) cell)
		{
			return new Vector2(cell.Item1 + 0.5f, cell.Item2 + 0.5f);
		}
	}
}
