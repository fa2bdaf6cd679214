/*
 * Base for a popup shown and hidden through the CanvasGroup on its root. Open shows it at once and
 * then runs the virtual AnimateOpenCo. Close runs AnimateCloseCo and then hides the popup through
 * CloseImmediate. The opening and closing flags let PopupManager wait on OpenCo and CloseCo. Both
 * animations run through CoroutineUtil.Try, so OpenFinished or CloseImmediate still runs if an
 * animation throws. Awake fills the default currency-view type sets, which subclasses can extend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.Shared.Hubs;
using CalveNor.Shared.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Shared.Views
{
    [RequireComponent(typeof(CanvasGroup))]
    internal class PopupView : MonoBehaviour
    {
        [SerializeField]
        internal string openAnimationStateName;

        [SerializeField]
        internal string closeAnimationStateName;

        /// <summary>
        /// Makes PopupManager wait for the whole open or close before its next queued step.
        /// </summary>
        [SerializeField]
        internal bool wait;

        /// <summary>
        /// A camera the popup shows with; PopupManager pushes it while the popup is open.
        /// </summary>
        [SerializeField]
        internal Camera camera;

        /// <summary>
        /// True from Open until OpenFinished; OpenCo waits on it.
        /// </summary>
        internal bool opening { get; private set; }

        /// <summary>
        /// Filled in Awake with five default types. Subclasses can only add to it, through
        /// SetVisibleCurrencyViewTypes, after base.Awake.
        /// </summary>
        internal HashSet<Type> visibleCurrencyViewTypes { get; private set; }

        internal HashSet<Type> currencyViewTypesWithAddButton { get; private set; }

        internal virtual bool hasCurrencyPanel => false;

        /// <summary>
        /// Based only on alpha, which SetVisible sets to exactly 1 or 0. This is separate from
        /// open, which asks PopupManager.
        /// </summary>
        internal bool isOpen => canvasGroup.alpha == 1;

        internal bool isClosing => closing;

        internal string popupName => transform.name;

        /// <summary>
        /// PopupManager lists the popup as open, from its OpenPopup until its ClosePopup.
        /// </summary>
        internal bool open => PopupManager.instance != null && PopupManager.instance.initialized && PopupManager.instance.IsPopupOpen(this);

        /// <summary>
        /// PopupManager is closing the popup, until its close has finished.
        /// </summary>
        internal bool close => PopupManager.instance != null && PopupManager.instance.initialized && PopupManager.instance.IsPopupClosing(this);

        private protected Transform wrapperChild;
        private protected Animator wrapperAnimator;
        private protected CanvasGroup canvasGroup;

        /// <summary>
        /// While false, StartClose calls CloseStarted before the close animation runs.
        /// </summary>
        private bool hasCustomOpenOrCloseAnimation;
        private protected bool moveOnOpenAndClose;
        private bool closing;
        private HashSet<Type> defaultVisibleCurrencyViewTypes;
        private HashSet<Type> defaultCurrencyViewTypesWithAddButton;
        private Action performButtonActionWhenOpen;

        internal virtual void Awake()
        {
            // Requires at least one child; GetChild(0) throws otherwise. The wrapper's Animator is
            // null if the child has none.
            wrapperChild = transform.GetChild(0);
            wrapperAnimator = wrapperChild.GetComponent<Animator>();
            canvasGroup = GetComponent<CanvasGroup>();
            // Every popup starts hidden and unable to receive input.
            SetVisible(false);

            visibleCurrencyViewTypes = new HashSet<Type>();
            SetVisibleCurrencyViewTypes(new Type[] {
                typeof(HeartView), typeof(KeyView), typeof(EnergyView), typeof(CoinView), typeof(GemView)
            });

            currencyViewTypesWithAddButton = new HashSet<Type>();
            SetCurrencyViewTypesWithAddButton(new Type[] {
                typeof(HeartView), typeof(EnergyView), typeof(CoinView), typeof(GemView)
            });
        }

        private protected void SetVisibleCurrencyViewTypes(Type[] types)
        {
            foreach (var type in types)
                visibleCurrencyViewTypes!.Add(type);
        }

        private protected void SetCurrencyViewTypesWithAddButton(Type[] types)
        {
            foreach (var type in types)
                currencyViewTypesWithAddButton!.Add(type);
        }

        internal virtual IEnumerator AnimateOpenCo()
        {
            yield return null;
        }

        internal virtual IEnumerator AnimateCloseCo()
        {
            yield return null;
        }

        internal virtual void Open()
        {
            opening = true;
            SetVisible(true);
            // Because Try ends quietly on an exception, OpenFinished still runs and OpenCo cannot
            // wait forever.
            StartCoroutine(RunThenCo(CoroutineUtil.Try(AnimateOpenCo()), OpenFinished));
            // Rebuilds the layout now so sizes are correct on the same frame the popup becomes
            // visible.
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
            PopupManager.instance!.screenshotRawImage!.gameObject.SetActive(true);
            // Plays the manager's open sound at the manager's open volume.
            AudioManager.Instance!.Play(PopupManager.instance.openAudioClip, volume: PopupManager.instance.openVolume);
        }

        internal virtual void OpenFinished()
        {
            opening = false;
        }

        /// <summary>
        /// A popup PopupManager lists as open is closed through it, which runs CloseCo.
        /// </summary>
        internal virtual void Close()
        {
            if (open)
            {
                PopupManager.instance.ClosePopup(this);
                return;
            }
            StartClose();
        }

        private void StartClose()
        {
            // Set before CloseStarted so that hooks already see isClosing as true.
            closing = true;
            if (!hasCustomOpenOrCloseAnimation)
            {
                CloseStarted();
            }
            // When the animation ends, CloseImmediate hides the popup. If the close was already
            // cut short, that later call returns early.
            StartCoroutine(RunThenCo(CoroutineUtil.Try(AnimateCloseCo()), CloseImmediate));
        }

        /// <summary>
        /// PopupManager's open: runs Open and ends when the open has finished.
        /// </summary>
        internal IEnumerator OpenCo()
        {
            Open();
            // WaitWhile re-checks the flag once per frame.
            yield return new WaitWhile(() => opening);
        }

        /// <summary>
        /// PopupManager's close: ends when the popup is hidden.
        /// </summary>
        internal IEnumerator CloseCo()
        {
            StartClose();
            yield return new WaitWhile(() => closing);
        }

        /// <summary>
        /// Ends a close at once, cutting its animation short: hides the popup and finishes it.
        /// </summary>
        internal void CloseImmediate()
        {
            // The guard makes repeated calls do nothing, so CloseFinished runs once per close.
            if (!closing)
            {
                return;
            }
            closing = false;
            SetVisible(false);
            CloseFinished();
        }

        private IEnumerator RunThenCo(IEnumerator animation, Action finished)
        {
            // Yielding the iterator runs it nested until it completes, and only then is the
            // callback called.
            yield return animation;
            finished();
        }

        internal virtual void CloseStarted()
        {
        }

        internal virtual void CloseFinished()
        {
        }

        public virtual void ClosePressed()
        {
            Close();
        }

        /// <summary>
        /// A transform without a Button is ignored.
        /// </summary>
        internal static void AddPopupButtonListener(Transform transform, Action action)
        {
            if (transform.TryGetComponent(out Button button))
                AddPopupButtonListener(button, action);
        }

        internal static void AddPopupButtonListener(Button button, Action action)
        {
            // Each call adds another listener, so registering twice runs the action twice per
            // click.
            button.onClick.AddListener(() => action());
        }

        /// <summary>
        /// Turning off raycasts and interactable along with alpha means a hidden popup neither
        /// shows nor takes input.
        /// </summary>
        internal void SetVisible(bool visible)
        {
            canvasGroup.alpha = visible ? 1 : 0;
            canvasGroup.blocksRaycasts = visible;
            canvasGroup.interactable = visible;
        }
    }
}
