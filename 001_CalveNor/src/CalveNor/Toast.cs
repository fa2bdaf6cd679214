using NaughtyAttributes;
using UnityEngine;
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Debug = UnityEngine.Debug;
using UnityAssert = UnityEngine.Assertions;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CalveNor
{
    namespace SyviRex
    {
        /// <summary>
        /// One hint, identified by its key. The show count lives in the model under "Toast:"+key,
        /// so two toasts with the same key share one count.
        /// </summary>
        public class Toast
        {
            readonly ToastModel model;
            readonly string key;
            readonly string message;
            readonly float duration;
            readonly float extendHeight;
            readonly float yOffset;
            readonly bool landscape;
            readonly float opacity;

            /// <summary>
            /// A null message throws inside Count, before any formatting.
            /// </summary>
            static string FormatToastMessage(string message)
            {
                // Asterisks in the message are only a signal. They are all stripped and at most
                // one is put back, so a message with a single asterisk ends up with none.
                int numAsterisks = message.Count(c => c == '*');
                string msg = string.Concat(message.Where(c => c != '*'));
                // With two or more asterisks, " *" goes two characters before the end. For
                // example, "Tap *here*" strips to "Tap here" (length 8), the insert goes at index
                // 6, and the result is "Tap he *re". If the stripped text is shorter than 2
                // characters the index is negative and Insert throws.
                if (numAsterisks >= 2)
                {
                    int indexToInsert = msg.Length - 2;
                    msg = msg.Insert(indexToInsert," *");
                }

                // This runs after the insert, so the re-added asterisk is the only one that gets
                // tinted.
                msg = msg.Replace("*", "<color=#ffefc4>*</color>");
                
                return msg;
            }

            public string Key => key;
            
            public void ResetCount()
            {
                // The token must be set first so the adjustment below applies to this toast's
                // "Toast:"+key counter and not to whichever token was set before.
                model.numShows.SetToken("Toast:" + key);
                // A fixed negative of ten million is applied instead of reading the current value.
                // This brings back to zero only counts no larger than that amount, and anything
                // lower depends on how the counter handles negatives.
                model.numShows.AddOrSubtractCount(-10000000);
            }
            
            public bool Show(string reasonForDebugLog="", string textOverride="", GameObject pointAt=null, PointDir pointAtDir = PointDir.DownRight, Action onHide = null, bool userHidingDisabled = false, float? yOffsetOverride = null)
            {
                return false;
            }
            
            public int GetNumShows()
            {
                return 0;
            }
            
            public Timer GetLastShow()
            {
                return null;
            }

            public int ShowsThisGame { get; private set; }
            public long LastShowMsOrMax => 0;
        }
        
        /// <summary>
        /// Wraps a Toast and decides when to show it from counts of correct and confused events,
        /// plus timers for stuck detection.
        /// </summary>
        public class SmartToast
        {
            Toast toast;
            EventCounter correctEvents;
            EventCounter confusedEvents;
            int nConfusedSinceCorrect;
            Timer lastCorrectEvent;
            int nTimesSinceCorrect;
            MonoBehaviour parent;
            GameObject pointAt;
            PointDir pointAtDir;
            TimerExcludingAppPauses timeSinceLastTap;
            TimerExcludingAppPauses timeSinceLastGoodTap;
            TimerExcludingAppPauses timeSinceLevelStart;
            bool stuckShownAlreadySinceLastInput;

            public int NumCorrectThisSession => correctEvents.KeyCounterInSession(toast.Key);
            public int NumConfusedThisSession => confusedEvents.KeyCounterInSession(toast.Key);
            public Toast Toast => toast;
            public int NumShows => toast.GetNumShows();

            public void PointAt(GameObject obj, PointDir dir = PointDir.DownRight)
            {
            }
            public void PointAt(MonoBehaviour obj, PointDir dir = PointDir.DownRight)
            {
            }
            public void DontPointAtAnything()
            {
            }
            
            /// <summary>
            /// This clears only the shared show count of the wrapped toast. The correct and
            /// confused event counters are left alone.
            /// </summary>
            public void ResetCount()
            {
                toast.ResetCount();
            }

            public void OnCorrectInputForStuckConsideration()
            {
            }
            
            public void OnLevelStartForStuckConsideration()
            {
            }
            
            public void OnTickForStuckConsideration(float stucknessFactor)
            {
            }
            
            public void OnCorrectEvent()
            {
            }

            public void OnConfusedInputEventConsideringLevel(int level, bool considerLevel = true, int minN = -1, int minNBetweenShows = 3, string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onChoseToShow = null, Action onChoseNotToShow = null)
            {
            }
            
            public void CallOnConfusedAfter(float n, int minNBetweenShows = 3, string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onChoseToShow = null, Action onChoseNotToShow = null)
            {
            }
            
            public void OnConfusedInputEvent(string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onChoseToShow = null, Action onChoseNotToShow = null, Action onHide = null, int maxShowsPerGame = 9999, int waitExtraNEventsBeforeConsider = 0)
            {
            }
            
            bool OnConfusedInputEventInternal(string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onHide = null, int maxShowsPerGame = 9999, int waitExtraNEventsBeforeConsider = 0)
            {
                return false;
            }

            public void JustShowToast(string textOverride = "", Action onHide = null)
            {
            }
        }
        
        /// <summary>
        /// Limits how often a custom prompt may appear: a minimum number of occurrences first, a
        /// per-session cap, a lifetime cap and a minimum gap in seconds within a session.
        /// </summary>
        public class CustomToastCounter
        {
            TimerExAppPauses timeSinceLastShow;
            Model model;
            int numShowsThisSession;

            string NumShowsKey => null;

            string NumTimesSinceLastShowKey => null;

            int NumShows { get; set; }

            int NumTimesSinceLastShow { get; set; }

            public bool ShouldShow(int minTimesBeforeFirstShow = 0, int minFurtherTimesBeforeSecondShow = 3, int maxPerSession = 1, int maxShows = 2, float minSecondsBetweenInSameSession = 2 * 60)
            {
                return false;
            }

            public static bool ShouldShowForKey(string key, int minTimesBeforeFirstShow = 0, int minFurtherTimesBeforeSecondShow = 3, int maxPerSession = 1, int maxShows = 2, float minSecondsBetweenInSameSession = 2 * 60)
            {
                return false;
            }
            
            public void ResetCounts()
            {
            }
            
            public static void ResetCountsForKey(string key)
            {
            }
        }
        
        
        /// <summary>
        /// Reports player activity from the time since the last touch, compared against
        /// activityThresholdMs.
        /// </summary>
        class UserActiveChecker
        {
            TimerExcludingAppPauses timeSinceLastTouch;
            bool lastTouchWasTouchEnded;
            int activityThresholdMs;
            bool hadAnyTouch;

            public bool IsActive()
            {
                return false;
            }
        }
    }
}
