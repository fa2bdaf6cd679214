/*
 * Moves one Ludo piece over the graph of Slot objects and keeps it listed in the slot it stands
 * on. Start puts it in its colour's locked slot. GetSlotAfterMove and Next walk the graph to
 * predict where a roll lands, which SetInteractable and GetKilledPiece use before a move. The Move
 * and ReturnSpawn coroutines then hop the piece slot by slot through Step. The private moving flag
 * links these parts: it stops Update's easing during a hop and lifts the piece's sorting order.
 */
using DG.Tweening;
using NaughtyAttributes;
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.NPlayers.Ludo
{
    public class Piece : MonoBehaviour
    {
        /// <summary>
        /// Added to the sorting order during a hop, so the hopping piece draws above resting
        /// pieces, whose order never exceeds the slot's piece count.
        /// </summary>
        public const int MOVING_LAYER_OFFSET = 100;

        [BoxGroup("Information")]
        public bool isLocked;
        [BoxGroup("Information")]
        public Slot currentSlot;
        [BoxGroup("Information")]
        public Shared.NPlayers.Player player;
        [BoxGroup("Settings")]
        public float radius;
        [HideInInspector]
        public bool canInteract;
        [BoxGroup("Settings")]
        public float moveDuration;
        [BoxGroup("Settings")]
        public AnimationCurve moveCurve;
        [BoxGroup("Settings")]
        public AnimationCurve jumpCurve;
        [BoxGroup("Settings")]
        public float transitionSpeed;
        [Foldout("References")]
        public Transform visual;
        [Foldout("References")]
        public SpriteRenderer spriteRenderer;
        [Foldout("References")]
        public Transform[] piecePositions;
        [Foldout("References")]
        public GameObject interactEffect;
        [Foldout("References")]
        public ParticleSystem winParticle;
        public bool isUnlocking;

        /// <summary>
        /// True only while Move or ReturnSpawn runs, so Update's easing does not fight Step's own
        /// positioning.
        /// </summary>
        private bool moving;

        private void Start()
        {
            // Each piece begins in its colour's locked area.
            isLocked = true;
            // SetSlot must come first, because GetTargetTransform looks up this piece's index in
            // the new slot's list.
            SetSlot(LudoController.instance.GetLockedSlot(player));
            // Snaps into place at once instead of sliding in from the scene position.
            transform.position = GetTargetTransform().position;
        }

        private void Update()
        {
            // Between moves the piece slides to its place; pieces sharing a slot stand side by side.
            if (!moving && currentSlot != null)
            {
                Vector3 target = GetTargetTransform().position;
                int n = currentSlot.currentPieces.Count;
                // Fans out pieces that share an open slot around its centre. With 3 pieces the
                // centre index is 1, so indices 0, 1, 2 shift by -radius, 0 and +radius; with 2
                // pieces they shift by ±0.5·radius. Locked pieces skip this, as each already has
                // its own piecePositions entry.
                if (!isLocked && n > 1)
                    target.x += (currentSlot.GetIndex(this) - (n - 1) / 2f) * radius;
                // MoveTowards moves at most transitionSpeed units per second, so a rearranged
                // stack slides rather than jumps.
                transform.position = Vector3.MoveTowards(transform.position, target, transitionSpeed * Time.deltaTime);
            }
            interactEffect.SetActive(canInteract);
        }

        public Slot GetSlotAfterMove(int dice)
        {
            // A locked piece comes out onto its start slot with a six only.
            if (isLocked)
                return dice == 6 ? LudoController.instance.GetStartSlot(player) : null;
            return GetSlotAfterMove(currentSlot, dice);
        }

        public Slot GetSlotAfterMove(Slot previewSlot, int dice)
        {
            // The end must be reached with the exact roll: null past it.
            Slot slot = previewSlot;
            // Checks isFinal before each step, so the final slot is reached only with the exact
            // roll. Two slots short of the end, a 2 returns the final slot, while a 3 sees isFinal
            // on its third pass and returns null. A roll of 0 returns previewSlot itself.
            for (int i = 0; i < dice; i++)
            {
                if (slot.isFinal)
                    return null;
                slot = Next(slot);
            }
            return slot;
        }

        // The slot after this one on this piece's way: its own colour's path at its bridge, the short ring with fewer players.
        public Slot Next(Slot slot)
        {
            // A bridge turns off only the pieces whose colour owns the coloured path; other pieces
            // stay on the ring.
            if (slot.isBridge && slot.nextColoredSlot.player == player)
                return slot.nextColoredSlot;
            int players = LudoController.instance.PlayersCount;
            // The 2- and 3-player shortcuts are used only where they are assigned; otherwise the
            // common nextSlot applies.
            if (players == 2 && slot.nextSlot2P != null)
                return slot.nextSlot2P;
            if (players == 3 && slot.nextSlot3P != null)
                return slot.nextSlot3P;
            return slot.nextSlot;
        }

        public Transform GetTargetTransform()
        {
            // A locked piece takes the piecePositions entry matching its place in the locked
            // slot's list, so it must already be in that list.
            return isLocked ? piecePositions[currentSlot.GetIndex(this)] : currentSlot.transform;
        }

        public int GetSortingLayer(int numberOfPieces, int index)
        {
            // The earliest-listed piece draws on top. With 3 pieces, indices 0, 1, 2 get orders 3,
            // 2, 1, or 103, 102, 101 while moving.
            return (moving ? MOVING_LAYER_OFFSET : 0) + numberOfPieces - index;
        }

        public List<Piece> GetKilledPiece(int dice)
        {
            List<Piece> killed = new List<Piece>();
            Slot target = GetSlotAfterMove(dice);
            // Nobody is captured without a legal destination or on a safe place.
            if (target == null || target.isSafePlace)
                return killed;
            // Every qualifying piece on the destination is captured, not only the first.
            foreach (Piece piece in target.currentPieces)
                if (CheckPiece(piece))
                    killed.Add(piece);
            return killed;
        }

        public System.Collections.IEnumerator Move(int dice)
        {
            moving = true;
            // Leaving the lock is a single hop to the start slot, whatever the dice value. Move
            // itself applies neither the six rule nor the exact-end rule; both live in
            // GetSlotAfterMove.
            if (isLocked)
            {
                isUnlocking = true;
                isLocked = false;
                this.PlayAudio(LudoController.instance.unlockPieceSound);
                yield return Step(LudoController.instance.GetStartSlot(player), 1f);
                isUnlocking = false;
            }
            else
            {
                for (int i = 0; i < dice; i++)
                    yield return Step(Next(currentSlot), 1f);
            }
            moving = false;
            // Runs after moving is cleared, so the +100 offset is dropped from the final sorting
            // order.
            currentSlot.UpdateSortingLayers();
            if (IsFinal)
                winParticle.Play();
        }

        public System.Collections.IEnumerator ReturnSpawn(float speed = 1.0f)
        {
            moving = true;
            canInteract = false;
            // Set before Step, so Step's target becomes a piecePositions entry in the locked area
            // rather than the slot's centre.
            isLocked = true;
            yield return Step(LudoController.instance.GetLockedSlot(player), speed);
            moving = false;
            currentSlot.UpdateSortingLayers();
        }

        // One hop onto the slot: along moveCurve, the visual jumping by jumpCurve.
        private System.Collections.IEnumerator Step(Slot slot, float speed)
        {
            this.PlayAudio(LudoController.instance.moveSound, slot.isColored ? slot.pitch : 1f);
            Vector3 from = transform.position;
            // The destination point is read only after re-registering, since it depends on the new
            // slot and on this piece's index there.
            SetSlot(slot);
            Vector3 to = GetTargetTransform().position;
            // The hop lasts moveDuration / speed seconds while f runs from 0 toward 1. For
            // example, moveDuration 0.3 at speed 2 takes 0.15 s.
            for (float t = 0f; t < moveDuration / speed; t += Time.deltaTime)
            {
                float f = t * speed / moveDuration;
                transform.position = Vector3.LerpUnclamped(from, to, moveCurve.Evaluate(f));
                visual.localPosition = Vector3.up * jumpCurve.Evaluate(f);
                yield return null;
            }
            // The loop stops with f just below 1, so the end position and a zero jump height are
            // set explicitly.
            transform.position = to;
            visual.localPosition = Vector3.zero;
        }

        public void SetInteractable(int dice)
        {
            // Only pieces with a legal destination for this roll become selectable.
            canInteract = GetSlotAfterMove(dice) != null;
        }

        public void SetSlot(Slot slot)
        {
            // currentSlot is null on the first placement from Start.
            if (currentSlot != null)
                currentSlot.RemovePiece(this);
            currentSlot = slot;
            slot.AddPiece(this);
        }

        public bool IsFinal => currentSlot != null && currentSlot.isFinal;

        public override string ToString()
        {
            return player + " " + name + (isLocked ? " locked" : " at " + currentSlot);
        }

        // An opponent's piece out on the board, which a piece landing beside it sends home.
        private bool CheckPiece(Piece piece)
        {
            // Own pieces, locked pieces and pieces on a final slot are never captured.
            return piece.player != player && !piece.isLocked && !piece.IsFinal;
        }
    }
}
