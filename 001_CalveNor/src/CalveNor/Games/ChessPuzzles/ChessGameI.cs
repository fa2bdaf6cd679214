using UnityEngine;
using CalveNor.Shared;
using CalveNor.Shared.Databases;
using CalveNor.Shared.Databases.Words;
using CalveNor.Pieces;
using CalveNor.Shared.Databases.Goals;
using CalveNor.Plugins.Feathers;
using CalveNor.UI;
using System;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Bot;
using Random = UnityEngine.Random;
using CalveNor.TwoPlayers.Chess2;
using CalveNor.Games.ChessPuzzles.Helper;
using static UnityEngine.UI.GridLayoutGroup;
using DG.Tweening;
using UnityEngine.UI;
using CalveNor.Shared.Helper;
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
