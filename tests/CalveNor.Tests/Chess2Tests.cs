using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2;
using CalveNor.TwoPlayers.Chess2.Engine;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class Chess2Tests : Sandbox
	{
		const string Board = Shell.Game + "Container/chess2(Clone)/Board/Squares/";

		// A move by taps on its two squares, e.g. "f2f3"; then the time the game takes.
		static void Play(string squares, string root = Board, float wait = 0.5f)
		{
			HostInput.Tap(Shell.Find(root + squares.Substring(0, 2)));
			HostInput.Tap(Shell.Find(root + squares.Substring(2, 2)));
			PlayerLoop.Run(wait);
		}

		static Games.ChessPuzzles.ChessSharedCore Core() => Object.FindObjectOfType<Games.ChessPuzzles.ChessSharedCore>();

		[Fact]
		public void FriendsFromTheMenuPlayFoolsMateToBlacksWin()
		{
			Shell.Start("chess2", "VsFriend");
			foreach (string move in new[] { "f2f3", "e7e5", "g2g4", "d8h4" })
				Play(move);
			PlayerLoop.Run(3f);
			Assert.Equal("Checkmate! Red wins", Shell.Find(Shell.Game + "Container/chess2(Clone)/GameOver/Text").GetComponent<TMPro.TMP_Text>().text);
			Assert.True(Shell.Find(Shell.Game + "UI/VictoryRed").activeSelf);
			Chess2Piece queen = Core().GetSquare(new Vector2Int(4, 7)).piece;
			Assert.Equal((Chess2Piece.TipoPezzo.Regina, Player.Red), (queen.tipoPezzo, queen.player));
		}
	}
}
