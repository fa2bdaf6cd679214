/*
 * Lays out a level on the grid and starts it with fresh progress. When asked, the next level
 * number is fetched first. The loader's current level is used, or a one-dot level if none came
 * back. Edge hint positions come from the solution, tiles are built, and lines and renderers are
 * emptied before state is saved.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using CalveNor.Games.Flow;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using CalveNor.OfflineGames.Trackings;
using Newtonsoft.Json;

namespace CalveNor.Games.Flow {
    public partial class Flow {
        void LoadLevel(bool needToGetNext = true) {
            if (needToGetNext) {
                Level = GetNextLevel();
            }

            levelLoader.LoadLevel(false);
            FlowLevel currLevel = levelLoader.GetCurrentLevel();

            if (currLevel == null) {
                //A corrupted AB value can leave no level loaded, so fall back to a minimal one-dot level
                FlowLevel.Line l = new FlowLevel.Line {
                    points = new[] { new FlowLevel.Point { row = 0, col = 0, color = 0 } }
                };
                currLevel = new FlowLevel {
                    lines = new[] { l },
                    solution = new[] { l }
                };
            }

            // Fourth argument to InitiateTiles: 0.55 when extraHintEveryInitial is 1, else 0.5
            // when PreferDimMinusPiecesSmall is 1, else 0.45.
            float nw = GetSettings().extraHintEveryInitial == 1 ? 0.55f : PreferDimMinusPiecesSmall == 1 ? 0.5f : 0.45f;

            List<Vector2Int> tilesWithHints = null;
            if (currLevel.solution != null) {
                // For each point with a nonzero color, the line's first point is taken when num is
                // 0 and its last otherwise, so one line can add the same end more than once.
                tilesWithHints = currLevel.solution.SelectMany(l => l.points.Where(p => p.color != 0).Select(p => new Vector2Int(l.points[p.num == 0 ? 0 : l.points.Length - 1].row, l.points[p.num == 0 ? 0 : l.points.Length - 1].col))).ToList();
                // Keeps ends on the outer ring, comparing x with width and y with height; on a 5x5
                // level an end at row 4 or column 0 passes, one at row 2, column 3 does not.
                tilesWithHints = tilesWithHints.Where(v2 => v2.x == 0 || v2.y == 0 || v2.x == levelLoader.GetCurrentLevel().width - 1 || v2.y == levelLoader.GetCurrentLevel().height - 1).ToList();
            }

            grid.InitiateTiles(currLevel, colors, tileDefaultBackground, nw, 1f, mayPaintNumberedWith:null, tilesWithHints);

            // CurrentLevel and the new empty Lines must be set before SaveState, which copies them
            // into the saved state.
            CurrentLevel = currLevel;

            Lines = new List<Line>();

            foreach (UILineRenderer r in lineRenderers) {
                r.Points = new Vector2[0];
                r.SetAllDirty();
            }

            ResetProgress();
            UpdateLines();
            SaveState();
            stateLoader.Save();

            UpdateRestartButton();
        }
    }
}
