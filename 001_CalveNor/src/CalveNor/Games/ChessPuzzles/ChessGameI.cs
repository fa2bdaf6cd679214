using UnityEngine;
using CalveNor.Shared;
using System;
using CalveNor.Shared.NPlayers;
using Random = UnityEngine.Random;
using CalveNor.TwoPlayers.Chess2;
using static UnityEngine.UI.GridLayoutGroup;
using DG.Tweening;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
namespace CalveNor.Games.ChessPuzzles
{
    public interface ChessGameI
    {
        /// <summary>
        /// Tapping is gated by this flag.
        /// </summary>
        bool getCanTap();
        void setCanTap(bool b);

        Player getPlayer();

        void MoveSelectedPieceTo(Chess2Square toSquare);
        /// <summary>
        /// Turn change re-enables tapping unless false is passed.
        /// </summary>
        void ChangeTurn(bool setCanTapTrue = true);
        void OnDoDie(Chess2Piece piece);
        /// <summary>
        /// A pawn of the side that moved reached the last row: the parent has the core promote it.
        /// </summary>
        void AskForPromotion(Chess2Piece piece, ChessSharedCore core);
        /// <summary>
        /// Default empty body, so implementers may skip this handler; a wrong-colour tap then does
        /// nothing.
        /// </summary>
        void OnWrongColorTapped()
        {
        }
        void OnRightColorTapped()
        {
        }

    }
}
