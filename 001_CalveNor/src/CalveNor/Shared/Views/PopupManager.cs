/*
 * Keeps one persistent manager that registers one popup view per concrete type from container
 * hierarchies and shows them as a stack. Opening a popup activates it and hides the previous top
 * one. Closing removes it from the stack and shows the one beneath again. The open and close
 * animations run in finalize coroutines handed to a separate coroutine queue object, and those
 * coroutines raise the finished events. Queued popups and coroutines waiting for everything to
 * close are released from the close finalizer. Initialize must run, which Awake does, before
 * containers are added or views are looked up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DG.Tweening;
using CalveNor.Framework.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace CalveNor.Shared.Views {
    internal class PopupManager : MonoBehaviour {
        [SerializeField]
        internal AudioClip openAudioClip;
        [SerializeField]
        internal float openVolume = 1.0f;
        [SerializeField]
        internal AudioClip closeAudioClip;
        [SerializeField]
        internal float closeVolume = 1.0f;

        /// <summary>
        /// Each event starts with a no-op handler, so it has a subscriber even before anyone
        /// attaches one.
        /// </summary>
        internal event Action<PopupView> OnBeforeOpenPopup = _ => { };
        internal event Action<PopupView> OnOpenPopup = _ => { };
        /// <summary>
        /// Raised before OnOpenPopup. Both are raised from OpenPopupFinalizeCo, not from OpenPopup
        /// itself.
        /// </summary>
        internal event Action<PopupView> OnOpenPopupFinished = _ => { };
        internal event Action<PopupView> OnBeforeClosePopup = _ => { };
        internal event Action<PopupView> OnClosePopup = _ => { };
        internal event Action<PopupView> OnClosePopupFinished = _ => { };

        /// <summary>
        /// Set only by Initialize. PopupsContainer polls this flag before registering its views.
        /// </summary>
        internal bool initialized { get; private set; }
        internal int openPopupsCount => openPopupViews.Count;
        internal bool hasOpenPopups => openPopupViews.Count > 0;
        internal bool hasClosingPopups => closingPopupViews.Count > 0;
        internal bool hasQueuedPopups => queuedPopupViews.Count > 0;

        /// <summary>
        /// The last entry in openPopupViews is the top of the stack and the only one OpenPopup
        /// leaves active. This is null when nothing is open.
        /// </summary>
        internal PopupView topmostPopupView {
            get {
                PopupView result;
                if (openPopupViews.Count > 0) {
                    result = openPopupViews[openPopupViews.Count - 1];
                } else {
                    result = null;
                }
                return result;
            }
        }

        internal IEnumerable<string> openPopupNames => openPopupViews.Select(p => p.name);

        private static PopupManager _instance;

        /// <summary>
        /// Assigned by the first Awake and null before it runs.
        /// </summary>
        internal static PopupManager instance {
            get => _instance;
            private set => _instance = value;
        }

        /// <summary>
        /// Popups waiting to be opened. One is dequeued only when a close finishes while no popup
        /// is open.
        /// </summary>
        private Queue<PopupView> queuedPopupViews;

        private CoroutineQueueComponent coroutineQueueComponent;
        private bool wasSceneChanged;

        /// <summary>
        /// Keyed by the view's runtime type. A subclass is registered under its own type, so
        /// looking it up by its base type does not find it.
        /// </summary>
        private Dictionary<Type, PopupView> popupViewsByType;
        /// <summary>
        /// Ordered from bottom to top.
        /// </summary>
        private List<PopupView> openPopupViews;
        /// <summary>
        /// Built by the first AddPopupsContainer call and reused by later calls.
        /// </summary>
        internal RawImage screenshotRawImage;
        private Queue<IEnumerator> coroutinesAfterAllClosed;
        /// <summary>
        /// Views whose close has started but whose finalize coroutine has not yet finished. This
        /// set is what rejects a second close of the same view.
        /// </summary>
        private HashSet<PopupView> closingPopupViews;

        /// <summary>
        /// A second manager destroys itself, so the first one keeps its registrations across scene
        /// loads.
        /// </summary>
        internal void Awake() {
            if (instance != null) {
                Destroy(gameObject);

                return;
            }

            DontDestroyOnLoad(gameObject);

            instance = this;
            Initialize();
        }

        /// <summary>
        /// Calling this again replaces every collection, which drops all registered views and
        /// creates another coroutine queue object.
        /// </summary>
        internal void Initialize() {
            popupViewsByType = new Dictionary<Type, PopupView>();
            openPopupViews = new List<PopupView>();
            queuedPopupViews = new Queue<PopupView>();
            coroutinesAfterAllClosed = new Queue<IEnumerator>();
            closingPopupViews = new HashSet<PopupView>();

            coroutineQueueComponent = new GameObject("PopupManager_CoroutineQueueComponent").AddComponent<CoroutineQueueComponent>();

            initialized = true;
        }

        /// <summary>
        /// Inactive children are included. If a type is already registered, the first view is kept
        /// and the new one is only logged. The screenshot canvas needs a CanvasScaler on the
        /// container's grandparent.
        /// </summary>
        internal void AddPopupsContainer(GameObject popupsContainerGameObject) {
            var popupViews = popupsContainerGameObject.GetComponentsInChildren<PopupView>(true);

            foreach (var popupView in popupViews) {
                var popupViewType = popupView.GetType();

                if (!popupViewsByType.TryAdd(popupViewType, popupView)) {
                    Log.Error($"PopupView {popupViewType} is already added!");
                }
            }

            if (screenshotRawImage == null) {
                var screenshotImageGameObject = new GameObject("ScreenshotImage");
                // Refreshes canvas layout so the scaler and rect values read below are current.
                Canvas.ForceUpdateCanvases();
                var originalCanvasScaler = popupsContainerGameObject.transform.parent.parent.GetComponent<CanvasScaler>();
                var canvas = screenshotImageGameObject.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                var canvasScaler = canvas.gameObject.AddComponent<CanvasScaler>();
                canvasScaler.uiScaleMode = originalCanvasScaler.uiScaleMode;
                canvasScaler.referenceResolution = originalCanvasScaler.referenceResolution;
                canvasScaler.matchWidthOrHeight = originalCanvasScaler.matchWidthOrHeight;
                var originalCanvasRectTransform = originalCanvasScaler.GetComponent<RectTransform>();
                var canvasRectTransform = canvas.GetComponent<RectTransform>();
                // Mirrors the source canvas's edge offsets onto the new overlay canvas.
                canvasRectTransform.SetLeft(originalCanvasRectTransform.offsetMin.x);
                canvasRectTransform.SetRight(-originalCanvasRectTransform.offsetMax.x);
                canvasRectTransform.SetTop(-originalCanvasRectTransform.offsetMax.y);
                canvasRectTransform.SetBottom(originalCanvasRectTransform.offsetMin.y);
                canvas.planeDistance = 10;
                screenshotRawImage = new GameObject("RawImage").AddComponent<RawImage>();
                screenshotRawImage.transform.SetParent(screenshotImageGameObject.transform, false);
                var rect = screenshotRawImage.GetComponent<RectTransform>();
                rect.pivot = canvasRectTransform.pivot;
                // Anchors from 0 to 1 with a zero sizeDelta stretch the image over the whole
                // canvas.
                rect.anchorMax = Vector2.one;
                rect.anchorMin = Vector2.zero;
                rect.sizeDelta = Vector2.zero;
                rect.anchoredPosition3D = Vector3.zero;
                rect.localRotation = Quaternion.identity;
                rect.localScale = Vector3.one;
                // Persists across scene loads and starts hidden.
                DontDestroyOnLoad(screenshotImageGameObject);
                screenshotImageGameObject.SetActive(false);
            }
        }

        private void CheckInitialized() {
            if (!initialized) {
                throw new Exception("PopupManager is not initialized! Call Initialize() first.");
            }
        }

        /// <summary>
        /// The callback runs before the popup is opened. The coroutine then waits until the view's
        /// open flag is false and, if asked, also until its close flag is false.
        /// </summary>
        internal IEnumerator OpenAndWaitForPopupCo<T>([Optional] Action<T> onOpenCallback,
            bool waitForClosed = true) where T : PopupView {
            var popupView = OpenPopup(onOpenCallback);
            yield return new WaitUntil(() => !popupView.open);

            if (waitForClosed) {
                yield return new WaitUntil(() => !popupView.close);
            }
        }

        /// <summary>
        /// These coroutines run only when a close finishes, no popup is open and wasSceneChanged is
        /// false. If nothing closes, they stay queued.
        /// </summary>
        public void QueueCoroutineAfterAllClosed(IEnumerator coroutine) {
            coroutinesAfterAllClosed.Enqueue(coroutine);
        }

        public void CloseAllPopups() {
            // Iterates a copy because each ClosePopup removes the view from openPopupViews during
            // the loop.
            foreach (var popupView in openPopupViews.ToList()) {
                ClosePopup(popupView.gameObject);
            }
        }

        /// <summary>
        /// Throws if T is not registered. If the view is already open, the callback still runs and
        /// the open is then skipped with a warning.
        /// </summary>
        public T OpenPopup<T>([Optional] Action<T> preOpenCallback) where T : PopupView {
            var popupView = GetPopupView<T>();
            preOpenCallback?.Invoke(popupView);
            OpenPopup(popupView);

            return popupView;
        }

        public void OpenPopup(PopupView popupView) {
            var popupViewType = popupView.GetType();

            // The view must be the exact instance registered for its type.
            if (!popupViewsByType.TryGetValue(popupViewType, out var addedPopupView) || addedPopupView != popupView) {
                throw new Exception($"The {popupView.name} {popupView.GetType()} is not a child of PopupsParent!");
            }

            if (openPopupViews.Contains(popupView)) {
                Log.Warning($"The {popupView.name} {popupView.GetType()} is already open!");

                return;
            }

            if (queuedPopupViews.Contains(popupView)) {
                Log.Warning($"The {popupView.name} {popupView.GetType()} is already queued!");

                return;
            }

            // Moves the view to the end of its siblings so it draws above them.
            popupView.transform.SetAsLastSibling();

            if (popupView.camera != null) {
                // Paired with PopCamera in ClosePopupFinalizeCo.
                GameCamera.instance.PushLoadableCameraPriority(popupView.camera, 10);
            }

            OnBeforeOpenPopup?.Invoke(popupView);

            // ClosePopup later renames it with the [Closing] prefix.
            popupView.name = $"[Spawned] {popupViewType.Name}";

            // Example: with A open, opening B deactivates A and activates B. Closing B reactivates
            // A.
            switch (openPopupViews.Count) {
                case 0:
                    popupView.gameObject.SetActive(true);
                    break;
                default:
                    openPopupViews[openPopupViews.Count - 1].gameObject.SetActive(false);
                    popupView.gameObject.SetActive(true);
                    break;
            }

            openPopupViews.Add(popupView);

            // The open animation and the finished events happen later, in the queued coroutine.
            coroutineQueueComponent.EnqueueCoroutine(OpenPopupFinalizeCo(popupView));
        }

        /// <summary>
        /// When wait is set, the events fire after OpenCo completes. Otherwise OpenCo runs on the
        /// manager and the events fire at the end of the frame, possibly before the animation ends.
        /// </summary>
        private IEnumerator OpenPopupFinalizeCo(PopupView popupView) {
            if (popupView.wait) {
                yield return popupView.OpenCo();
            } else {
                StartCoroutine(popupView.OpenCo());

                yield return new WaitForEndOfFrame();
            }

            OnOpenPopupFinished?.Invoke(popupView);

            OnOpenPopup?.Invoke(popupView);
        }

        /// <summary>
        /// The view leaves openPopupViews as soon as ClosePopup is called, so this resumes before
        /// the last close animation has finished.
        /// </summary>
        internal IEnumerator WaitForNoPopupsOpenCo() {
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => !hasOpenPopups);
        }

        /// <summary>
        /// The view is neither checked for duplicates nor opened here. OpenPopup rejects a view
        /// while it is still queued.
        /// </summary>
        public PopupView QueuePopup<T>() where T : PopupView {
            var popupView = GetPopupView<T>();
            queuedPopupViews.Enqueue(popupView);

            return popupView;
        }

        /// <summary>
        /// A queued view is only taken out of the queue and nothing is closed. Otherwise it is
        /// closed normally.
        /// </summary>
        public T ClosePopup<T>() where T : PopupView {
            var popupView = GetPopupView<T>();
            if (queuedPopupViews.Contains(popupView)) {
                var popupCount = queuedPopupViews.Count;
                // Rotates the queue exactly once, so the other entries keep their order. Any
                // repeated entries of this view are dropped.
                for (var i = 0; i < popupCount; i++) {
                    var q = queuedPopupViews.Dequeue();
                    if (q.name.Equals(popupView.name)) {
                        continue;
                    }
                    queuedPopupViews.Enqueue(q);
                }
                return popupView;
            }
            ClosePopup(popupView);

            return popupView;
        }

        /// <summary>
        /// A GameObject with no PopupView yields null, which the overload below ignores.
        /// </summary>
        internal void ClosePopup(GameObject gameObject) {
            if (gameObject == null) {
                return;
            }

            var popupView = gameObject.GetComponent<PopupView>();

            ClosePopup(popupView);
        }

        public void ClosePopup(PopupView popupView) {
            if (popupView == null) {
                return;
            }

            var popupViewType = popupView.GetType();

            // Unlike OpenPopup, an unregistered view only logs a warning.
            if (!popupViewsByType.TryGetValue(popupViewType, out var addedPopupView) || addedPopupView != popupView) {
                var errorMessage = $"The {popupView.name} {popupView.GetType()} is not a child of this popup manager!";
                Debug.LogWarning(errorMessage);
                return;
            }

            if (closingPopupViews.Contains(popupView)) {
                Log.Error($"The {popupView.name} {popupView.GetType()} is already closing. Did you click too fast?");
                return;
            }

            // This also runs for a view that was not open, so its close animation and events still
            // play.
            closingPopupViews.Add(popupView);
            if (openPopupViews.Contains(popupView)) {
                openPopupViews.Remove(popupView);
                // The pop-up it covered shows again.
                if (openPopupViews.Count > 0) {
                    topmostPopupView.gameObject.SetActive(true);
                }
            }

            OnBeforeClosePopup?.Invoke(popupView);

            popupView.name = $"[Closing] {popupViewType.Name}";

            // The close animation, camera cleanup and finished event happen in the queued
            // coroutine.
            coroutineQueueComponent.EnqueueCoroutine(ClosePopupFinalizeCo(popupView));
        }

        /// <summary>
        /// When wait is false, the camera is popped and OnClosePopupFinished is raised right after
        /// CloseCo starts, not after it ends.
        /// </summary>
        private IEnumerator ClosePopupFinalizeCo(PopupView popupView) {
            if (popupView.wait) {
                yield return popupView.CloseCo();
            } else {
                StartCoroutine(popupView.CloseCo());
            }

            if (popupView.camera != null) {
                GameCamera.instance.PopCamera(popupView.camera);
                GameCamera.instance.RefreshActiveCamera();

                // The popup's camera must carry a LoadableCamera component. Otherwise the next
                // line throws.
                var loadableCamera = popupView.camera.GetComponent<LoadableCamera>();
                if (loadableCamera.isLoaded) {
                    loadableCamera.Unload();
                }
            }

            closingPopupViews.Remove(popupView);

            // Clears the flag once the last pending close finishes and no popup remains open.
            if (closingPopupViews.Count is 0) {
                if (!openPopupViews.Any()) {
                    wasSceneChanged = false;
                }
            }

            OnClosePopupFinished?.Invoke(popupView);

            // Wait while closed event finish.
            yield return null;

            // Exit if another popup has been opened.
            if (hasOpenPopups) {
                yield break;
            }

            // Only one queued popup is opened per finished close. The next one waits for that
            // popup to close.
            if (queuedPopupViews.Count > 0) {
                var queuedPopupView = queuedPopupViews.Dequeue();
                OpenPopup(queuedPopupView);
            }

            // Close remained popups immediately if scene was changed
            if (wasSceneChanged) {
                // OnClosePopup is raised only here, for views whose close is still pending.
                foreach (var closingPopupView in closingPopupViews) {
                    closingPopupView.CloseImmediate();

                    if (closingPopupView.camera != null) {
                        GameCamera.instance.PopCamera(closingPopupView.camera);
                    }

                    OnClosePopup?.Invoke(closingPopupView);
                }
            }

            // ...or enqueue coroutines after all popup closed
            else {
                // hasOpenPopups was checked before a queued popup could be opened, so these are
                // drained even when a queued popup was opened just above.
                while (coroutinesAfterAllClosed.Count > 0) {
                    coroutineQueueComponent.EnqueueCoroutine(coroutinesAfterAllClosed.Dequeue());
                }
            }
        }

        /// <summary>
        /// With allowNull, a missing type returns null instead of throwing. Both paths throw if
        /// Initialize has not run.
        /// </summary>
        public T GetPopupView<T>(bool allowNull = false) where T : PopupView {
            CheckInitialized();

            var popupViewType = typeof(T);

            if (!popupViewsByType.TryGetValue(popupViewType, out var popupView)) {
                if (!allowNull) {
                    throw new Exception($"The {popupViewType} is not a child of PopupsParent!");
                }

                return null;
            }

            return (T) popupView;
        }

        public bool IsPopupOpen(PopupView popupView) {
            return openPopupViews.Contains(popupView);
        }

        public bool IsPopupOpen<T>() where T : PopupView {
            // Uses the dictionary indexer, so an unregistered T throws KeyNotFoundException rather
            // than returning false.
            return IsPopupOpen(popupViewsByType[typeof(T)]);
        }

        /// <summary>
        /// True from ClosePopup until its finalize coroutine removes the view.
        /// </summary>
        public bool IsPopupClosing(PopupView popupView) {
            return closingPopupViews.Contains(popupView);
        }
    }
}
