using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.TwoPlayers.Chess2
{
    /// <summary>
    /// One side as the engine's events see it: the piece it moved last and how its pieces look.
    /// </summary>
    public class ChessPlayerPieces
    {
        public Chess2Piece piece;
        public PieceLook instantiateMaterial;
    }

    /// <summary>
    /// How a piece looks (its type's sprite, its owner's colour), and new queens made from the piece prefab.
    /// </summary>
    public class PieceLook
    {
        private ChessControllerI controller;
        private GameObject piecePrefab;

        public PieceLook(ChessControllerI controller, GameObject piecePrefab)
        {
            this.controller = controller;
            this.piecePrefab = piecePrefab;
        }

        public void InstantiateMaterialByChess2Piece(Chess2Piece piece)
        {
            piece.spriteRenderer.sprite = controller.GetSprite((int) piece.tipoPezzo);
            piece.spriteRenderer.color = controller.GetPieceColor(piece.player);
        }

        public GameObject InstatiateQUpper(bool textureMode) => Queen(Player.Red);

        public GameObject InstatiateQLower(bool textureMode) => Queen(Player.Blue);

        GameObject Queen(Player player)
        {
            Chess2Piece queen = Object.Instantiate(piecePrefab).GetComponent<Chess2Piece>();
            queen.tipoPezzo = Chess2Piece.TipoPezzo.Regina;
            queen.player = player;
            InstantiateMaterialByChess2Piece(queen);
            return queen.gameObject;
        }
    }

    /// <summary>
    /// The effect of a piece leaving the board: the piece goes.
    /// </summary>
    public class VFX : MonoBehaviour
    {
        public void dieVFX(GameObject piece)
        {
            Destroy(piece);
        }
    }
}
