using DG.Tweening;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.Ludo
{
    public class Piece : MonoBehaviour
    {
        /// <summary>
        /// A const is copied into calling code when it is compiled, so callers must be rebuilt
        /// after changing it.
        /// </summary>
        public const int MOVING_LAYER_OFFSET = 100;

        /// <summary>
        /// BoxGroup and Foldout only group fields in the Inspector and do not affect runtime
        /// behaviour.
        /// </summary>
        [BoxGroup("Information")]
        public bool isLocked;
        [BoxGroup("Information")]
        public Slot currentSlot;
        [BoxGroup("Information")]
        public Shared.NPlayers.Player player;
        [BoxGroup("Settings")]
        public float radius;
        /// <summary>
        /// Still public and serialized. It is only hidden from the Inspector.
        /// </summary>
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

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// Two overloads: this one takes only the dice value, and the other also takes a preview
        /// slot to move from.
        /// </summary>
        public Slot GetSlotAfterMove(int dice)
        {
            return default;
        }

        public Slot GetSlotAfterMove(Slot previewSlot, int dice)
        {
            return default;
        }

        public Transform GetTargetTransform()
        {
            return default;
        }

        /// <summary>
        /// Takes the number of pieces and this piece's index within them, and returns an int
        /// sorting value.
        /// </summary>
        public int GetSortingLayer(int numberOfPieces, int index)
        {
            return default;
        }

        public List<Piece> GetKilledPiece(int dice)
        {
            return default;
        }

        /// <summary>
        /// Coroutines must be started with StartCoroutine. Calling them directly runs none of their
        /// body.
        /// </summary>
        public System.Collections.IEnumerator Move(int dice)
        {
            return default;
        }

        /// <summary>
        /// The speed factor defaults to 1.
        /// </summary>
        public System.Collections.IEnumerator ReturnSpawn(float speed = 1.0f)
        {
            return default;
        }

        public void SetInteractable(int dice)
        {
        }

        public void SetSlot(Slot slot)
        {
        }

        public bool IsFinal => default;

        public override string ToString()
        {
            return default;
        }

        private bool CheckPiece(Piece piece)
        {
            return default;
        }
    }
}
