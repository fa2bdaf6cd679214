using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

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
            Value = type.value;
            border.SetActive(false);
            _text.text = type.value.ToString();
            _text.color = type.TextColor;
            _renderer.color = type.color;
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

        // --- The names the controller uses ---

        // The values a block can show, from the lowest.
        public List<BlockType> types;
        public TMP_Text textComponent;
        public Action<Block> onSelected;
        public Action<Block, bool> onDeselected;
        public bool IsWaitingAssignment, isCounted, isAttached, canTapUntouch, shouldReturnToHolder, onlyConnectToActivateGroup;
        public float scaleSpray;
        private Connection _connection;
        private bool touchable;
        // The last block of the chain being dragged.
        private static Block chainEnd;

        public double number { get => Value; set => Value = value; }
        public SpriteRenderer body => _renderer;
        public TextMeshPro text => _text;
        public Block block => this;
        public Connection connection => _connection ??= new Connection(this);

        public BlockType BlockType { set => Init(value); }

        // Setting the node leaves the one held before; the block is named after its place.
        public Node node
        {
            get => Node;
            set
            {
                if (Node != null && Node.OccupiedBlock == this)
                    Node.OccupiedBlock = null;
                Node = value;
                if (value != null)
                {
                    SetNode(value);
                    name = "Block" + value.x + "_" + value.y;
                }
            }
        }

        /// <summary>
        /// The blocks joined to this one in a chain, in the order they were joined, and a value still to add.
        /// </summary>
        public class Connection
        {
            private readonly Block owner;
            public List<Block> units = new List<Block>();
            public double addNumber;

            public Connection(Block owner)
            {
                this.owner = owner;
            }

            // The value the block is heading to.
            public double GetHeadValue() => owner.number + addNumber;

            public void Reset()
            {
                units = new List<Block>();
                addNumber = 0;
            }
        }

        public bool IsGood() => Node != null && gameObject.activeInHierarchy;

        public void ShowHighlight() => MarkAsHighest(true);

        public void Reset() => ResetState();

        public void SetTouchable(bool value) => touchable = value;

        // Leaves play: no node, no chain, no touch.
        public void ResetToPool()
        {
            isAttached = false;
            touchable = false;
            connection.Reset();
            node = null;
        }

        // Adds the value still to add and shows the block as the type of its value.
        public void UpdateBlock()
        {
            number += connection.addNumber;
            connection.addNumber = 0;
            BlockType = types.Find(t => t.value == number);
        }

        // Shows at its node, growing from nothing after the delays.
        public Tween DoAppearAnimation(float duration, float opacityDelay, float appearDelay = 0f)
        {
            Vector3 end = transform.localScale;
            transform.position = Node.transform.position;
            transform.localScale = Vector3.zero;
            return transform.DOScale(end, duration).SetDelay(opacityDelay + appearDelay);
        }

        public Tween Move(BlockSequencer sequencer, int x, int y, float duration) => transform.DOMove(sequencer.GetPosition(x, y), duration);

        /// <summary>
        /// A touch pressed on a block starts a chain. Held over a block next to the chain's end (sides or corners)
        /// with the end's value, or after the first join also with twice it, the block joins the chain. On release
        /// the end tells it; a chain of one block is let go.
        /// </summary>
        private void Update()
        {
            if (!touchable)
                return;
            bool over = GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (Input.GetMouseButtonDown(0) && over)
            {
                chainEnd = this;
                connection.Reset();
                isAttached = true;
                onSelected(this);
            }
            else if (Input.GetMouseButton(0) && over && !isAttached && chainEnd != null && Z248Grid.Distance(Node, chainEnd.Node) == 1
                     && (number == chainEnd.number || chainEnd.connection.units.Count > 0 && number == 2 * chainEnd.number))
            {
                connection.units = new List<Block>(chainEnd.connection.units) { chainEnd };
                chainEnd = this;
                isAttached = true;
                onSelected(this);
            }
            else if (Input.GetMouseButtonUp(0) && chainEnd == this)
            {
                chainEnd = null;
                if (connection.units.Count == 0)
                    isAttached = false;
                onDeselected(this, true);
                isAttached = false;
                connection.Reset();
            }
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
