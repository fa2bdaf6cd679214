/*
 * Base behaviour for the level's power buttons: each subclass supplies the action, and this class
 * keeps the play-count text, the button's interactability and the available or locked child in
 * step with its Power. During Awake, views register in a static map keyed by the power's short
 * type, which other views use to refresh one another. A press either opens the power popup when no
 * plays remain, or runs the subclass action and spends one play on success. After either, the
 * boats are redrawn and this view's state is refreshed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.TwoPlayers.TapMatch.Shared.Model.Powers;
using CalveNor.TwoPlayers.TapMatch.Shared.View;
using CalveNor.TwoPlayers.TapMatch.Shared.View.UI;
using TMPro;
using System.Collections;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View.Powers
{
    internal abstract class PowerView : MonoBehaviour
    {
        Transform availableChild;
        Transform lockedChild;
        Transform availableFreeChild;
        Transform availableValueChild;
        TMP_Text availableValueText;
        Transform availableAddChild;
        Transform availableAddNoVideoChild;
        internal Power power { get; private set; }
        internal Button button { get; private set; }
        static Dictionary<string, PowerView> powerViewsByShortType;
        bool forceLocked;
        internal bool tutorialRunning;
        Animator animator;
        internal bool forceAvailable;
        bool showAdd;
        bool rewardedAdReady;
        /// <summary>
        /// Available means at least one play is left and the power is not yet used; this value
        /// picks which child is shown in Awake and UpdateState.
        /// </summary>
        bool available
        {
            get
            {
                return this.power.availablePlays > 0 && this.power.used == false;
            }
        }
        internal bool isTutorialLevel
        {
            get
            {
                return Level.Instance.type == LevelBase.Type.TUTORIAL_EARLY || Level.Instance.type == LevelBase.Type.TUTORIAL_LATE;
            }
        }

        internal void Awake()
        {
            // The first view to wake creates the map, and it is never cleared, so a later view
            // with the same short type replaces the earlier entry.
            PowerView.powerViewsByShortType = PowerView.powerViewsByShortType ?? new Dictionary<string, PowerView>();
            // Each view holds the power its class is named after (BackPowerView: Back).
            this.power = Power.FindByShortType(this.GetType().Name.Replace("PowerView", ""));
            PowerView.powerViewsByShortType[this.power.GetShortType()] = this;

            this.button = this.GetComponent<Button>();
            this.availableChild = this.transform.Find("Available");
            this.lockedChild = this.transform.Find("Locked");
            this.availableValueChild = this.availableChild.Find("Value");
            this.availableValueText = this.availableValueChild.GetComponent<TMP_Text>();
            this.animator = this.GetComponent<Animator>();
            this.button.onClick.AddListener(this.ButtonPressed);
            this.button.interactable = this.GetButtonIsInteractable();
            this.availableChild.gameObject.SetActive(this.available);
            this.lockedChild.gameObject.SetActive(this.available == false);
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unregistered short type, or a call before any Awake,
        /// throws.
        /// </summary>
        internal static PowerView FindByShortType(string shortType)
        {
            return PowerView.powerViewsByShortType[shortType];
        }

        internal static IEnumerable<PowerView> FindAll()
        {
            return PowerView.powerViewsByShortType.Values;
        }

        internal void Start()
        {
            this.RealtimeUpdate();
        }

        /// <summary>
        /// Runs every frame, so the text and interactability follow the power each frame whether
        /// the view is locked or not.
        /// </summary>
        internal void Update()
        {
            this.RealtimeUpdate();
        }

        private protected virtual bool GetButtonIsInteractable()
        {
            return true;
        }

        internal abstract bool PerformAction();

        /// <summary>
        /// The fields stay null until Awake has run, so an early call does nothing.
        /// </summary>
        internal void UpdateState()
        {
            if (this.button == null ||
                this.availableChild == null ||
                this.lockedChild == null)
            {
                return;
            }

            if (this.available == true)
            {
                this.ShowValue(this.power.availablePlays);
            }

            this.button.interactable = this.GetButtonIsInteractable();
            // After any update the available child shows only while plays remain and the power is
            // unused; otherwise the locked child shows.
            this.availableChild.gameObject.SetActive(this.available);
            this.lockedChild.gameObject.SetActive(this.available == false);
        }

        private void RealtimeUpdate()
        {
            // The count and the button follow the plays left and the board.
            this.ShowValue(this.power.availablePlays);
            this.button.interactable = this.GetButtonIsInteractable();
        }

        /// <summary>
        /// For example, 3 plays show as x3.
        /// </summary>
        internal void ShowValue(int value)
        {
            this.availableValueText.text = "x" + value;
        }

        /// <summary>
        /// Presses are ignored while a tutorial runs. With zero plays the popup coroutine starts
        /// instead of the action; otherwise a play is spent only when PerformAction returns true
        /// while plays remain.
        /// </summary>
        private void ButtonPressed()
        {
            if (this.tutorialRunning == true)
            {
                return;
            }

            if (this.power.availablePlays == 0)
            {
                this.StartCoroutine(this.PlayIncreaseAnimationCo());
            }
            else if (this.PerformAction() == true && this.power.availablePlays > 0)
            {
                this.power.availablePlays--;
            }

            BroadsideBoatView.UpdateRendering();
            this.UpdateState();
        }

        internal IEnumerator PlayIncreaseAnimationCo()
        {
            PowerPopupView.Instance.Open(this.button, this.power, this.button);

            // Waits frame by frame until the popup reports closed, then refreshes so that any
            // change to the plays made meanwhile shows.
            yield return new WaitUntil(() => PowerPopupView.Instance.isOpen == false);

            this.UpdateState();
        }
    }
}
