using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2;
using UnityEngine;

namespace CalveNor.Games.ChessPuzzles
{
	public class PuzzleGame : MonoBehaviour, ChessGameI
	{
		public bool getCanTap() => true;
		public void setCanTap(bool b) { }
		public Player getPlayer() => Player.Red;
		public void MoveSelectedPieceTo(Chess2Square toSquare) { }
		public void ChangeTurn(bool setCanTapTrue = true) { }
		public void OnDoDie(Chess2Piece piece) { }
		public void AskForPromotion(Chess2Piece piece, ChessSharedCore core) { }
		public void FatteUnaMossa(ChessSharedCore core) { }
	}
}
