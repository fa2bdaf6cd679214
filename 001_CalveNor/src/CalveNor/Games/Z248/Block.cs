using DG.Tweening;
using TMPro;
using UnityEngine;
using Utils.Audio;

namespace CalveNor.Games.Z248
{
    /// <summary>
    /// Numbered tile that sits on a Node and can merge into another tile of equal value.
    /// </summary>
    public class Block : MonoBehaviour
    {
        public double Value { get; private set; }

        [SerializeField] private SpriteRenderer _renderer;
        [SerializeField] private TextMeshPro _text;
        [SerializeField] private GameObject border;

        public Node Node;
        public Vector2Int BoardXY;

        public Block MergingBlock;
        public bool Merging;

        public Vector2 Pos => transform.position;

        public void ResetState()
        {
            gameObject.SetActive(true);
            Merging = false;
            MergingBlock = null;
            // The off-then-on toggle makes Unity run OnDisable and OnEnable again even when the
            // object was already active.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        public void Init(BlockType type)
        {
            Value = type.Value;
            border.SetActive(false);
            _text.text = type.Value.ToString();
            _text.color = type.FontColor;
            _renderer.color = type.Color;
        }

        public void MarkAsHighest(bool highest)
        {
            border.SetActive(highest);
        }

        public void SetNode(Node node)
        {
            Node = node;
            BoardXY = node.BoardXY;
            node.OccupiedBlock = this;
        }

        /// <summary>
        /// Frees this tile's node at once so other tiles can move into it while this one travels to
        /// the target, which is flagged so it takes no second merge.
        /// </summary>
        public void MergeBlock(Block blockToMergeWith)
        {
            MergingBlock = blockToMergeWith;
            Node.OccupiedBlock = null; // mark it as empty
            blockToMergeWith.Merging = true;
        }

        /// <summary>
        /// A tile already claimed as a target, or already heading into one, refuses further merges,
        /// so each move merges a pair at most once.
        /// </summary>
        public bool CanMerge(int value)
        {
            return Value == value && !Merging && MergingBlock == null;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
