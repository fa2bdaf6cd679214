/*
 * Holds one snake body piece, whose cell the game controller reads and writes through Pos in its
 * parent's local space.
 */
using UnityEngine;
using UnityEngine.Rendering;
using CalveNor.SyviRex;

namespace CalveNor.Games.Snake2
{
    public class SnakeSegment : MonoBehaviour
    {
        public SortingGroup sortingGroup;
        public BoxCollider2D collider;
        public ShadowPositioner shadowPositioner;

        public Vector3 Pos
        {
            get { return transform.localPosition; }
            set
            {
                // An infinite x is ignored, leaving the segment where it was.
                if (float.IsInfinity(value.x))
                    return;
                transform.localPosition = value;

            }
        }
    }
}
