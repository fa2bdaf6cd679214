/*
 * Wraps one fruit's 2D physics body, its main and optional alternate collider, and its sprite and
 * shadow, exposing position, velocity and alpha helpers. SetCollider chooses which collider is
 * live and records it in activeCollider, which SetMaterial writes to; Awake points activeCollider
 * at the main collider first, so SetMaterial works before any SetCollider call. EnablePhysics and
 * DisablePhysics switch the body between Dynamic and Kinematic, guarded by physicsEnabled so a
 * repeated call does nothing. Reset returns the fruit to a trigger collider, full alpha and a
 * hidden shadow, and clears its timers. Collisions are passed on through the onCollision callback.
 */
using UnityEngine;
using System;
using CalveNor.SyviRex;
using Object = UnityEngine.Object;
using DG.Tweening;

namespace CalveNor.Games.Watermelon {
    /// <summary>
    /// A fruit in the game
    /// </summary>
	public class Fruit : MonoBehaviour {
        // The layer that the fruit will be placed on when its collider is a trigger
        public static int triggerLayer;
        // The layer that the fruit will be placed on when its collider is not a trigger
        public static int dueLayer;

		[SerializeField, Header("References to set in Prefab")]
        public Rigidbody2D rigidBody;

        [SerializeField]
        private Collider2D collider;

        [SerializeField, Tooltip("If set, then when useOnlyCircleColliders is set to false, this collider will be used")]
        private Collider2D altCollider;

        [SerializeField]
        public SpriteRenderer spriteRenderer;

        [SerializeField]
        public SpriteRenderer shadowSpriteRenderer;

        [NonSerialized]
        public ParticleSystem mergeEffect;

        [NonSerialized]
        public ParticleSystem mergeSequenceEffect;

        [NonSerialized]
        [Tooltip("If set, then this effect will be used for deletion when sweeping, otherwise it falls-back to mergeEffect")]
        public ParticleSystem deleteEffect;

        [SerializeField]
        public Color dotColor;

        /// <summary>
        /// Set together with weightReductionTweenId; StopAnyWeightReductionTween reads both and
        /// clears this flag.
        /// </summary>
        [NonSerialized]
        public bool weightIsReduced;

        [NonSerialized]
        public int weightReductionTweenId;


        private Collider2D activeCollider;
        private float initialShadowAlpha;

        [NonSerialized]
        public bool physicsEnabled;

        [NonSerialized]
        public bool deleted;

        [NonSerialized]
        public int ballId;
        [NonSerialized]
        public int index;

        public Action<Fruit, Collision2D> onCollision;

        /// <summary>
        /// Null means the timer is not running; Reset sets both timers back to null.
        /// </summary>
        public TimerExcludingAppPauses timeOutOfBounds;
        public TimerExcludingAppPauses timeSinceDropped;


        [NonSerialized]
        public int framesSinceSpawn = 0;

        [NonSerialized]
        public int framesInARowThatPushedNeighbours = 0;

        [NonSerialized]
        public int framesInARowThatPushedFromWall = 0;

        [NonSerialized]
        public int framesInARowThatPushedFromBottomWall = 0;

        [NonSerialized]
        public float framesInARowThatPushedFromWallGradual = 0;

        [NonSerialized]
        public float framesInARowThatPushedFromBottomWallGradual = 0;

        [NonSerialized]
        public int framesInARowThatActuallyPushedFromWall = 0;

        [NonSerialized]
        public int framesInARowThatActuallyPushedFromBottomWall = 0;

        [NonSerialized]
        public SpriteRenderer warningCircle;


        public Collider2D Collider
        {
            get { return collider; }
        }

        /// <summary>
        /// The getter never yields null, but the setter casts the nullable value, so assigning null
        /// throws InvalidOperationException.
        /// </summary>
        public Vector3? NormalizedScale {
            get {
                return transform.localScale;
            }
            set {
                transform.localScale = (Vector3)value;
            }
        }

        public Vector2 PreviousVelocity { get; private set; }

        public void StopTweens() {
            spriteRenderer.transform.DOKill();
            StopAnyWeightReductionTween();
        }

        public void StopAnyWeightReductionTween() {
            if (weightIsReduced) {
                // Completes every tween with this id, so the tweened values jump to their end
                // state instead of staying partway through.
                DOTween.Complete(weightReductionTweenId);
                weightIsReduced = false;
            }
        }


        public void Reset() {
            // Only the main collider is made a trigger here; the next call disables any alternate
            // collider and makes the main one the active, enabled collider.
            collider.isTrigger = true;
            SetCollider(false);

            // Kills the sprite's tweens before alpha is forced to 1, so a running fade cannot
            // overwrite the reset value.
            StopTweens();

            Color c = spriteRenderer.color;
            c.a = 1;
            spriteRenderer.color = c;

            shadowSpriteRenderer.enabled = true;
            // The renderer is switched on but its GameObject is deactivated, so the shadow stays
            // hidden until the object is activated, and then draws at once.
            shadowSpriteRenderer.gameObject.SetActive(false);

            // Reset death timeout timers
            timeOutOfBounds = null;
            timeSinceDropped = null;
        }


        /// <summary>
        /// Set the Alpha of the main sprite to the provided value
        /// </summary>
        public void SetAlpha(float f) {
            Color c = spriteRenderer.color;
            c.a = f;
            spriteRenderer.color = c;
        }


        public void ResetAlpha() {
            Color c = spriteRenderer.color;
            c.a = 1;
            spriteRenderer.color = c;
        }


        public void SetMaterial (PhysicsMaterial2D material) {
            activeCollider.sharedMaterial = material;
        }


        public Vector3 Pos {
            get { return transform.position; }
            set { transform.position = value; }
        }
        public Vector3 LocalPos {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }

        public Vector2 Velocity {
            get { return rigidBody.velocity; }
            set {
                rigidBody.velocity = value;
            }
        }


        public void SetCollider(bool useAltColliderIfAvailable) {
            // Both colliders are disabled first and only the chosen one is re-enabled at the end,
            // so exactly one is on afterwards. For example, passing true when altCollider is null
            // falls through to the main collider.
            if (useAltColliderIfAvailable && altCollider != null) {
                collider.enabled = false;
                altCollider.enabled = false;
                activeCollider = altCollider;
            } else {
                collider.enabled = false;
                if (altCollider != null) {
                    altCollider.enabled = false;
                }
                activeCollider = collider;
            }
            activeCollider.enabled = true;
        }


        /// <summary>
        /// Uses Unity's overloaded null check, so a destroyed deleteEffect also falls back to
        /// mergeEffect.
        /// </summary>
        public ParticleSystem DeleteEffect { get { return deleteEffect != null ? deleteEffect : mergeEffect; } }


		public void Awake() {
            activeCollider = collider;
		}


        public void DisablePhysics() {
            if (physicsEnabled) {
                // Motion is zeroed before the switch to Kinematic, so the fruit stays where it is
                // instead of drifting with its old velocity.
                rigidBody.velocity = Vector2.zero;
                rigidBody.angularVelocity = 0;
                rigidBody.bodyType = RigidbodyType2D.Kinematic;
                physicsEnabled = false;
            }
        }


        public void EnablePhysics() {
            if (physicsEnabled) return;

            // Motion is zeroed here too, so a fruit re-enabled after being moved by hand starts
            // from rest.
            rigidBody.velocity = Vector2.zero;
            rigidBody.angularVelocity = 0;
            rigidBody.bodyType = RigidbodyType2D.Dynamic;
            physicsEnabled = true;
        }


        private void OnCollisionEnter2D(Collision2D collision) {
            // Each collision is forwarded with this fruit as the first argument; nothing happens
            // when no handler is set.
            onCollision?.Invoke(this, collision);
        }


        public override string ToString() {
            return $"({GetInstanceID()}, {name}, {transform.position})";
        }
	}
}
