/*
 * A board tile showing its value in its text and colours; Init gives it a unique id and name from
 * a shared counter, and its node is its transform parent, so moving a block means reparenting it.
 */
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// One tile on the board. It stands on the node it is parented under.
    /// </summary>
    public class Block : MonoBehaviour
    {
        /// <summary>
        /// Shared by all blocks and bumped before use, so the first Init gives id 1, the next 2.
        /// </summary>
        static int nextId;

        public int value;
        public int? id;
        public float size;
        public TMP_Text text;
        public Image image;
        PrefixedLog log;

        public Node node
        {
            // Null when the block has no parent or the parent has no Node component.
            get => transform.parent != null ? transform.parent.GetComponent<Node>() : null;
            set => transform.SetParent(value != null ? value.transform : null);
        }

        public void Init(PrefixedLog blockLog, PrefixedLog parentLog)
        {
            log = blockLog;
            id = ++nextId;
            name = "Block " + id;
        }

        public void SetValue(int newValue, BlockType type)
        {
            value = newValue;
            text.text = newValue.ToString();
            text.color = type.TextColor;
            image.color = type.Color;
        }
    }
}
