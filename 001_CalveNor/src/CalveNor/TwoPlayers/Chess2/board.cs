/*
 * Holds the scene side of the chess board. Chess2Square ties a grid coordinate to its transform,
 * its indicator and the piece on it. Chess2Piece is the MonoBehaviour for one piece: it keeps the
 * type, owner and movement flags, and calls the controller for legal moves, looks, promotion and
 * board flipping. Squares and pieces point at each other through square.piece and piece.square,
 * and Initialize, Promote and Die keep both links in step. Initialize must run before any method
 * that uses the controller.
 */
using System;
using System.Collections.Generic;
using CalveNor.Games.ChessPuzzles;
using CalveNor.Shared.NPlayers;
using NaughtyAttributes;
using UnityEngine;

namespace CalveNor.TwoPlayers.Chess2
{
    [Serializable]
    public class Chess2Square
    {
        public Vector2Int coordinate;
        public Chess2Piece piece;
        public Transform transform;
        public GameObject indicator;

        /// <summary>
        /// Needs a piece on the square; reads and writes that piece's world position.
        /// </summary>
        public Vector3 PiecePosition
        {
            set
            {
                piece.transform.position = value;
            }
            get
            {
                return piece.transform.position;
            }
        }

        /// <summary>
        /// Places the piece at the coordinate minus the origin (posX, posY), plus half a unit to
        /// centre it in its cell, e.g. coordinate (3,2) with origin (1,1) gives (2.5, 1.5, 0).
        /// </summary>
        public void SetPiecePosition(int posX, int posY)
        {
            var squarePosition = coordinate - new Vector2Int(posX, posY);
            PiecePosition = new Vector3(squarePosition.x + 0.5f, squarePosition.y + 0.5f, 0);

        }

        public bool IsFree()
        {
            return piece == null;
        }

        public override string ToString()
        {
            return coordinate.ToString();
        }

    }

    public class Chess2Piece : MonoBehaviour
    {
        public enum TipoPezzo
        {
            Pedone, Torre, Cavallo, Alfiere, Regina, Re
        }


        public Player player;
        public SpriteRenderer spriteRenderer;
        public SpriteRenderer spriteRendererOmbra;
        public Chess2Square square;
        [ReadOnly]
        public TipoPezzo tipoPezzo;
        [ReadOnly]
        public bool maiMosso;
        [ReadOnly]
        public bool avanzatoDiDueCase;
        [ReadOnly]
        public bool isSelected;
        public float squishTime;

        private ChessControllerI controller;


        /// <summary>
        /// Sets maiMosso to true and avanzatoDiDueCase to false, and names the GameObject after the
        /// owner, the type and the coordinate.
        /// </summary>
        public void Initialize(TipoPezzo tipoPezzo, Player player, Chess2Square square, ChessControllerI controller)
        {
            this.tipoPezzo = tipoPezzo;
            this.player = player;
            this.square = square;
            this.controller = controller;

            gameObject.name = "Chess2Piece " + player + " " + tipoPezzo + " (" + square.coordinate.x + ", " + square.coordinate.y + ")";

            maiMosso = true;

            avanzatoDiDueCase = false;
        }

        /// <summary>
        /// The legal moves of this piece, as the engine of the board's controller gives them.
        /// </summary>
        public List<Chess2Move> GetMoves()
        {
            // Casts the controller to ChessSharedCore, so this throws if the controller is of
            // another type.
            return ((ChessSharedCore) controller).chessEngine.GetPossibleMoves(square);
        }

        /// <summary>
        /// Stands the piece on its square at once.
        /// </summary>
        public void MoveInstant()
        {
            transform.position = square.transform.position;
        }

        /// <summary>
        /// The piece becomes another type in place, with that type's look.
        /// </summary>
        public void ChangeType(TipoPezzo tipoPezzo)
        {
            this.tipoPezzo = tipoPezzo;
            controller.MyPlayers[0].instantiateMaterial.InstantiateMaterialByChess2Piece(this);
        }

        /// <summary>
        /// Puts a new queen object on the square, chosen by owner, initialises it there, and gives
        /// it this piece's position and parent. This piece is then destroyed. The queen's scale
        /// goes to zero at 0.75 s and to 1.05 at 1 s.
        /// </summary>
        public void Promote()
        {
            if (player == Player.Red)
                square.piece = controller.instantiateq.InstatiateQUpper(controller.blackTextureMode).GetComponent<Chess2Piece>();
            else
                square.piece = controller.instantiateq.InstatiateQLower(controller.whiteTextureMode).GetComponent<Chess2Piece>();

            square.piece.Initialize(TipoPezzo.Regina, player, square, controller);
            square.piece.transform.position = transform.position;
            square.piece.gameObject.transform.SetParent( transform.parent);

            GameObject.Destroy(gameObject);

            LeanTween.delayedCall(0.75f, () => square.piece.transform.localScale = Vector3.zero);
            LeanTween.delayedCall(1f, () => square.piece.transform.localScale = new Vector3(1.05f, 1.05f, 1));

        }


        /// <summary>
        /// Empties the square at once, while the object is destroyed 2 s later; Invoke finds that
        /// method by name, so the string must match its name.
        /// </summary>
        public void Die(bool withExplosion = true)
        {
            if (withExplosion)
            {
                VFX vfx = GameObject.FindObjectOfType<VFX>();

                vfx.dieVFX(gameObject);
            }

            this.square.piece = null;
            Invoke("DestroyObjectFourSeconds", 2f);
        }


        private void DestroyObjectFourSeconds()
        {
            try
            {
                Destroy(gameObject);
            }
            catch
            {
                Debug.LogWarning(this + "is null or already destroyed");
            }
        }

        /// <summary>
        /// Does nothing if the owner is already this player; otherwise it changes the owner and
        /// asks the controller to flip the board.
        /// </summary>
        public void Flip(Player player)
        {
            if (this.player == player)
                return;

            this.player = player;
            controller.boardFlip();
        }


        /// <summary>
        /// Sets the sprite's sorting order to the controller's OrderInLayerLast.
        /// </summary>
        internal void ResetPosition()
        {
            spriteRenderer.sortingOrder = controller.OrderInLayerLast;
        }
    }
}
