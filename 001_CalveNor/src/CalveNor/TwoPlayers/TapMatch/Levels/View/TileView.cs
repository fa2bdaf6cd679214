/*
 * Base view for one board tile: it places the tile from its grid coordinates, tracks whether the
 * tile is accessible, and reruns the subclass PerformUpdate when that changes. Initialize must
 * supply the level view and the tile before Start, which records the starting accessibility and
 * runs the first update. While the level view is destroying tiles, updates are deferred by
 * coroutines until it finishes. A tile that ends up fully covered is replaced by a fade sprite and
 * hidden. Destroy and OnDestroy both detach the event handlers.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using CalveNor.Core.View;
using CalveNor.TwoPlayers.TapMatch.Levels.View.UI;
using CalveNor.TwoPlayers.TapMatch.Effect.View;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using System.Collections;
using CalveNor.TwoPlayers.TapMatch.Shared.View.UI;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View
{
    internal abstract class TileView : MonoBehaviour
    {
        internal Vector3 targetPosition { get; private set; }
        internal Animator animator { get; private set; }
        internal GameObject solveAnimation;
        internal Tile tile;
        private protected LevelViewBase levelView;
        private bool triggerUpdateOnUpdated;
        private bool destroyed;
        internal bool performUpdate;
        static Color inaccessibleColor = Color.black;
        static Dictionary<Color, Material> iconMaterialByColor;
        Animator visibleChildrenAnimator;
        bool wasAccessible;
        LTDescr movingToSlotPositionLTDescr;
        bool started;
        bool wasFullyCovered;

        internal virtual void Awake()
        {
            this.animator = this.GetComponent<Animator>();
            this.visibleChildrenAnimator = this.gameObject.FindChild("VisibleChildren").GetComponent<Animator>();
        }

        internal void Start()
        {
            this.started = true;
            this.wasAccessible = this.tile.isAccessible;
            this.PerformUpdateAfterStarted();
        }

        protected virtual void PerformUpdate()
        {
        }

        /// <summary>
        /// Ignored before Start, and only a change of accessibility acts: losing it starts the hide
        /// check, and gaining it reruns the update.
        /// </summary>
        internal void SetAccessibleState(bool isAccessible)
        {
            if (this.started == false)
            {
                return;
            }

            if (isAccessible == false && this.wasAccessible == true)
            {
                this.StartCoroutine(this.HideOnFullyCoveredCo());
                this.wasAccessible = isAccessible;
            }
            else if (isAccessible == true && this.wasAccessible == false)
            {
                this.PerformUpdateAfterStarted();
                this.wasAccessible = isAccessible;
            }
        }

        IEnumerator HideOnFullyCoveredCo()
        {
            // Polled each frame, so the covering degree is read only after the level view finishes
            // destroying tiles.
            while (this.levelView.tileIsBeingDestroyed == true || this.levelView.destroyingPowerImpactedTiles == true)
            {
                yield return null;
            }

            this.PerformUpdateAfterStarted();

            this.wasFullyCovered = this.tile.coveringDegree == CoveringDegreeType.FULL;
            if (this.wasFullyCovered == true)
            {
                // Uses yellow by default, or a subclass's color, when the tile's
                // isLargeDefiniteAccessibleRemaining check holds, and black otherwise.
                Color materialColor = this.tile.isLargeDefiniteAccessibleRemaining() ? this.GetAccessibleMaterialColor() : inaccessibleColor;
                FadeSpritesView.Instance.InstantiateFadeSprite(this.transform.position, materialColor);
                this.DestroyVisibleChildren();
                this.gameObject.SetActive(false);
            }
        }

        protected virtual Color GetAccessibleMaterialColor()
        {
            return Color.yellow;
        }

        internal virtual void UpdatePosition()
        {
            this.CalculateTargetPosition();
            // Snaps at once; MoveToSlotPosition is the tweened move.
            this.transform.position = this.targetPosition;
        }

        /// <summary>
        /// With tileHalfSize 0.5, a tile at x 3 and y 2 on layer 1 lands at board + (1.5, -1, 1).
        /// </summary>
        internal virtual void CalculateTargetPosition()
        {
            // x and y count half tiles from the board's corner, y downward; lower layers lie further back.
            this.targetPosition = this.levelView.board.position + new Vector3(this.tile.x * this.levelView.tileHalfSize, -this.tile.y * this.levelView.tileHalfSize, this.tile.layer.index);
        }

        internal virtual void Initialize(LevelViewBase levelView, Tile tile)
        {
            this.levelView = levelView;
            this.tile = tile;
        }

        private void PerformUpdateAfterStarted()
        {
            // Previewed tiles skip the deferred second update.
            this.triggerUpdateOnUpdated = tile.IsBeingPreviewed() == false;
            this.OnUpdated();
        }

        protected virtual void AfterInitialize()
        {
        }

        private void OnUpdated()
        {
            if (this.destroyed == false)
            {
                this.PerformUpdate();
            }

            // The deferred second update runs unless the tile is destroyed, not marked for
            // destruction, and was found fully covered.
            if (this.triggerUpdateOnUpdated == true &&
                (this.tile.destroyed == false ||
                 this.tile.markedForBeingDestroyed == true ||
                 this.wasFullyCovered == false))
            {
                this.StartCoroutine(this.OnUpdatedCo());
            }
        }

        IEnumerator OnUpdatedCo()
        {
            // Uncovered tiles need no second update.
            if (this.tile.coveringDegree == CoveringDegreeType.NONE)
            {
                yield break;
            }

            while (this.levelView.tileIsBeingDestroyed == true || this.levelView.destroyingPowerImpactedTiles == true)
            {
                yield return null;
            }

            this.PerformUpdate();
        }

        internal virtual void Destroy()
        {
            // Set first, so later OnUpdated calls skip PerformUpdate; the PerformUpdate call here
            // still runs because it is called directly.
            this.destroyed = true;

            this.PerformUpdate();
            this.DestroyVisibleChildren();

            // Removing a handler that was never added does nothing, so both this line and
            // UnsubscribeEvents can run safely.
            EventBroker.TileViewCreated -= this.OnUpdated;
            Destroy(this.gameObject);
        }

        internal void OnDestroy()
        {
            this.UnsubscribeEvents();
        }

        internal void UnsubscribeEvents()
        {
            EventBroker.Updated -= this.OnUpdated;
            EventBroker.TileViewCreated -= this.OnUpdated;
        }

        protected virtual void DestroyVisibleChildren()
        {
            Destroy(this.visibleChildrenAnimator.gameObject);
        }

        protected virtual void PlaySelectAnimation()
        {
            if (this.started == false) return;

            // The SelectAnimation child is looked up on each call.
            Animator animator = this.gameObject.FindChild("SelectAnimation").GetComponent<Animator>();
            animator.Play(Constants.PLAY_ANIMATION);
        }

        internal void SetAnimationClipState(int state)
        {
            this.animator.SetInteger(Constants.STATE_ANIMATOR_PARAMETER, state);
        }

        internal void MoveToSlotPosition(Vector3 slotPosition)
        {
            this.SetAnimationClipState(Constants.NORMAL_ANIMATION_STATE);

            // Resets the state parameter first, so the slide starts from the normal clip; the 0.1
            // second LeanTween is kept in a field.
            this.movingToSlotPositionLTDescr = LeanTween.move(this.gameObject, slotPosition, 0.1f);
        }

        public override string ToString()
        {
            // Used for logging: gives the runtime type and the tile's location.
            return this.GetType().ToString() + " - " + this.tile.Location();
        }
    }
}
