/*
 * Declares the operations of a chess board controller: moving, capturing and promoting on
 * Chess2Square squares, and looking squares up by coordinate. Check and end-of-game state are
 * pushed in through write-only properties. Other members expose player pieces, sprites, piece
 * colours per Player, effects, texture modes, board flipping and the last sorting order.
 */
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.TwoPlayers.Chess2
{
    [Il2CppDummyDll.Token(Token = "0x2000510")]
    public interface ChessControllerI
    {
        /// <summary>
        /// Write-only, so an implementer receives the check state but callers cannot read it back
        /// through this interface.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x170003C0")]
        bool IsInCheck { [Il2CppDummyDll.Token(Token = "0x6001F80")] set; }

        [Il2CppDummyDll.Token(Token = "0x6001F7C")]
        void CapturePiece(Chess2Square square);

        [Il2CppDummyDll.Token(Token = "0x6001F81")]
        Color GetPieceColor(Player player);

        [Il2CppDummyDll.Token(Token = "0x6001F82")]
        Sprite GetSprite(int index);

        [Il2CppDummyDll.Token(Token = "0x6001F7E")]
        void MakeMove(Chess2Square fromSquare, Chess2Square toSquare);

        [Il2CppDummyDll.Token(Token = "0x6001F7F")]
        Chess2Square GetSquare(Vector2Int coordinate);

        [Il2CppDummyDll.Token(Token = "0x6001F7D")]
        void PromotePiece(Chess2Square square);

        VFX _vfx { get; }
        ChessPlayerPieces[] MyPlayers { get; }
        void CollecteWhiteBlackControl();
        /// <summary>
        /// Null while the game goes on; the winner on checkmate, empty on stalemate.
        /// </summary>
        Player[] IsEnd { set; }
        PieceLook instantiateq { get; }
        bool blackTextureMode { get; }
        bool whiteTextureMode { get; }
        void boardFlip();
        int OrderInLayerLast { get; }
    }
}
