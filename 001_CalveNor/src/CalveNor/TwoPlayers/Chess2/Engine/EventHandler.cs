/*
 * Callback contract for engine board changes, with squares given as byte indexes: a move from one
 * square to another, a capture and a promotion.
 */
using System;

namespace CalveNor.TwoPlayers.Chess2.Engine
{
    [Il2CppDummyDll.Token(Token = "0x200052C")]
    interface EventHandler
    {
        [Il2CppDummyDll.Token(Token = "0x6002079")]
        void OnPromotion(byte square);

        [Il2CppDummyDll.Token(Token = "0x6002077")]
        void OnMovePiece(byte fromSquare, byte toSqaure);

        [Il2CppDummyDll.Token(Token = "0x6002078")]
        void OnCapturedPiece(byte square);
    }
}
