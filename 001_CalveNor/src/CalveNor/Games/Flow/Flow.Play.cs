using System.Collections.Generic;
using System.Linq;
using CalveNor.OfflineGames.Trackings;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.Flow {
    /// <summary>
    /// The play: a finger down on a dot starts that colour's pipe (or on a pipe, carries it on from
    /// there); moving to a next tile extends it, moving back over it shortens it, crossing another pipe
    /// cuts that pipe back. Another colour's dot blocks. The level is solved when every pair is joined.
    /// </summary>
    public partial class Flow {
        // The pipe the finger draws now, null while no finger is down.
        Line drawing;

        void Update() {
            if (CurrentLevel == null || isLevelComplete || !canTap)
                return;
            if (Input.GetMouseButtonDown(0))
                OnTouchBegan(Input.mousePosition);
            else if (Input.GetMouseButton(0))
                OnTouchMoved(Input.mousePosition);
            if (Input.GetMouseButtonUp(0))
                OnTouchEnded();
        }

        Tile TileAt(Vector2 point) => grid.AllTiles.FirstOrDefault(t => t.gameObject.activeSelf && t.IsTouching(point));

        static int ColourOf(Line l) => l.tiles[0].ColourIndex;

        static bool IsJoined(Line l) => l.tiles.Count > 1 && l.tiles[0].IsDot && l.tiles[l.tiles.Count - 1].IsDot;

        Line LineOfColour(int colour) => Lines.FirstOrDefault(l => l.tiles.Count > 0 && ColourOf(l) == colour);

        void OnTouchBegan(Vector2 point) {
            Tile t = TileAt(point);
            if (t == null)
                return;
            if (t.IsDot) {
                RemoveLine(LineOfColour(t.ColourIndex));
                drawing = new Line { tiles = new List<Tile>(), circlesList = new List<Image>() };
                Lines.Add(drawing);
                AddTile(drawing, t);
            } else if (t.Line != null) {
                drawing = t.Line;
                CutAfter(drawing, t);
            }
            UpdateLines();
        }

        void OnTouchMoved(Vector2 point) {
            if (drawing == null)
                return;
            Tile t = TileAt(point);
            if (t == null)
                return;
            Vector2Int step = t.coords - drawing.tiles[drawing.tiles.Count - 1].coords;
            if (Mathf.Abs(step.x) + Mathf.Abs(step.y) != 1)
                return;
            if (drawing.tiles.Contains(t)) {
                CutAfter(drawing, t);
            } else {
                if (IsJoined(drawing) || (t.IsDot && t.ColourIndex != ColourOf(drawing)))
                    return;
                if (t.Line != null)
                    CutAt(t.Line, t);
                AddTile(drawing, t);
            }
            UpdateLines();
        }

        void OnTouchEnded() {
            if (drawing == null)
                return;
            if (drawing.tiles.Count < 2)
                RemoveLine(drawing);
            drawing = null;
            UpdateLines();
            CheckSolved();
        }

        void AddTile(Line l, Tile t, bool justGaveHint = false) {
            l.tiles.Add(t);
            if (t.circle != null)
                l.circlesList.Add(t.circle);
            t.SetLine(l, justGaveHint);
        }

        /// <summary>
        /// Takes t and every tile after it off the line; a line left empty is dropped.
        /// </summary>
        void CutAt(Line l, Tile t) {
            int from = l.tiles.IndexOf(t);
            for (int i = l.tiles.Count - 1; i >= from; i--) {
                Tile x = l.tiles[i];
                l.tiles.RemoveAt(i);
                l.circlesList?.Remove(x.circle);
                x.SetLine(null);
            }
            if (l.tiles.Count == 0)
                Lines.Remove(l);
        }

        void CutAfter(Line l, Tile t) {
            int i = l.tiles.IndexOf(t);
            if (i + 1 < l.tiles.Count)
                CutAt(l, l.tiles[i + 1]);
        }

        void RemoveLine(Line l) {
            if (l != null)
                CutAt(l, l.tiles[0]);
        }

        void ClearLines() {
            foreach (Line l in Lines.ToList())
                RemoveLine(l);
            drawing = null;
        }

        /// <summary>
        /// Each colour's renderer follows its pipe through the tile centres; a tile a pipe holds shows the
        /// pipe's colour in its inner circle, the others their own.
        /// </summary>
        void UpdateLines() {
            foreach (Tile t in grid.AllTiles)
                t.innerCircle.color = t.Line == null ? t.Colour : colors[ColourOf(t.Line)];
            for (int c = 0; c < lineRenderers.Count; c++) {
                Line l = LineOfColour(c);
                lineRenderers[c].Points = l == null ? new Vector2[0] : l.tiles.Select(t => t.GetCenterPos()).ToArray();
                lineRenderers[c].SetAllDirty();
            }
            UpdateRestartButton();
        }

        void CheckSolved() {
            if (isLevelComplete || !CurrentLevel.lines.All(pair => Lines.Any(l => IsJoined(l) && ColourOf(l) == pair.points[0].color)))
                return;
            isLevelComplete = true;
            State.numSolvedSinceLastHintGift++;
            score = Level;
            Track(LevelEventType.LevelFinish);
            UpdateHintButton();
            nextLevelPopup.Show(options: JTransition.ControlOptions.Instant);
        }

        /// <summary>
        /// The Next button of the level-complete popup.
        /// </summary>
        public void OnNextLevelPopupComplete() {
            nextLevelPopup.Hide(options: JTransition.ControlOptions.Instant);
            IncHintsAndGiveHint();
        }

        /// <summary>
        /// Opens the next level, whose hints are refilled; the hint button glows for them.
        /// </summary>
        void IncHintsAndGiveHint() {
            isLevelComplete = false;
            LoadLevel();
            level = Level;
            puzzleTimer.Reset();
            Track(LevelEventType.LevelBegin);
            UpdateHintButton(justGotAHint: true);
        }

        int GetNextLevel() {
            levelLoader.level = Level + 1;
            return levelLoader.level;
        }

        /// <summary>
        /// Draws the solution pipe of the first colour not yet joined as the solution joins it, cutting
        /// back any pipe in its way.
        /// </summary>
        public void OnHintButtonTapped() {
            if (isLevelComplete || NumHintsRemaining <= 0)
                return;
            FlowLevel.Line s = CurrentLevel.solution.FirstOrDefault(sl => !MatchesSolution(sl));
            if (s == null)
                return;
            RemoveLine(LineOfColour(s.points[0].color));
            Line hint = new Line { tiles = new List<Tile>(), circlesList = new List<Image>(), cameFromHint = true };
            Lines.Add(hint);
            foreach (FlowLevel.Point p in s.points) {
                Tile t = grid.GetTile(p.col, p.row);
                if (t.Line != null)
                    CutAt(t.Line, t);
                AddTile(hint, t, justGaveHint: true);
            }
            NumHintsRemaining--;
            HintsUsed++;
            UpdateHintButton();
            UpdateLines();
            CheckSolved();
        }

        bool MatchesSolution(FlowLevel.Line s) {
            Line l = LineOfColour(s.points[0].color);
            return l != null && IsJoined(l) && l.tiles.Select(t => t.coords).ToHashSet().SetEquals(s.points.Select(p => new Vector2Int(p.col, p.row)));
        }

        void Track(LevelEventType eventType) {
            firebaseLogger.Log(new List<string> { "eventType", "level", "hintsUsed", "timeMs" }, new List<object> { eventType, Level, HintsUsed, TimeSoFarOnThisPuzzle });
        }

        /// <summary>
        /// The saved text's parts, before it is restored: only logged.
        /// </summary>
        void OnSerializedPartTokens(string[] tokens) {
            Log("Saved state parts: " + tokens.Length);
        }
    }
}
