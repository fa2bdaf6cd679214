using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using CalveNor.SyviRex;
using Gameboard = CalveNor.SyviRex.Grid2D<int>;
using Gameboard_ = CalveNor.SyviRex.Grid2D<CalveNor.Games.Flow.Tile>;

namespace CalveNor.Games.Flow;

/// <summary>
/// Board of tiles for one level; the rectangle and dot list are set up when a level is loaded, and
/// IsTouching accepts every point.
/// </summary>
public class FlowGrid : FlexGrid<Tile> {
    [SerializeField] private RectTransform rectTransform;

    public List<Tile> AllDots { get; private set; }

    public bool IsTouching(Vector2 point) => true;


    /// <summary>
    /// This level is the arrangement of numbers for the tiles.
    /// </summary>
    public void LoadLevel(FlowLevel level, List<Color> colors, Color defaultBackgroundColor, Canvas canvas) {
        // grid's first index is the row; a tile stands at (column, row), row 0 at the top.
        SetNumTiles(level.height, level.width);
        AllDots = new List<Tile>();
        Dictionary<Vector2Int, int> dots = new Dictionary<Vector2Int, int>();
        foreach (FlowLevel.Line l in level.lines) {
            foreach (FlowLevel.Point p in l.points) {
                dots[new Vector2Int(p.col, p.row)] = p.color;
            }
        }
        for (int y = 0; y < level.width; y++) {
            for (int x = 0; x < level.height; x++) {
                Tile t = GetTile(x, y);
                Vector2Int pos = new Vector2Int(x, y);
                bool hasDot = dots.TryGetValue(pos, out int c);
                if (t.Line != null) {
                    t.SetLine(null);
                }
                t.Init(hasDot ? colors[c] : defaultBackgroundColor, hasDot ? c : -1, hasDot, pos, hasDot ? Color.black : defaultBackgroundColor, gameObject);
                if (hasDot) {
                    AllDots.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// Lays out the level's tiles; the line width, scale, numbering colour and hint tiles are only for
    /// drawing.
    /// </summary>
    public void InitiateTiles(FlowLevel level, List<Color> colors, Color defaultBackgroundColor, float lineWidth, float scale,
        Color? mayPaintNumberedWith, List<Vector2Int> tilesWithHints) {
        LoadLevel(level, colors, defaultBackgroundColor, null);
    }
}
