/*
 * Turns mouse and touch input into one-step direction vectors such as (1, 0) or (0, -1), returning
 * (0, 0) when nothing qualifies. GetSwipe is called once per frame. It records timed pointer
 * positions in touchPositions, starting a new list when a press begins after the previous gesture
 * has produced a swipe, then passes control to GetSwipeInternal. With detectSwipeOnlyAfterRelease
 * set, the press and release points are compared in CheckSwipe; otherwise CheckTap adds extra
 * points and averages the steps between them. A swipe recognised in CheckSwipe adds to shared
 * counters on SynchronizedRatios, calls ReportHV and records the timing between swipes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;

namespace CalveNor.SyviRex {
    [Serializable]
    public partial class SwipeDetector : MonoBehaviour {
        [SerializeField] public bool detectSwipeOnlyAfterRelease;
        [SerializeField] public SwipeType swipeType;

        [SerializeField] public bool requireFingerUpBetweenSwipes;
        [Tooltip("If requireFingerUpBetweenSwipes is false, then, when the finger is not yet up, have a slightly increased minimum threshold in order to accept the movement as a swipe.")]
        [SerializeField] public bool beforeFingerUpIncreaseThresholdIfAllowing;
        [Tooltip("If enabled, tapping always results in some move depending on where the tap is relative to center, " +
                 "whereas if disabled, the tap has to be clearly to the right/left/top/bottom.")]
        [SerializeField] public bool tapControlsAlwaysLeadToChangeInDirection;

        /// <summary>
        /// Base distance limit in CheckSwipe; the flags there add to it or subtract from it.
        /// </summary>
        private float swipeDistanceThreshold;
        [SerializeField] private float swipeTimeThreshold;
        [SerializeField] private float increaseThresholdAsNotTouchUpAmount;

        private Vector2
            touchStart,
            touchEnd;

        private DateTime fingerDownTime, fingerUpTime;
        // Starts set so the first press begins a gesture.
        private bool alreadySwiped = true;
        /// <summary>
        /// Counts the swipes within the current gesture, starting at 1 and reset on each restart;
        /// only the debug logs read it.
        /// </summary>
        private int alreadySwipedN = 1;

        private record PosAndTime(Vector2 pos, DateTime time);
        /// <summary>
        /// Times of the last two swipes. On each swipe the previous value moves to
        /// prevPrevSwipeFromSwipeTime when it has one, and the current time becomes
        /// previousSwipeFromSwipeTime.
        /// </summary>
        private DateTime? previousSwipeFromSwipeTime, prevPrevSwipeFromSwipeTime;

        /// <summary>
        /// Fed with the time between consecutive swipes, in seconds; Start creates it with a window
        /// of 3.
        /// </summary>
        [NaughtyAttributes.ReadOnly] private WeightedAverage recentSwipeRatio;

        private DebugOptions debugOptions;
        private List<PosAndTime> touchPositions = new();
        /// <summary>
        /// Stored by each GetSwipe call and read by CheckSwipe within the same call chain.
        /// </summary>
        private Vector2Int? incThreshDir1, incThreshDir2;
        private Action onDiagonalSwipe;

        /// <summary>
        /// Must run before GetSwipe, which reads debugOptions. The screen size is captured once
        /// here into the virtual width and height.
        /// </summary>
        public void Start() {
            debugOptions = DebugOptions.Instance;
            Profiler.BeginSample("SwipeDetector.Start callbacks");
            Profiler.EndSample();
            Profiler.BeginSample("SwipeDetector screen size");
            var size = new Vector2(Screen.width, Screen.height);
            Profiler.EndSample();
            virtualScreenW = size.x;
            virtualScreenH = size.y;
            recentSwipeRatio = new(3, (a, b) => a == 0 ? b : b / a);
        }

        public void OnDestroy() {
            Profiler.EndSample();
        }

        private float virtualScreenW, virtualScreenH;
        
        /// <summary>
        /// Formats a time down to milliseconds.
        /// </summary>
        private static string TimeToString(DateTime dt) => $"{dt:HH:mm:ss.fff}";

        public Vector2Int GetSwipe(AllowedPlanes allowedPlanes = AllowedPlanes.Both, bool lowerThreshold = false,
            Vector2Int? incThreshForDir1 = null, Vector2Int? incThreshForDir2 = null, Action onDiagonalSwipe = null) {
            this.incThreshDir1 = incThreshForDir1;
            this.incThreshDir2 = incThreshForDir2;
            this.onDiagonalSwipe = onDiagonalSwipe;
            Profiler.BeginSample("swipedetector get swipe");
            var now = DateTime.Now;
            
            // The copies carry only phase and deltaTime, so positions below are read from
            // Input.touches directly; both arrays keep the same order, so an index found in one
            // fits the other.
            var touches = TranslateTouchesToScreenResolutionInvariant(Input.touches);
            var anyMouseDown = Input.GetMouseButtonDown(0);
            var anyTouchesBegan = touches.Any(c => c.phase == TouchPhase.Began);
            // A touch that ends with a movement delta under 0.001 also counts as a gesture start.
            var anyTouchesEndedWithoutPreviousMove = Input.touches.Any(c => c.phase == TouchPhase.Ended && Vector3.Magnitude(c.deltaPosition) < 0.001);
            // A new gesture starts only after the previous one has produced a swipe, which is why
            // alreadySwiped starts out true.
            var isRestart = alreadySwiped && (anyMouseDown || anyTouchesBegan || anyTouchesEndedWithoutPreviousMove);
            if (isRestart) {
                Profiler.BeginSample("initialize gesture");
                if(debugOptions.debugSwipeDetection)
                    Debug.Log($" | STARTING. Resetting alreadySwiped from {alreadySwipedN}");
                fingerUpTime = now;
                fingerDownTime = now;
                alreadySwiped = false;
                alreadySwipedN = 1;
                // The start position comes from a began touch, falling back to an ended one; a
                // mouse press takes precedence over both.
                var startTouch = Array.FindIndex(touches, c => c.phase == TouchPhase.Began);
                if (startTouch < 0)
                    startTouch = Array.FindIndex(touches, c => c.phase == TouchPhase.Ended);
                touchPositions = new() {
                    new(anyMouseDown ? (Vector2) Input.mousePosition : Input.touches[startTouch].position, now)
                };
                touchStart = touchPositions[0].pos;
                Profiler.EndSample();
            } else if (Input.GetMouseButton(0)) {
                Profiler.BeginSample("regular tap");
                touchPositions.Add(new(Input.mousePosition, now));
                Profiler.EndSample();
            } else if (Input.touches.Length > 0) {
                Profiler.BeginSample("touches handling 1");
                // Touches only add points when they begin or end, and a beginning touch reopens
                // the gesture for detection.
                foreach (var touch in Input.touches) {
                    if (touch.phase == TouchPhase.Began) {
                        Profiler.BeginSample("began");
                        if(touchPositions == null)
                            touchPositions = new();
                        alreadySwiped = false;
                        touchPositions.Add(new(touch.position, now));
                        Profiler.EndSample();
                    } else if (touch.phase == TouchPhase.Ended) {
                        Profiler.BeginSample("ended");
                        touchPositions.Add(new(touch.position, now));
                        Profiler.EndSample();
                    }
                }
                Profiler.EndSample();
            }
            
            Profiler.BeginSample("touches handling 2");
            var ret = GetSwipeInternal(allowedPlanes, lowerThreshold);
            Profiler.EndSample();

            Profiler.EndSample();
            return ret;
        }

        private TouchInf[] TranslateTouchesToScreenResolutionInvariant(Touch[] touches) {
            return touches.Select(c => new TouchInf { phase = c.phase, deltaTime = c.deltaTime }).ToArray();
        }

        /// <summary>
        /// In release mode the press position is stored when the press starts and compared when it
        /// is released, with isTouchEnd true; every other frame returns zero. Otherwise CheckTap
        /// decides.
        /// </summary>
        private Vector2Int GetSwipeInternal(AllowedPlanes allowedPlanes, bool lowerThreshold) {
            if (detectSwipeOnlyAfterRelease) {
                Profiler.BeginSample("detectSwipeOnlyAfterRelease");
                if (Input.GetMouseButtonDown(0)) {
                    touchStart = Input.mousePosition;
                } else if (Input.GetMouseButtonUp(0)) {
                    touchEnd = Input.mousePosition;
                    return CheckSwipe(false, lowerThreshold, false, true);
                }
                else if (Input.touches.Length > 0) {
                    Touch t = Input.touches[0];
                    if (t.phase == TouchPhase.Began) {
                        touchStart = t.position;
                    } else if (t.phase == TouchPhase.Ended) {
                        touchEnd = t.position;
                        return CheckSwipe(false, lowerThreshold, false, true);
                    }
                }
                return default;
            } else {
                return CheckTap(allowedPlanes, DateTime.Now);
            }
        }

        /// <param name="adj">0 - no adjustment, -1 - negative adjustment, 1 - positive adjustment</param>
        private float AdjustedSwipeTimeThreshold(float adj) =>
            beforeFingerUpIncreaseThresholdIfAllowing && !Input.GetMouseButton(0) ? swipeTimeThreshold - (adj > 0 ? 0.5f : -0.5f) * adj :
            swipeTimeThreshold;

        /// <summary>
        /// Acts only on the frame the mouse button goes down, because both the held and the pressed
        /// tests must be true; on any other frame it returns zero and leaves touchPositions alone.
        /// </summary>
        private Vector2Int CheckTap(AllowedPlanes allowedPlanes, DateTime now) {
            Profiler.BeginSample("CheckTap");
            var g1 = Input.GetMouseButton(0);
            var g2 = Input.GetMouseButtonDown(0);
            if (debugOptions.debugSwipeDetection)
                Debug.Log($"will return true? {g1} / {g2}");
            if (!g1 || !g2) {
                Profiler.EndSample();
                return default;
            }

            var firstPos = (Vector2) Input.mousePosition;
            var adjDists = new List<AdjPosData>();
            // Entries flagged true step along y by a thirtieth of the screen height, and entries
            // flagged false step along x by a thirtieth of the width. Each run of steps stops when
            // a step no longer changes the position or when it passes four screen sizes from the
            // origin. Every added point carries the same time, now.
            const float taploosenessRatio = 30f;
            adjDists.Add(new(-(Screen.height/taploosenessRatio), true));
            adjDists.Add(new(Screen.height/taploosenessRatio, true));
            adjDists.Add(new(-(Screen.width/taploosenessRatio), false));
            adjDists.Add(new(Screen.width/taploosenessRatio, false));
            foreach (var offsets in adjDists) {
                var adjPos = firstPos;
                while (true) {
                    var prev = adjPos;
                    adjPos += new Vector2(offsets.Horizontal ? 0 : offsets.Size, offsets.Horizontal ? offsets.Size : 0);
                    if (prev == adjPos || (Mathf.Abs(adjPos.x) > Screen.width*4 || Mathf.Abs(adjPos.y) > Screen.height*4))
                        break;
                    touchPositions.Add(new(adjPos, now));
                }
            }
            // After sorting, points recorded earlier come first. The filter then cuts everything
            // before the last gap of more than 150 ms, so an earlier gesture's points go.
            touchPositions.Sort((p1, p2) => p1.time.CompareTo(p2.time));
            // remove points where the time difference between them and the next is more than x (we only care about max. x ms after a move)
            {
                // Walks backwards and, at the first gap over 150 ms between a point and the one
                // after it, drops that point and everything before it. Example: times of 0, 100,
                // 400 and 420 ms leave only the 400 and 420 ms points.
                int i = touchPositions.Count - 1;
                DateTime? prev = default;
                for(; i >= 0; i--) {
                    var t = touchPositions[i].time;
                    if (i < touchPositions.Count - 1 && prev - t > TimeSpan.FromMilliseconds(150)) {
                        touchPositions.RemoveRange(0, i + 1);
                        break;
                    }
                    prev = t;
                }
            }
            var xs = new List<double>();
            var ys = new List<double>();
            var result = Vector2Int.zero;
            touchStart = touchPositions[0].pos;
            touchEnd = touchPositions[^1].pos;
            if (tapControlsAlwaysLeadToChangeInDirection) {
                result = CheckSimpleTap(now);
            } else {
                // Differences between consecutive points; at least three steps, which means four
                // points, are needed before a direction is chosen.
                for (int i = 0; i < touchPositions.Count - 1; i++) {
                    var t1 = touchPositions[i];
                    var t2 = touchPositions[i + 1];
                    xs.Add(t2.pos.x - t1.pos.x);
                    ys.Add(t2.pos.y - t1.pos.y);
                }
                if (ys.Count >= 3 && xs.Count >= 3) {
                    var (yAverage, xAverage) = (ys.Average(), xs.Average());
                    Debug.Log($"yAverage: {yAverage}, xAverage: {xAverage}");
                    // An average step larger than 9.5 in size selects that axis. The horizontal
                    // test runs second, so it wins when both pass. Example: x 12 and y -20 with
                    // Both gives (1, 0).
                    if ((allowedPlanes == AllowedPlanes.Vertical || allowedPlanes == AllowedPlanes.Both) && Math.Abs(yAverage - 0) > 9.5f)
                        result = new Vector2Int(0, yAverage < 0 ? -1 : 1);
                    if ((allowedPlanes == AllowedPlanes.Horizontal || allowedPlanes == AllowedPlanes.Both) && Math.Abs(xAverage - 0) > 9.5f)
                        result = new Vector2Int(xAverage < 0 ? -1 : 1, 0);
                }
            }
            Profiler.EndSample();
            return result;
        }

        /// <summary>
        /// Runs only while the current gesture has not yet swiped, unless
        /// increaseThresholdAsNotTouchUp is set. The distance limit is the base, plus the amount
        /// when increaseThreshold is set, plus or minus two thirds of the amount depending on
        /// lowerThreshold. Example: a base of 50 and an amount of 30 give 70, or 30 with
        /// lowerThreshold. Release mode times the gesture from fingerDownTime; otherwise it uses
        /// the span of the recorded points.
        /// </summary>
        private Vector2Int CheckSwipe(bool increaseThreshold, bool lowerThreshold, bool increaseThresholdAsNotTouchUp, bool isTouchEnd) {
            if (debugOptions.debugSwipeDetection)
                Debug.Log($"[regular check] increaseThreshold = {increaseThreshold}; lowerThreshold = {lowerThreshold}; increaseThresholdAsNotTouchUp = {increaseThresholdAsNotTouchUp}; isTouchEnd = {isTouchEnd}; alreadySwiped: {alreadySwiped} ({alreadySwipedN})");
            if (!alreadySwiped || increaseThresholdAsNotTouchUp) {
                Profiler.BeginSample("CheckSwipe alreadySwiped: false");
                Vector2
                    currentSwipe = (Vector2) Input.mousePosition - (isTouchEnd ? touchStart : touchPositions[0].pos),
                    swipeDirection;
                if (currentSwipe.magnitude > (swipeDistanceThreshold
                                              + (increaseThreshold ? increaseThresholdAsNotTouchUpAmount : 0)
                                              + (lowerThreshold ? -1 : 1) * increaseThresholdAsNotTouchUpAmount * (2f/3f))
                                              && (isTouchEnd
                                                  ? (DateTime.Now - fingerDownTime).TotalSeconds
                                                  : (touchPositions[^1].time - touchPositions[0].time).TotalSeconds)
                                              < AdjustedSwipeTimeThreshold((increaseThresholdAsNotTouchUp ? increaseThreshold ? -1 : 1 : 0) * (-2f/3f) /* -2/3f because, we want to do the opposite of slow and fast increase sign, OR no change when not touch up */)) {
                    Profiler.BeginSample("swipe started!");
                    alreadySwiped = true;
                    swipeDirection = new Vector2(currentSwipe.x, currentSwipe.y).normalized;
                    
                    if (debugOptions.debugSwipeDetection)
                        Debug.Log($"yes -- {currentSwipe.magnitude >= swipeDistanceThreshold + increaseThresholdAsNotTouchUpAmount} / {AdjustedSwipeTimeThreshold(0)}");
                    if(debugOptions.debugSwipeDetection)
                        Debug.Log($" | completed {alreadySwipedN}");
                    alreadySwipedN++;
                    if(debugOptions.debugSwipeDetection)
                        Debug.Log(" | empty");
                    // With a diagonal callback present, the direction is forced onto one axis:
                    // horizontal when incThreshDir1 is left or right, otherwise vertical.
                    if (onDiagonalSwipe != null)
                        if (incThreshDir1 == Vector2Int.left || incThreshDir1 == Vector2Int.right)
                            swipeDirection = swipeDirection.x > 0 ? Vector2.right : Vector2.left;
                        else
                            swipeDirection = swipeDirection.y > 0 ? Vector2.up : Vector2.down;
                    // An x beyond plus or minus 0.5 becomes plus or minus 1, and the leftover y,
                    // under 0.87 in size, truncates to 0 in the final cast. Otherwise y becomes
                    // plus or minus 1. Example: a swipe of (80, 30) gives (1, 0), while (30, 80)
                    // gives (0, 1).
                    if(swipeDirection.x>0.5f)
                        swipeDirection.x = 1;
                    else if(swipeDirection.x<-0.5f)
                        swipeDirection.x = -1;
                    else {
                        swipeDirection.x = 0;
                        swipeDirection.y = swipeDirection.y > 0 ? 1 : -1;
                        if (incThreshDir2.HasValue && swipeDirection == (Vector2) incThreshDir2.Value)
                            onDiagonalSwipe?.Invoke();
                        
                    }
                    var now = DateTime.Now;
                    if (previousSwipeFromSwipeTime != default) {
                        prevPrevSwipeFromSwipeTime = previousSwipeFromSwipeTime;
                    }
                    previousSwipeFromSwipeTime = now;
                    if(debugOptions.debugSwipeDetection)
                        Debug.Log("Swipe at time: " + previousSwipeFromSwipeTime.Value.ToString("HH:mm:ss.fff"));

                    // The counters use the negated direction. Since one axis is 1 or -1 and the
                    // other truncates to 0, each swipe adds a length of 1 to the all-swipes total.
                    var xDiff = -(int)swipeDirection.x;
                    var yDiff = -(int)swipeDirection.y;
                    var swipeModsInputAxes = (float) Math.Sqrt(Math.Pow(xDiff, 2) + Math.Pow(yDiff, 2));
                    SynchronizedRatios.Instance.AllSwipesInput = new() {
                        SwipeModsInput = SynchronizedRatios.Instance.AllSwipesInput.SwipeModsInput + swipeModsInputAxes
                    };
                    SynchronizedRatios.Instance.VerticalInput = new() {
                        SwipeModsInput = SynchronizedRatios.Instance.VerticalInput.SwipeModsInput + yDiff
                    };
                    SynchronizedRatios.Instance.HorizontalInput = new() {
                        SwipeModsInput = SynchronizedRatios.Instance.HorizontalInput.SwipeModsInput + xDiff
                    };

                    ReportHV(swipeDirection.x > 0, swipeDirection.x < 0, swipeDirection.y > 0, swipeDirection.y < 0);

                    // Because the time shift above has already happened, this is the time since
                    // the previous swipe. Example: swipes at 0, 0.4 and 1.0 s append 0.4 and then
                    // 0.6.
                    var diff = prevPrevSwipeFromSwipeTime.HasValue
                        ? now - prevPrevSwipeFromSwipeTime
                        : TimeSpan.Zero;
                    
                    var diffSeconds = diff.Value.TotalSeconds;
                    if (diff.Value.TotalMilliseconds > 1) {
                        recentSwipeRatio.Append(diffSeconds);
                        if(debugOptions.debugSwipeDetection)
                            Debug.Log(
                                $"Time since the prev. two swipes in milliseconds (current average sec: {recentSwipeRatio.AverageLastNSeconds})");
                    }
                    Profiler.EndSample();
                    Profiler.BeginSample("vector sanity checks");
                    Profiler.EndSample();

                    return new Vector2Int((int)swipeDirection.x, (int)swipeDirection.y);
                } else {
                    if(debugOptions.debugSwipeDetection)
                        Debug.Log(" == " + (DateTime.Now - fingerDownTime).TotalSeconds);
                }
                Profiler.EndSample();
            } else {
                // Once the gesture has swiped, later checks only record the current time as
                // fingerUpTime.
                fingerUpTime = DateTime.Now;
                if(debugOptions.debugSwipeDetection)
                    Debug.Log($"not swiped? {fingerUpTime}");
            }
            return new Vector2Int(0, 0);
        }

        /// <summary>
        /// Holds only the phase and deltaTime of a touch, with no position.
        /// </summary>
        public class TouchInf {
            public TouchPhase phase;
            public float deltaTime;
        }

        public enum AllowedPlanes {
            Horizontal, Vertical, Both
        }
    }
}
