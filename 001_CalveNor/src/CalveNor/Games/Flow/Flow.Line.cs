/*
 * Holds one drawn line of the Flow board: its tiles, tile positions kept for loading, whether a
 * hint made it, and the circle images on its tiles. OnFilled turns those circles on,
 * DeletionAnimationCR defers a callback by one frame, and ToString lists the tile coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace CalveNor.Games.Flow {
    public partial class Flow {
        public class Line { 
            public List<Tile> tiles;

            public List<Vector2Int> loadedTilePoses;

            public bool cameFromHint;
            
            /// <summary>
            /// Kept out of JSON; DeserializeState rebuilds it from each tile's circle and
            /// doubleCircle, and while it is null OnFilled does nothing.
            /// </summary>
            [JsonIgnore]
            public List<Image> circlesList;

            /// <summary>
            /// A tile has taken this line: its circles show.
            /// </summary>
            public void OnFilled() {
                if (circlesList == null)
                    return;
                foreach (Image c in circlesList)
                    c.enabled = true;
            }

            /// <summary>
            /// A tile left this line; onDone runs the frame after.
            /// </summary>
            public IEnumerator DeletionAnimationCR(Action onDone) {
                // Yielding null pauses the coroutine for one frame, so onDone runs on the next
                // frame.
                yield return null;
                onDone();
            }

            public override string ToString() {
                string str = "[ , points=[ ";
                if (tiles == null) {
                    return "null tiles";
                }
                
                foreach (Tile t in tiles) {
                    str += " " + t.coords.ToString() + ", ";
                }
                str += "]";
                return str;
            }
        }
    }
}
