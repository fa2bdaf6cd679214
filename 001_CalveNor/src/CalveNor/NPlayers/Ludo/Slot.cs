/*
 * A cell in the Ludo board graph. It links to following cells (the ring, 2- and 3-player
 * shortcuts, and a bridge onto one colour's path) and holds the ordered list of pieces standing on
 * it. Piece.SetSlot changes that list through AddPiece and RemovePiece, and each change recomputes
 * every piece's sprite order. List order therefore decides fan-out position, locked-area position
 * and draw order alike. Start shows the padlock object when hasPadlock is set, and Unlock hides
 * it.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using CalveNor.Shared.NPlayers;

namespace CalveNor.NPlayers.Ludo
{
    public class Slot : MonoBehaviour
    {
        [BoxGroup("Settings")]
        public bool isSafePlace;
        [BoxGroup("Settings")]
        public bool hasPadlock;
        [BoxGroup("Settings")]
        public bool blockedIn3P;
        [BoxGroup("Settings")]
        public bool blockedIn2P;
        [BoxGroup("Settings")]
        public bool greyIn2PG;
        [BoxGroup("Settings"), ShowIf("isColored")]
        public float pitch;
        [BoxGroup("Information")]
        public bool isColored;
        [BoxGroup("Information"), ShowIf("isColored")]
        public Shared.NPlayers.Player player;
        [BoxGroup("Information"), ShowIf("isColored")]
        public bool isFinal;
        /// <summary>
        /// Order matters: a piece's index here picks its piecePositions entry, its sideways offset
        /// and its sorting order.
        /// </summary>
        [BoxGroup("Information")]
        public List<Piece> currentPieces;
        [BoxGroup("Paths"), HideIf("isFinal")]
        public Slot nextSlot;
        [BoxGroup("Paths")]
        public bool isBridge;
        [BoxGroup("Paths"), ShowIf("isBridge")]
        public Slot nextColoredSlot;
        [Foldout("References")]
        public SpriteRenderer sprite;
        [Foldout("References")]
        public GameObject padlock;
        [Foldout("References")]
        public Slot nextSlot2P;
        [Foldout("References")]
        public Slot nextSlot3P;

        private void Start()
        {
            // The padlock object is optional here, but Unlock uses it without a check.
            if (padlock != null)
                padlock.SetActive(hasPadlock);
        }

        public void Unlock()
        {
            hasPadlock = false;
            padlock.SetActive(false);
        }

        public int GetIndex(Piece piece)
        {
            return currentPieces.IndexOf(piece);
        }

        public void AddPiece(Piece piece)
        {
            currentPieces.Add(piece);
            // Every piece's order depends on the piece count and its index, so all are recomputed
            // after any change.
            UpdateSortingLayers();
        }

        public void RemovePiece(Piece piece)
        {
            currentPieces.Remove(piece);
            UpdateSortingLayers();
        }

        public void UpdateSortingLayers()
        {
            for (int i = 0; i < currentPieces.Count; i++)
                currentPieces[i].spriteRenderer.sortingOrder = currentPieces[i].GetSortingLayer(currentPieces.Count, i);
        }

        // Where the player's first piece stands among the pieces here, -1 when it has none here.
        public int GetIdx(Shared.NPlayers.Player player)
        {
            return currentPieces.FindIndex(p => p.player == player);
        }

        public override string ToString()
        {
            return name + " (" + currentPieces.Count + ")";
        }
    }
}
