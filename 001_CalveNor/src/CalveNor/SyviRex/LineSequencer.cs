/*
 * Tracks a drag across a set of UI objects and draws a polyline through the ones touched, in the
 * order they were reached. CheckTouches is called each frame with the candidate objects and a set
 * of callbacks. It converts mouse or first-touch positions into canvas units with AdjustPoint and
 * finds the object under the pointer. It then either appends that object through AddObjectToLine
 * or trims the tail when the pointer moves back, and reports each change through the callbacks.
 * Circle images thicken the drawn line at its ends and segment midpoints; they move between a live
 * list and a reuse cache rather than being destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI.Extensions;

namespace CalveNor.SyviRex {
    public class LineSequencer<T> : MonoBehaviour where T : MonoBehaviour {
        [SerializeField] private UILineRenderer lineRenderer;
        [SerializeField] private Canvas canvas;
        private Camera mainCamera;

        public void SetLineThickness(float thickness) {
            lineRenderer.LineThickness = thickness;
        }

        public void SetLineColour(Color c) {
            lineRenderer.color = c;
        }
        
        /// <summary>
        /// The lookup repeats on each access while Camera.main is null and is kept once found; the
        /// touch pass of CheckTouches is skipped while it stays null.
        /// </summary>
        private Camera MainCamera => mainCamera ??= Camera.main;

        /// <summary>
        /// Holds the last pointer position tested by GetObjAtPosition, already converted by
        /// AdjustPoint, so it can be inspected in debugging.
        /// </summary>
        [NonSerialized] public Vector2 debugTouchPoint;

        /// <summary>
        /// Converts a screen-pixel position into an offset from the screen centre in the
        /// CanvasScaler's reference-resolution units, looking the scaler up in the parents on first
        /// use. Example: on a 2160x3840 screen with a 1080x1920 reference both scales are 2, so
        /// (1080, 1920) maps to (0, 0) and (2160, 3840) maps to (540, 960).
        /// </summary>
        public Vector2 AdjustPoint(Vector2 p) {
            if(canvasScaler == null)
                canvasScaler = GetComponentInParent<UnityEngine.UI.CanvasScaler>();
            var referenceResolution = canvasScaler.referenceResolution;
            var xScale = Screen.width / referenceResolution.x;
            var yScale = Screen.height / referenceResolution.y;
            return (p - new Vector2(Screen.width / 2f, Screen.height / 2f)) / new Vector2(xScale, yScale);
        }

        /// <summary>
        /// Returns the first object in list order that isTouching accepts for the converted point
        /// and the canvas scale factor. The `t ? t : null` uses Unity's object truth test, so a
        /// destroyed object comes back as a real null.
        /// </summary>
        private T GetObjAtPosition(Vector2 pos, List<T> objs, Func<T, Vector2, float, bool> isTouching) {
            pos = AdjustPoint(pos);
            debugTouchPoint = pos;
            var t = objs.Find(o => isTouching(o, pos, canvas.scaleFactor));
            return t ? t : null;
        }

        private UnityEngine.UI.CanvasScaler canvasScaler;
        [SerializeField] private UnityEngine.UI.Image circlePrefab;
        /// <summary>
        /// circles holds the images currently shown on the line; circlesCache holds deactivated
        /// images waiting to be reused by GetCircle.
        /// </summary>
        private List<UnityEngine.UI.Image> circles, circlesCache;
        /// <summary>
        /// The ordered selection; entry i corresponds to lineRenderer.Points[i], and every add or
        /// remove path changes both together.
        /// </summary>
        [NaughtyAttributes.ReadOnly] public List<T> selectedObjs;
        [SerializeField] public bool drawUnfinishedSegment;
        [Tooltip("By default, the user has to go back to the previous point to 'undo' the last segment, but if this is set, they can go back to any previous point, and all points past this point will be thrown away.")] [SerializeField] public bool canJumpBackToAnyPoint;
        [Tooltip("Touch cancels happen when e.g. an incoming call comes, or when suspend - do we want to finish what was selected like on touch end, or do we prefer to rather clear the sequence and essentially abort?")] [SerializeField] public bool clearSequenceOnTouchCancel;
        /// <summary>
        /// Restarted each time a new press or touch begins in CheckTouches.
        /// </summary>
        public TimerExcludingAppPauses timeSinceLastTouchBeginTimer;
        /// <summary>
        /// Clears the selection, the line and the circles without calling any deselection callback;
        /// the local reset inside CheckTouches sends those first.
        /// </summary>
        public void Reset() {
            selectedObjs.Clear();
            lineRenderer.Points = new Vector2[] { };
            FreeCircles(circles);
        }

        /// <summary>
        /// Adopts the caller's list itself, so later changes made by CheckTouches are visible
        /// through it, and rebuilds the points from each object's centre. Circles are left as they
        /// were.
        /// </summary>
        public void SetSelectedObjs(List<T> objs, Func<T, Vector3> getCenterPos) {
            selectedObjs = objs;
            lineRenderer.Points = selectedObjs.Count > 0 ? selectedObjs.Select(o => (Vector2) getCenterPos(o)).ToArray() : new Vector2[]{};
        }

        /// <summary>
        /// Per-frame entry point with a mouse pass followed by a touch pass. maxSelectedObjs caps
        /// the sequence length, and nothing happens when objs is empty.
        /// </summary>
        public void CheckTouches(
            List<T> objs,
            int maxSelectedObjs,
            Func<T, Vector2, float, bool> isTouching,
            Action<T> onSelected,
            Action<T, bool> onDeselected,
            Func<T, Vector3> getCenterPos,
            Action onTouchEnded,
            Action listUpdatedMaybe,
            Func<List<T>, string> toString,
            Action<List<T>, bool> onDeselectedMultiple = null
        ) {
            if (!objs.Any()) return;
            // A second finger aborts the sequence at once; onTouchEnded fires, but onDeselected is
            // not called for the dropped objects.
            if (Input.touches.Length > 1) {
                // prevent accidentally selecting stuff using more than one finger
                Reset();
                onTouchEnded?.Invoke();
                return;
            } 
            // Appends only below the cap, never the current last object, and, unless
            // canJumpBackToAnyPoint is set, never the second-to-last object, because that object
            // is the undo target. Example: with A,B,C selected, moving over B adds nothing, and
            // the undo step below removes C.
            void addIfNotLast(T obj) {
                if (selectedObjs.Count < maxSelectedObjs && (selectedObjs.Count == 0 || selectedObjs.Last() != obj) && (canJumpBackToAnyPoint || selectedObjs.Count < 2 || selectedObjs[selectedObjs.Count - 2] != obj)) {
                    AddObjectToLine(obj, getCenterPos);
                    onSelected(obj);
                }
            }
            // Sends onDeselected(obj, true) for every selected object before clearing everything.
            void reset() {
                selectedObjs.ForEach(c => onDeselected(c, true));
                Reset();
            }
            // On the release frame no button is held any more, so that release is handled here.
            if (!Input.anyKey && Input.GetMouseButtonUp(0)) onTouchEnded();
            // Unity counts held mouse buttons in Input.anyKey, so this block runs on every frame a
            // button is down.
            if (Input.anyKey) {
                // A new press starts a fresh sequence: the timer restarts and the previous
                // selection is deselected and cleared.
                if (Input.GetMouseButtonDown(0)) {
                    timeSinceLastTouchBeginTimer.Reset();
                    reset();
                }
                if (Input.GetMouseButtonUp(0)) {
                    onTouchEnded();
                }
                // Hit-testing runs on every held frame, so dragging over an object selects it as
                // soon as the pointer enters it.
                var t = GetObjAtPosition(Input.mousePosition, objs, isTouching);
                if (t != null) {
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                        addIfNotLast(t);
                    // Undo only triggers on an item already in the sequence other than the start.
                    // By default only the one before the last counts, which is the item the finger has just
                    // moved back onto. With canJumpBackToAnyPoint, any earlier item counts.
                    if (selectedObjs.Count > 1 && selectedObjs.Contains(t) && (!canJumpBackToAnyPoint ? selectedObjs[selectedObjs.Count - 2] == t : t != selectedObjs[0])) {
                        
                        // Snapshot of the sequence before trimming, taken ahead of the
                        // listUpdatedMaybe notification.
                        var prevObjs = new List<T>(selectedObjs);
                        int iter = 0;
                        // Each frame removes at most one object. In default mode the first pass
                        // removes the last object, which leaves t as the last; the iter check
                        // stops any further pass. With canJumpBackToAnyPoint the loop breaks after
                        // one removal. onDeselectedMultiple sees the list before the removal, and
                        // a MissingReferenceException from a destroyed object is logged while the
                        // removal still goes ahead.
                        while (selectedObjs.Last() != t) {
                            if (!canJumpBackToAnyPoint && iter > 0) {
                                break;
                            }
                            try {
                                onDeselectedMultiple?.Invoke(selectedObjs, true);
                                onDeselected(selectedObjs.Last(), true);
                            } catch(MissingReferenceException exception) {
                                Debug.Log($"[CheckTouches() mouse] exception: {exception}");
                            }
                            selectedObjs.RemoveAt(selectedObjs.Count - 1);
                            // Drops the final point so the points stay aligned with selectedObjs.
                            lineRenderer.Points = lineRenderer.Points[0..^1];
                            iter++;
                            if (canJumpBackToAnyPoint)
                                break;
                        }
                        if (prevObjs != selectedObjs) {
                            listUpdatedMaybe?.Invoke();
                        }
                    }
                } else if (canJumpBackToAnyPoint) {
                    if (Input.GetMouseButtonUp(0)) {
                        onTouchEnded();
                    }
                }
            }
            // Only the first touch is handled; a second touch has already caused an abort above.
            if (MainCamera == null) return;
            foreach(var finger in Input.touches.Take(1)) {
                if (finger.phase == TouchPhase.Began) {
                    timeSinceLastTouchBeginTimer.Reset();
                    reset();
                }
                if (finger.phase == TouchPhase.Ended) {
                    onTouchEnded();
                }
                var t = GetObjAtPosition(finger.position, objs, isTouching);
                if (t != null) {
                    // Unlike the mouse pass, a touch can add an object in any phase, including the
                    // frame it ends.
                    addIfNotLast(t);
                }
                // Same undo test as the mouse pass. Here each removal also returns the last circle
                // to the cache, and onDeselected runs after the object is removed from the list.
                if (selectedObjs.Count > 1 && selectedObjs.Contains(t) && (!canJumpBackToAnyPoint ? selectedObjs[selectedObjs.Count - 2] == t : t != selectedObjs[0])) {
                    var current = new List<T>(selectedObjs);
                    while (selectedObjs.Last() != t) {
                        try {
                            onDeselectedMultiple?.Invoke(selectedObjs, true);
                            var deleted = selectedObjs.Last();
                            selectedObjs.RemoveAt(selectedObjs.Count - 1);
                            lineRenderer.Points = lineRenderer.Points[0..^1];
                            // Raises an exception if the image's destroy token is already
                            // cancelled, before the image is deactivated and moved into
                            // circlesCache.
                            circles.Last().destroyCancellationToken.ThrowIfCancellationRequested();
                            circles.Last().gameObject.SetActive(false);
                            circlesCache.Add(circles.Last());
                            circles.Remove(circles.Last());
                            onDeselected(deleted, true);
                        } catch(MissingReferenceException exception) {
                            Debug.Log($"[CheckTouches() touch] exception: {exception}");
                        }
                        // In default mode only one object is removed per frame; with
                        // canJumpBackToAnyPoint the loop keeps trimming until t is last.
                        if (!canJumpBackToAnyPoint) {
                            break;
                        }
                    }
                    // Only when the sequence actually got shorter are listeners told and the
                    // circles rebuilt to fit the new line.
                    if (current != selectedObjs && (current.Count - selectedObjs.Count) > 0) {
                        listUpdatedMaybe?.Invoke();
                        AddCirclesToCornersAndEnds(gameObject, lineRenderer, circles);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the most recently cached circle, reactivates it and reparents it; with an empty
        /// cache it instantiates the prefab under parent instead.
        /// </summary>
        private UnityEngine.UI.Image GetCircle(GameObject parent) {
            UnityEngine.UI.Image circle;
            if (circlesCache.Count > 0) {
                circle = circlesCache.Last();
                circlesCache.Remove(circle);
                circle.gameObject.SetActive(true);
                circle.transform.parent = parent.transform;
            } else {
                var (wanted, wantedParent) = (circlePrefab, parent.transform);
                Profiler.BeginSample("UISequencer GetCircle Instantiate");
                circle = Instantiate(wanted, wantedParent);
                Profiler.EndSample();
            }
            return circle;
        }

        /// <summary>
        /// Does no checks of its own; addIfNotLast applies the cap and the duplicate rules before
        /// calling it. Every circle is rebuilt on each append.
        /// </summary>
        public void AddObjectToLine(T obj, Func<T, Vector3> getCenterPos) {
            selectedObjs.Add(obj);
            lineRenderer.Points = lineRenderer.Points.Append((Vector2) getCenterPos(obj)).ToArray();
            AddCirclesToCornersAndEnds(gameObject, lineRenderer, circles);
        }

        /// <summary>
        /// Deactivates every image in the given list, moves all of them into circlesCache and
        /// empties the list.
        /// </summary>
        public void FreeCircles(List<UnityEngine.UI.Image> circlesList) {
            circlesList.ForEach(image => image.destroyCancellationToken.ThrowIfCancellationRequested());
            circlesList.ForEach(image => image.gameObject.SetActive(false));
            circlesCache.AddRange(circlesList);
            circlesList.Clear();
        }

        /// <summary>
        /// There are two ways to draw circles instead of lines, as an approximation: as circles in the corner, and overlapping (in case
        /// the line is too short to be displayed. Both are necessary because if the line is too short, but we don't show overlapping
        /// circles, we get weird line artifacts. On the flip side, if the line is very long, then if we always have overlapping circles,
        /// there would be weird artifacts at the corners.
        /// </summary>
        public void AddCirclesToCornersAndEnds(GameObject parent, UILineRenderer renderer, List<UnityEngine.UI.Image> circlesList) {
            // Everything is freed first so the circles always match the current points; lines of
            // two or fewer points get no circles at all.
            FreeCircles(circlesList);

            if (renderer.Points.Length <= 2) return;

            // For n > 2 points this places 2 + 2(n - 2) circles. Example with P0..P3: the ends sit
            // on P0 and P3, P1 adds the midpoints of P0P1 and P1P2, and P2 adds the midpoints of
            // P1P2 and P2P3, so the inner segment's midpoint is covered twice.
            for (var i = 0; i < renderer.Points.Length; i++) {
                var p = renderer.Points[i];
                // ends
                if (i == 0 || i == renderer.Points.Length - 1) {
                    var circle = GetCircle(parent);
                    circlesList.Add(circle);
                    // Line points are used directly as local positions under parent, with a
                    // diameter equal to the line thickness and the line's colour.
                    circle.transform.localPosition = p;
                    circle.rectTransform.sizeDelta = Vector2.one * renderer.LineThickness;
                    circle.color = renderer.color;
                }
                // center (to create a thicker line, since our current line cannot be that thick)
                else {
                    var prev = renderer.Points.BoundIndex(i - 1);
                    var next = renderer.Points.BoundIndex(i + 1);
                    var c2 = GetCircle(parent);
                    circlesList.Add(c2);
                    c2.transform.localPosition = (prev + p) / 2f;
                    c2.rectTransform.sizeDelta = Vector2.one * renderer.LineThickness;
                    c2.color = renderer.color;
                    var c3 = GetCircle(parent);
                    circlesList.Add(c3);
                    c3.transform.localPosition = (p + next) / 2f;
                    c3.rectTransform.sizeDelta = Vector2.one * renderer.LineThickness;
                    c3.color = renderer.color;
                }
            }
        }
    }
}
