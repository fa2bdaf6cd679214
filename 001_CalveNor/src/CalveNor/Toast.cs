/*
 * Shows hint toasts one at a time and decides when they should appear. Toast holds a hint's text
 * and display settings. On Show it formats the text, creates the on-screen VistaToast and raises a
 * per-key show count in its model. The static VistaToast.attuale is the shared slot that keeps a
 * second toast off screen until the first one hides. SmartToast wraps a Toast and turns game
 * events (correct inputs, confused inputs, level starts and ticks) into a show or a no-show by
 * counts, timers and limits; CustomToastCounter gates other prompts by per-key counts saved in a
 * Model, and UserActiveChecker reports whether the player is touching the screen or just did.
 */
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
using UnityEngine.EventSystems;
using TMPro;
using Random = UnityEngine.Random;

namespace CalveNor
{
    namespace SyviRex
    {
        public partial class Toast
        {
            /// <summary>
            /// Holds the numShows counter; every access in this class first sets the "Toast:"+key
            /// token on it, so reads and changes go to this toast's entry.
            /// </summary>
            readonly ToastModel model;
            readonly string key;
            readonly string message;
            readonly float duration;
            readonly float extendHeight;
            readonly float yOffset;
            readonly bool landscape;
            readonly float opacity;
            /// <summary>
            /// Null until the first successful Show on this object; LastShowMsOrMax relies on that
            /// to tell a never-shown toast apart.
            /// </summary>
            Timer lastShow;

            /// <summary>
            /// A hint with its key and message, shown for duration seconds.
            /// </summary>
            public Toast(ToastModel model, string key, string message, float duration = 3f, float extendHeight = 0f, float yOffset = 0f, bool landscape = false, float opacity = 1f)
            {
                this.model = model;
                this.key = key;
                this.message = message;
                this.duration = duration;
                this.extendHeight = extendHeight;
                this.yOffset = yOffset;
                this.landscape = landscape;
                this.opacity = opacity;
            }

            /// <summary>
            /// Strips every asterisk, appends " *" when the original had two or more, and colours
            /// that star; with zero or one asterisk the result is just the stripped text, e.g.
            /// "Go*" becomes "Go" with no colour markup.
            /// </summary>
            static string FormatToastMessage(string message)
            {
                int numAsterisks = message.Count(c => c == '*');
                string msg = string.Concat(message.Where(c => c != '*'));
                // With two or more asterisks, " *" goes at the end. For example, "Tap *here*"
                // strips to "Tap here" (length 8), the insert goes at index 8, and the result
                // is "Tap here *".
                if (numAsterisks >= 2)
                {
                    int indexToInsert = msg.Length;
                    msg = msg.Insert(indexToInsert," *");
                }

                // By now the only asterisk left is the appended one, so at most one colour tag is
                // added.
                msg = msg.Replace("*", "<color=#ffefc4>*</color>");
                
                return msg;
            }

            public string Key => key;
            
            /// <summary>
            /// Subtracts ten million from this key's count, which takes any smaller count to zero
            /// or below, so limits compared with GetNumShows, such as limitForSecondCase, pass
            /// again.
            /// </summary>
            public void ResetCount()
            {
                model.numShows.SetToken("Toast:" + key);
                model.numShows.AddOrSubtractCount(-10000000);
            }
            
            /// <summary>
            /// Returns false with no other effect while a toast is up; otherwise a non-empty
            /// textOverride replaces the stored message, yOffsetOverride replaces yOffset, and the
            /// show is counted in the model, in ShowsThisGame and by a fresh lastShow timer.
            /// </summary>
            public bool Show(string reasonForDebugLog="", string textOverride="", GameObject pointAt=null, PointDir pointAtDir = PointDir.DownRight, Action onHide = null, bool userHidingDisabled = false, float? yOffsetOverride = null)
            {
                // One toast at a time: while one is up, another is not shown.
                if (VistaToast.attuale != null)
                    return false;
                string testo = FormatToastMessage(string.IsNullOrEmpty(textOverride) ? message : textOverride);
                // Mostra sets VistaToast.attuale, which makes later calls return false until this
                // toast hides.
                VistaToast.Mostra(testo, duration, yOffsetOverride ?? yOffset, extendHeight, landscape, opacity, pointAt, pointAtDir, userHidingDisabled, onHide);
                model.numShows.SetToken("Toast:" + key);
                model.numShows.AddOrSubtractCount(1);
                ShowsThisGame++;
                lastShow = new Timer();
                if (!string.IsNullOrEmpty(reasonForDebugLog))
                    Debug.Log("Toast " + key + ": " + reasonForDebugLog);
                return true;
            }
            
            public int GetNumShows()
            {
                model.numShows.SetToken("Toast:" + key);
                return model.numShows.Count;
            }
            
            public Timer GetLastShow()
            {
                return lastShow;
            }

            /// <summary>
            /// Counts successful Shows on this instance only; SmartToast compares it with its
            /// per-game caps.
            /// </summary>
            public int ShowsThisGame { get; private set; }
            /// <summary>
            /// A never-shown toast reports long.MaxValue, so a test such as "last shown more than N
            /// ms ago" passes for it.
            /// </summary>
            public long LastShowMsOrMax => lastShow != null ? lastShow.Ms : long.MaxValue;

            /// <summary>
            /// The toast on screen: its text in a box under the canvas, near the object it points
            /// at or low in the middle; it goes after its time, or when tapped unless that is off.
            /// </summary>
            public class VistaToast : MonoBehaviour, IPointerClickHandler
            {
                /// <summary>
                /// The toast now on screen, or null; Toast.Show refuses while it is set, and
                /// Nascondi clears it only if it still points at itself.
                /// </summary>
                public static VistaToast attuale;
                public TextMeshProUGUI testo;
                float tempoRimasto;
                bool hidingDisabilitato;
                Action onHide;

                /// <summary>
                /// Builds a fresh GameObject on each call and makes its view the current one;
                /// Toast.Show checks attuale before calling, so only one is up through that path.
                /// </summary>
                public static void Mostra(string messaggio, float durata, float yOffset, float extendHeight, bool landscape, float opacita, GameObject pointAt, PointDir pointAtDir, bool userHidingDisabled, Action onHide)
                {
                    GameObject oggetto = new GameObject("Toast", typeof(RectTransform));
                    // Parents to whichever Canvas FindObjectOfType returns; with none in the scene
                    // the object stays at the scene root.
                    Canvas canvas = FindObjectOfType<Canvas>();
                    if (canvas != null)
                        oggetto.transform.SetParent(canvas.transform, false);
                    RectTransform rect = (RectTransform)oggetto.transform;
                    // Width is a share of the screen: 1080 px wide gives 864 in portrait (0.8) or
                    // 540 in landscape (0.5); height is 150 plus extendHeight.
                    rect.sizeDelta = new Vector2(Screen.width * (landscape ? 0.5f : 0.8f), 150f + extendHeight);
                    if (pointAt != null)
                    {
                        // Maps the direction to a diagonal step; any value other than DownRight,
                        // UpLeft or UpRight falls through to down-left (-1, -1).
                        Vector2 verso = pointAtDir == PointDir.DownRight ? new Vector2(1, -1) : pointAtDir == PointDir.UpLeft ? new Vector2(-1, 1) : pointAtDir == PointDir.UpRight ? new Vector2(1, 1) : new Vector2(-1, -1);
                        // Offsets 150 along each axis from the target: a target at (500, 800) with
                        // DownRight gives (650, 650), then yOffset moves it up.
                        rect.position = (Vector2)pointAt.transform.position + verso * 150f + Vector2.up * yOffset;
                    }
                    else
                    {
                        // With no target: centred horizontally and 20% up the screen, so on a
                        // 1920-high screen y is 384 plus yOffset.
                        rect.position = new Vector2(Screen.width / 2f, Screen.height * 0.2f + yOffset);
                    }
                    // Opacity is applied through a CanvasGroup alpha, which fades the whole toast
                    // at once.
                    oggetto.AddComponent<CanvasGroup>().alpha = opacita;
                    attuale = oggetto.AddComponent<VistaToast>();
                    attuale.testo = oggetto.AddComponent<TextMeshProUGUI>();
                    attuale.testo.text = messaggio;
                    attuale.tempoRimasto = durata;
                    attuale.hidingDisabilitato = userHidingDisabled;
                    attuale.onHide = onHide;
                }

                void Update()
                {
                    // Unscaled time keeps the countdown running while Time.timeScale is zero, so a
                    // paused game still drops the toast.
                    tempoRimasto -= Time.unscaledDeltaTime;
                    if (tempoRimasto <= 0f)
                        Nascondi();
                }

                /// <summary>
                /// A tap closes the toast unless the show disabled user hiding; the countdown in
                /// Update closes it either way.
                /// </summary>
                public void OnPointerClick(PointerEventData eventData)
                {
                    if (!hidingDisabilitato)
                        Nascondi();
                }

                public void Nascondi()
                {
                    if (attuale == this)
                        attuale = null;
                    // Destroy takes effect at the end of the frame; clearing onHide after invoking
                    // it means a tap and the timer in the same frame run the callback only once.
                    Destroy(gameObject);
                    onHide?.Invoke();
                    onHide = null;
                }
            }
        }
        
        public partial class SmartToast
        {
            Toast toast;
            EventCounter correctEvents;
            EventCounter confusedEvents;
            /// <summary>
            /// Confused events since the last correct one; compared with
            /// waitExtraNEventsBeforeConsider.
            /// </summary>
            int nConfusedSinceCorrect;
            Timer lastCorrectEvent;
            /// <summary>
            /// Zero until a confused show sets it to 1; OnConfusedInputEventConsideringLevel counts
            /// it up to minNBetweenShows to space shows, and OnCorrectEvent puts it back to 0.
            /// </summary>
            int nTimesSinceCorrect;
            // Runs the delayed calls; a hint toast sets the transform it shows under.
            public Component parent;
            GameObject pointAt;
            PointDir pointAtDir;
            /// <summary>
            /// Restarted by the input and level-start handlers; the good-tap and level-start timers
            /// drive the stuck check.
            /// </summary>
            TimerExcludingAppPauses timeSinceLastTap;
            TimerExcludingAppPauses timeSinceLastGoodTap;
            TimerExcludingAppPauses timeSinceLevelStart;
            /// <summary>
            /// Set after a stuck show so later ticks do nothing until an input or a level start
            /// clears it.
            /// </summary>
            bool stuckShownAlreadySinceLastInput;

            /// <summary>
            /// Seconds without input (times the stuckness factor) after which the player counts
            /// as stuck.
            /// </summary>
            const float secondiPerBloccato = 20f;

            /// <summary>
            /// Decides when to show toast; parent runs its delayed calls.
            /// </summary>
            public SmartToast(Toast toast, MonoBehaviour parent = null)
            {
                // All counters and timers start fresh; lastCorrectEvent stays null until
                // OnCorrectEvent.
                this.toast = toast;
                this.parent = parent;
                correctEvents = new EventCounter();
                confusedEvents = new EventCounter();
                lastCorrectEvent = null;
                timeSinceLastTap = new TimerExcludingAppPauses();
                timeSinceLastGoodTap = new TimerExcludingAppPauses();
                timeSinceLevelStart = new TimerExcludingAppPauses();
            }

            /// <summary>
            /// Session counts are looked up by the toast's key in each EventCounter.
            /// </summary>
            public int NumCorrectThisSession => correctEvents.KeyCounterInSession(toast.Key);
            public int NumConfusedThisSession => confusedEvents.KeyCounterInSession(toast.Key);
            public Toast Toast => toast;
            public int NumShows => toast.GetNumShows();

            /// <summary>
            /// The stored target and direction go to every later Show from this object until
            /// changed; the MonoBehaviour overload passes its GameObject, or null.
            /// </summary>
            public void PointAt(GameObject obj, PointDir dir = PointDir.DownRight)
            {
                pointAt = obj;
                pointAtDir = dir;
            }
            public void PointAt(MonoBehaviour obj, PointDir dir = PointDir.DownRight)
            {
                PointAt(obj != null ? obj.gameObject : null, dir);
            }
            public void DontPointAtAnything()
            {
                pointAt = null;
            }
            
            public void ResetCount()
            {
                toast.ResetCount();
            }

            /// <summary>
            /// Counts as input for the stuck check: restarts the tap timers and lets the stuck
            /// toast show again.
            /// </summary>
            public void OnCorrectInputForStuckConsideration()
            {
                timeSinceLastTap.Reset();
                timeSinceLastGoodTap.Reset();
                stuckShownAlreadySinceLastInput = false;
            }
            
            /// <summary>
            /// Also restarts the level timer, so the stuck toast waits the full delay into each
            /// level.
            /// </summary>
            public void OnLevelStartForStuckConsideration()
            {
                timeSinceLevelStart.Reset();
                timeSinceLastTap.Reset();
                timeSinceLastGoodTap.Reset();
                stuckShownAlreadySinceLastInput = false;
            }
            
            public void OnTickForStuckConsideration(float stucknessFactor)
            {
                // Stuck: no good input for a while (longer for a small factor); shown once until the
                // next input.
                if (stuckShownAlreadySinceLastInput || stucknessFactor <= 0f)
                    return;
                // Both timers must reach the threshold, i.e. time since the later of the last good
                // tap and the level start: with factor 2 that is 10 s, with 0.5 it is 40 s.
                if (timeSinceLastGoodTap.Seconds >= secondiPerBloccato / stucknessFactor && timeSinceLevelStart.Seconds >= secondiPerBloccato / stucknessFactor)
                {
                    stuckShownAlreadySinceLastInput = true;
                    JustShowToast();
                }
            }
            
            /// <summary>
            /// A correct event clears both confusion counters and also counts as input for the
            /// stuck check.
            /// </summary>
            public void OnCorrectEvent()
            {
                correctEvents.AddEvent(toast.Key);
                nConfusedSinceCorrect = 0;
                nTimesSinceCorrect = 0;
                lastCorrectEvent = new Timer();
                OnCorrectInputForStuckConsideration();
            }

            public void OnConfusedInputEventConsideringLevel(int level, bool considerLevel = true, int minN = -1, int minNBetweenShows = 3, string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onChoseToShow = null, Action onChoseNotToShow = null)
            {
                // Only on the early levels (up to minN, when set) the confusion counts.
                if (considerLevel && minN >= 0 && level > minN)
                {
                    onChoseNotToShow?.Invoke();
                    return;
                }
                // With minNBetweenShows 3, a show sets the count to 1, the next two confused
                // events raise it to 2 and 3 and are skipped, and the one after is considered;
                // while the count is 0 nothing is skipped.
                if (nTimesSinceCorrect > 0 && nTimesSinceCorrect < minNBetweenShows)
                {
                    nTimesSinceCorrect++;
                    onChoseNotToShow?.Invoke();
                    return;
                }
                OnConfusedInputEvent(textOverride, allowFinalCaseAfterCorrectEvents, limitForSecondCase, limitForSecondCasePerGame, onChoseToShow, onChoseNotToShow);
            }
            
            /// <summary>
            /// Waits n seconds through the parent's coroutine, then takes the path that ignores
            /// level; parent has to be a MonoBehaviour for the cast and StartCoroutine.
            /// </summary>
            public void CallOnConfusedAfter(float n, int minNBetweenShows = 3, string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onChoseToShow = null, Action onChoseNotToShow = null)
            {
                ((MonoBehaviour)parent).StartCoroutine(DopoSecondi(n, () => OnConfusedInputEventConsideringLevel(0, false, -1, minNBetweenShows, textOverride, allowFinalCaseAfterCorrectEvents, limitForSecondCase, limitForSecondCasePerGame, onChoseToShow, onChoseNotToShow)));
            }
            
            /// <summary>
            /// Runs the decision and reports it through exactly one of the two callbacks; onHide is
            /// passed on to the toast itself.
            /// </summary>
            public void OnConfusedInputEvent(string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onChoseToShow = null, Action onChoseNotToShow = null, Action onHide = null, int maxShowsPerGame = 9999, int waitExtraNEventsBeforeConsider = 0)
            {
                if (OnConfusedInputEventInternal(textOverride, allowFinalCaseAfterCorrectEvents, limitForSecondCase, limitForSecondCasePerGame, onHide, maxShowsPerGame, waitExtraNEventsBeforeConsider))
                    onChoseToShow?.Invoke();
                else
                    onChoseNotToShow?.Invoke();
            }
            
            bool OnConfusedInputEventInternal(string textOverride="", bool allowFinalCaseAfterCorrectEvents = false, int limitForSecondCase = 4, int limitForSecondCasePerGame = 2, Action onHide = null, int maxShowsPerGame = 9999, int waitExtraNEventsBeforeConsider = 0)
            {
                // Each confused event is recorded, counted and treated as a tap that lets the
                // stuck toast show again, even when it leads to no show.
                confusedEvents.AddEvent(toast.Key);
                nConfusedSinceCorrect++;
                timeSinceLastTap.Reset();
                stuckShownAlreadySinceLastInput = false;
                // waitExtraNEventsBeforeConsider 2 skips the first two confused events after a
                // correct one and considers the third; maxShowsPerGame caps this toast's
                // ShowsThisGame.
                if (nConfusedSinceCorrect <= waitExtraNEventsBeforeConsider || toast.ShowsThisGame >= maxShowsPerGame)
                    return false;

                // Before any correct input the hint always helps; after some, only a few more times
                // (limitForSecondCase in all, limitForSecondCasePerGame per game) and when allowed.
                bool haFattoGiusto = correctEvents.Count > 0;
                // With the defaults, once a correct event is recorded and
                // allowFinalCaseAfterCorrectEvents is true, a toast already shown 4 times in the
                // model, or twice on this object, is not shown again.
                if (haFattoGiusto && (!allowFinalCaseAfterCorrectEvents || toast.GetNumShows() >= limitForSecondCase || toast.ShowsThisGame >= limitForSecondCasePerGame))
                    return false;
                // A toast already on screen makes Show fail, and then the spacing counter is left
                // as it was.
                if (!toast.Show("confused", textOverride, pointAt, pointAtDir, onHide))
                    return false;
                nTimesSinceCorrect = 1;
                return true;
            }

            /// <summary>
            /// WaitForSeconds uses scaled time, so with timeScale zero the action is held back.
            /// </summary>
            static System.Collections.IEnumerator DopoSecondi(float secondi, Action azione)
            {
                yield return new WaitForSeconds(secondi);
                azione();
            }

            /// <summary>
            /// Shows without any count or limit check; it still does nothing while another toast is
            /// up.
            /// </summary>
            public void JustShowToast(string textOverride = "", Action onHide = null)
            {
                toast.Show("just show", textOverride, pointAt, pointAtDir, onHide);
            }

            /// <summary>
            /// Used by the text-based constructors: text is run again on each Show, and shown keeps
            /// the view that Show created.
            /// </summary>
            Func<string> text;
            Toast.VistaToast shown;

            /// <summary>
            /// A toast whose text is worked out each time it shows; the text is also its key.
            /// </summary>
            public SmartToast(Func<string> text) : this(new Toast(new ToastModel(), text(), text()))
            {
                // text() has already run twice above, for key and message; the stored function
                // runs again on each Show.
                this.text = text;
            }

            public SmartToast(string text) : this(() => text)
            {
            }

            /// <summary>
            /// True only while the view from this object's last Show is still the current one; once
            /// it hides or another toast takes the slot, this is false.
            /// </summary>
            public bool IsShown => shown != null && shown == Toast.VistaToast.attuale;

            /// <summary>
            /// Shows the text, filled with args where it has {0}-style places.
            /// </summary>
            public void Show(params object[] args)
            {
                // A null text function gives an empty message; with no args the text is used as it
                // is, so braces in it need no escaping.
                string message = text != null ? text() : "";
                // Only a successful show is remembered, so Hide never closes a toast this object
                // did not open.
                if (toast.Show(textOverride: args.Length == 0 ? message : string.Format(message, args)))
                    shown = Toast.VistaToast.attuale;
            }

            public void Hide()
            {
                if (IsShown)
                    shown.Nascondi();
            }

            // A hint toast set up by its fields: the text (or the phrase of msgKey), whether it
            // is enabled, and the condition an enabled toast needs to be shown.
            public SmartToast() : this((Toast)null)
            {
            }

            /// <summary>
            /// STShow picks its text from txt first, then the localized phrase for msgKey, then
            /// msgKey itself.
            /// </summary>
            public string txt, txtOver, msgKey;
            public Toast instance;
            public bool delayed, swipeToast, shareSpot;
            public bool enabled = true;
            public Func<bool> condition;
            public int priority;

            /// <summary>
            /// Shows the hint: an enabled toast only while its condition holds.
            /// </summary>
            public void STShow()
            {
                if (enabled && condition != null && !condition())
                    return;
                // When the localization lookup returns null, msgKey itself is shown.
                string message = txt ?? I2.Loc.ScriptLocalization.Get(msgKey) ?? msgKey;
                // Goes straight to the view with fixed settings: 3 seconds, no offset, portrait
                // width, full opacity, no target, and no show count in any model.
                Toast.VistaToast.Mostra(message, 3f, 0f, 0f, false, 1f, null, PointDir.DownRight, false, null);
            }
        }
        
        public class CustomToastCounter
        {
            /// <summary>
            /// Null until this instance shows once; while null, the time-gap check passes.
            /// </summary>
            TimerExAppPauses timeSinceLastShow;
            Model model;
            /// <summary>
            /// Kept only in memory, so it covers the life of this instance; PerChiave keeps one
            /// instance per key for as long as its static dictionary lives.
            /// </summary>
            int numShowsThisSession;
            readonly string key;
            static readonly System.Collections.Generic.Dictionary<string, CustomToastCounter> perChiave = new System.Collections.Generic.Dictionary<string, CustomToastCounter>();

            /// <summary>
            /// The counts of the prompt with this key, kept in the model.
            /// </summary>
            internal CustomToastCounter(string key, Model model)
            {
                this.key = key;
                this.model = model;
                // Lifetime counts are loaded from the model here and written back by Salva.
                NumShows = model.GetInt(NumShowsKey, 0);
                NumTimesSinceLastShow = model.GetInt(NumTimesSinceLastShowKey, 0);
            }

            static CustomToastCounter PerChiave(string key)
            {
                if (!perChiave.TryGetValue(key, out CustomToastCounter counter))
                    perChiave[key] = counter = new CustomToastCounter(key, new Model("CustomToastCounter"));
                return counter;
            }

            void Salva()
            {
                model.SetInt(NumShowsKey, NumShows);
                model.SetInt(NumTimesSinceLastShowKey, NumTimesSinceLastShow);
                model.Save();
            }

            string NumShowsKey => "CustomToast:" + key + ":numShows";

            string NumTimesSinceLastShowKey => "CustomToast:" + key + ":numTimesSinceLastShow";

            int NumShows { get; set; }

            int NumTimesSinceLastShow { get; set; }

            public bool ShouldShow(int minTimesBeforeFirstShow = 0, int minFurtherTimesBeforeSecondShow = 3, int maxPerSession = 1, int maxShows = 2, float minSecondsBetweenInSameSession = 2 * 60)
            {
                // This occasion counts; it shows after enough of them, within the per-session and
                // lifetime caps and the gap between shows in the session.
                NumTimesSinceLastShow++;
                // With the defaults, the first occasion makes NumTimesSinceLastShow 1, above 0, so
                // it shows; a new instance with NumShows 1 shows on the fourth occasion (4 > 3);
                // maxPerSession 1 blocks a second show in one instance, and after two shows
                // maxShows 2 blocks all.
                bool mostra = NumShows < maxShows && numShowsThisSession < maxPerSession
                    && NumTimesSinceLastShow > (NumShows == 0 ? minTimesBeforeFirstShow : minFurtherTimesBeforeSecondShow)
                    && (timeSinceLastShow == null || timeSinceLastShow.Seconds >= minSecondsBetweenInSameSession);
                if (mostra)
                {
                    NumShows++;
                    numShowsThisSession++;
                    NumTimesSinceLastShow = 0;
                    timeSinceLastShow = new TimerExAppPauses();
                }
                // Saved on every call, shown or not, so the occasion count survives restarts.
                Salva();
                return mostra;
            }

            public static bool ShouldShowForKey(string key, int minTimesBeforeFirstShow = 0, int minFurtherTimesBeforeSecondShow = 3, int maxPerSession = 1, int maxShows = 2, float minSecondsBetweenInSameSession = 2 * 60)
            {
                return PerChiave(key).ShouldShow(minTimesBeforeFirstShow, minFurtherTimesBeforeSecondShow, maxPerSession, maxShows, minSecondsBetweenInSameSession);
            }
            
            /// <summary>
            /// Clears lifetime and session counts and the gap timer, then saves, so the next
            /// ShouldShow is treated as one before a first show.
            /// </summary>
            public void ResetCounts()
            {
                NumShows = 0;
                NumTimesSinceLastShow = 0;
                numShowsThisSession = 0;
                timeSinceLastShow = null;
                Salva();
            }
            
            public static void ResetCountsForKey(string key)
            {
                PerChiave(key).ResetCounts();
            }
        }
        
        
        /// <summary>
        /// Tracks whether the player is touching the screen, judged by the first touch only; the
        /// threshold is in milliseconds.
        /// </summary>
        class UserActiveChecker
        {
            TimerExcludingAppPauses timeSinceLastTouch;
            bool lastTouchWasTouchEnded;
            int activityThresholdMs;
            bool hadAnyTouch;

            public UserActiveChecker(int activityThresholdMs)
            {
                this.activityThresholdMs = activityThresholdMs;
                timeSinceLastTouch = new TimerExcludingAppPauses();
            }

            public bool IsActive()
            {
                // A finger down, or one lifted less than activityThresholdMs ago.
                if (Input.touchCount > 0)
                {
                    // Only touch 0 is examined; its phase decides whether the lift-off grace
                    // period applies, and each call that sees a touch restarts the timer.
                    Touch touch = Input.GetTouch(0);
                    hadAnyTouch = true;
                    lastTouchWasTouchEnded = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                    timeSinceLastTouch.Reset();
                    return true;
                }
                // False before any touch; after a touch seen ending, true for activityThresholdMs
                // more, e.g. 500 ms after lifting; if the last touch seen was not ending, true
                // with no time limit.
                return hadAnyTouch && (!lastTouchWasTouchEnded || timeSinceLastTouch.Ms < activityThresholdMs);
            }
        }
    }
}
