/*
 * Runs a grid snake game. Update paces steps from the swipe direction and calls MoveOne, which
 * tests the next cell against the grid area and a point query, adds any queued growth, and shifts
 * each segment into its predecessor's cell. ResetState lays out the grid and boards from the
 * difficulty's Settings, returns segments and food to their pools, rebuilds the snake and places
 * food; Update calls it again whenever the grid size differs from the one last laid out. The head
 * collider's onCollision event, subscribed in Start, feeds OnSnakeCollision, which scores and
 * queues growth on food or ends the run on body contact.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace CalveNor.Games.Snake2
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class SnakeGame : LevelControllerExt
    {
        /// <summary>
        /// Per-difficulty tuning chosen by GetSettings; the grid size drives the layout in
        /// ResetState and the change check in Update.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// Update waits 1/movesPerSecond seconds between steps, so 4 gives one step every 0.25
            /// s; zero makes the wait infinite and the snake never moves.
            /// </summary>
            public float movesPerSecond;
            public int nSquaresAdjX;
            public int nSquaresAdjY;
            /// <summary>
            /// Chance in [0, 1] that PlaceFood keeps food off the outer ring of cells.
            /// </summary>
            public float avoidFoodOnEdgesProb;
            /// <summary>
            /// Number of food pieces taken from the pool on each reset; eaten pieces are moved
            /// rather than replaced, so the count stays fixed during a run.
            /// </summary>
            public int numFood;
            public float cameraSize;
            /// <summary>
            /// Segments queued in pendingGrows per food eaten.
            /// </summary>
            public int sizeIncreasePerEat;
        }

        /// <summary>
        /// One visual theme of the grid; ResetState shows only the set that board returns and hides
        /// the other.
        /// </summary>
        [System.Serializable]
        public class Board
        {
            [SerializeField]
            public List<SpriteRenderer> verticalLines;
            [SerializeField]
            public List<SpriteRenderer> horizontalLines;
            [SerializeField]
            public SpriteRenderer cover;
        }

        /// <summary>
        /// Body segments after the head, ordered from neck to tail; MoveOne shifts them in this
        /// order and Grow appends to the end.
        /// </summary>
        private List<SnakeSegment> segments;

        /// <summary>
        /// Raises onCollision for OnSnakeCollision; its world position is the crash point and the
        /// origin of the look-ahead in CheckAboutToDie.
        /// </summary>
        public Snake snakeHeadCollider;
        public SnakeSegment segmentPrefab;
        public SnakeSegment tailPrefab;
        /// <summary>
        /// Leads every step and isn't part of segments; PlaceFood and ResetState treat its Pos as
        /// one more occupied cell.
        /// </summary>
        public SnakeSegment snakeHeadSegment;
        public Snake snake;
        /// <summary>
        /// Local space in cell units for the head, segments and food; both pools create their
        /// objects under it.
        /// </summary>
        public GameObject snakeParent;
        public Food food;
        public Camera camera;

        private int baseSnakeSortingOrderValue = 0; //sorting order for head, tail, etc.

        /// <summary>
        /// Live food pieces taken from foodPool, returned to it on reset.
        /// </summary>
        private List<Food> allFood;
        public int initialSize;
        /// <summary>
        /// Segments still to add, one per step, so eating with sizeIncreasePerEat 3 lengthens the
        /// snake over the next three steps.
        /// </summary>
        private int pendingGrows;

        private bool paused;

        [Range(0, 1)]
        public float smootheningAmount;

        /// <summary>
        /// snappedSwipeDir is the current step direction; zero means the snake is waiting for the
        /// first swipe.
        /// </summary>
        public SwipeDetector swipeDetector;

        /// <summary>
        /// Copied from the settings in ResetState and used for the grid lines, the head's start
        /// cell and the cells PlaceFood considers.
        /// </summary>
        [SerializeField]
        private int nSquaresAdjX;

        [SerializeField]
        private int nSquaresAdjY;

        [SerializeField]
        private GameObject[] walls;

        [SerializeField]
        private GameObject gridArea;

        /// <summary>
        /// Read anew on each access, so ResetState shows the set matching the dark-mode flag at the
        /// moment it runs.
        /// </summary>
        private Board board
        {
            get
            {
                return MMS_DarkMode.darkMode ? darkModeBoard : lightModeBoard;
            }
        }

        [SerializeField]
        private Settings easySettings;

        [SerializeField]
        private Settings mediumSettings;

        [SerializeField]
        private Settings hardSettings;

        /// <summary>
        /// Easy and Hard map to their own settings; Medium and any other value fall through to
        /// mediumSettings.
        /// </summary>
        private Settings GetSettings()
        {
            switch (difficultySetting)
            {
                case Difficulty.Easy:   return easySettings;
                case Difficulty.Hard:   return hardSettings;
            }

            return mediumSettings;
        }

        /// <summary>
        /// MoveOne requires the next cell, in world space, to lie inside this collider.
        /// </summary>
        [SerializeField]
        private Collider2D gridAreaCollider;

        [SerializeField]
        private Board lightModeBoard;

        [SerializeField]
        private Board darkModeBoard;

        [Header("Audio")]
        [SerializeField]
        private AudioClip eatSound;
        [SerializeField]
        private AudioClip dieSound;
        [SerializeField]
        private AudioClip turnSound;
        [SerializeField]
        private float turnSoundPitch;
        [SerializeField]
        private float turnSoundVolume;
        /// <summary>
        /// Handed to SoundAscender in Awake for the rising eat sound.
        /// </summary>
        [SerializeField]
        private int soundAscenderTimeThreshold;
        private SoundAscender soundAscender;

        [Header("Effects")]
        [SerializeField]
        private GameObject crashEffect;
        [SerializeField]
        private ParticleSystem eatEffect;
        private ParticleSystemPool eatEffectPool;

        private Pool<Food> foodPool;
        private Pool<SnakeSegment> segmentsPool;

        private SnakeSegment tailInst = null;

        private float lastMovementTime;
        private int moveN;
        /// <summary>
        /// Grid size last laid out; Update compares it with the current settings to spot a
        /// difficulty change.
        /// </summary>
        private int lastNSquaresAdjX;
        private int lastNSquaresAdjY;
        /// <summary>
        /// Set by Die and cleared by ResetState; while set, Update returns early and collisions are
        /// ignored.
        /// </summary>
        private bool gameFinished;
        private float lastUsedMovesPerSecond;
        /// <summary>
        /// OnSnakeCollision ignores contacts while this is set.
        /// </summary>
        private bool inResetState;
        private ResultEnum result = new ResultEnum();
        private Frog frog = new Frog();

        /// <summary>
        /// Time keeps running while paused, so after resuming the interval has usually passed and
        /// the next Update steps at once.
        /// </summary>
        public void OnPauseButtonClicked()
        {
            paused = !paused;
        }

        /// <summary>
        /// Builds the lists and pools that ResetState needs; Start, which runs later, performs the
        /// first reset.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            segments = new List<SnakeSegment>();
            allFood = new List<Food>();
            segmentsPool = new Pool<SnakeSegment>(segmentPrefab, snakeParent.transform);
            foodPool = new Pool<Food>(food, snakeParent.transform);
            eatEffectPool = new ParticleSystemPool(eatEffect.gameObject);
            soundAscender = new SoundAscender(soundAscenderTimeThreshold);
        }

        /// <summary>
        /// Subscribes before the first reset so contacts from the first step onward reach
        /// OnSnakeCollision.
        /// </summary>
        public override void Start()
        {
            base.Start();
            snakeHeadCollider.onCollision += OnSnakeCollision;
            ResetState();
        }

        /// <summary>
        /// A zero-direction RaycastAll tests only the point 1.2 units ahead of the head, and a hit
        /// counts when its transform lies within about 0.32 units of that point (square distance
        /// under 0.1). With the head at (2, 3) and dir (1, 0) the point is (3.2, 3), so an object
        /// centred on the next cell at (3, 3) is 0.2 away and counts.
        /// </summary>
        private bool CheckAboutToDie(Vector2 dir)
        {
            Vector2 posHead = snakeHeadCollider.transform.position;
            Vector2 castSpot = posHead + dir * 1.2f;
            var allHit = Physics2D.RaycastAll(castSpot, Vector2.zero);

            int count = 0;
            foreach (RaycastHit2D hit in allHit)
            {
                if (((Vector2)hit.transform.position - castSpot).sqrMagnitude  < 0.1f)
                {
                    count++;
                }
            }

            return count > 0;
        }


        void Update()
        {
            if (paused || gameFinished)
                return;

            // A difficulty the view sets after Start lays the grid out again.
            Settings settings = GetSettings();
            if (settings.nSquaresAdjX != lastNSquaresAdjX || settings.nSquaresAdjY != lastNSquaresAdjY)
                ResetState();
            // Read on every frame, so a speed change in the settings applies from the next step
            // without a reset.
            lastUsedMovesPerSecond = settings.movesPerSecond;

            // Checked before the timing test, so the turn sound plays on the frame of the swipe
            // even when no step is due.
            if (swipeDetector.GetDirection() != null)
                Utils.PlayAudio(turnSound, turnSoundPitch, 0f, turnSoundVolume);

            // The snake waits for the first swipe, then moves movesPerSecond cells a second.
            if (swipeDetector.snappedSwipeDir == Vector2.zero || Time.time - lastMovementTime < 1f / lastUsedMovesPerSecond)
                return;
            // Only one step is taken per frame, however long the frame was, and the interval is
            // counted from this frame's time.
            lastMovementTime = Time.time;
            MoveOne();
        }


        static internal float ezz(float v, int adj)
        {
            return 0;
        }
        static internal float faa(float v, int adj)
        {
            return 0;
        }
        static internal bool fab(float v, float bound)
        {
            return false;
        }

        private void SetRealHeadPos(Vector3 pos)
        {
            //  define halting condition
            int NumIters = 20;
            //  attempt to push back halting condition farther
            float Tolerance = 1f / 256f;
            Vector2 dir = swipeDetector.snappedSwipeDir;

            Vector2 originalPosition = snakeHeadCollider.transform.position;
            Vector2 resultantDisplacement = Vector2.zero;
            Vector2 posHead = snakeHeadSegment.Pos;
            Vector2 targetDisplacement = (Vector2)pos - (Vector2)snakeHeadCollider.transform.position;
            float progress = 0;
            for (int count = 0; count < NumIters; count++)
            {
                if (targetDisplacement.magnitude < Tolerance)
                    break;

                float distance = targetDisplacement.magnitude;
                Vector2 dirRect = new Vector2(1 - Mathf.Abs(dir.x), 1 - Mathf.Abs(dir.y));

                Vector2 results = new Vector2();
                RaycastHit2D hit;
                for (int i = 0; i < 4; i++)
                {
                    Vector2 distPoses = new Vector2();
                    if (dirRect.x < 0.01f)
                        distPoses.x = 0.1f;
                    distPoses.y = (i - 1.5f) * .2f * dirRect.y + -1 * dir.y * 0.2f;

                    distPoses.x += dir.x * 0.2f;
                    distPoses = (Vector3)distPoses * 1.2f * 1;
                    if (result.Result == ResultEnum.EnumResult.SPECIAL_WIN)
                        distPoses *= 2;

                    Vector2 wallsPoses = (Vector2)snakeHeadCollider.transform.position + distPoses - dir * 2f;

                    hit = Physics2D.Raycast(wallsPoses, dir, distance + 4f, LayerMask.GetMask("Walls"));
                    if (hit.collider != null)
                    {
                        if (results.x == 0)
                            results.x = hit.point.x + (-dir.x * (.6f + distPoses.x * 2) - distPoses.x) - dir.x * 10 * dirRect.x;
                        if (results.y == 0)
                            results.y = hit.point.y + (-dir.y * (.6f + distPoses.y * 2) - distPoses.y) - dir.y * 10 * dirRect.y;
                    }
                    if (dirRect.x > 0.99f)
                    {
                        hit = Physics2D.Raycast(wallsPoses, Vector2.right, 6);
                        if (hit.collider != null)
                        {
                            results.x = (hit.point.x - 0.5f) - (.6f + distPoses.x * 2) - distPoses.x - dir.x * 10 * dirRect.x;
                        }
                        hit = Physics2D.Raycast(wallsPoses, Vector2.left, 6);
                        if (hit.collider != null)
                        {
                            results.x = (hit.point.x + 0.5f) + (.6f + distPoses.x * 2) - distPoses.x - dir.x * 10 * dirRect.x;
                        }
                    }
                    if (dirRect.y > 0.99f)
                    {
                        hit = Physics2D.Raycast(wallsPoses, Vector2.up, 6);
                        if (hit.collider != null)
                        {
                            results.y = (hit.point.y - 0.5f) - (.6f + distPoses.y * 2) - distPoses.y - dir.y * 10 * dirRect.y;
                        }
                        hit = Physics2D.Raycast(wallsPoses, Vector2.down, 6);
                        if (hit.collider != null)
                        {
                            results.y = (hit.point.y + 0.5f) + (.6f + distPoses.y * 2) - distPoses.y - dir.y * 10 * dirRect.y;
                        }
                    }
                    hit = Physics2D.Raycast(wallsPoses, dir);
                    if (hit.collider != null)
                    {
                        if (Skins.Instance.skin.snakeGameSkin == SkinEnums.SnakeGameSkin.Light)
                        {
                            results.x = wallsPoses.x + 1 - .2f;
                            results.y = wallsPoses.y + 1 - .2f;
                        }
                        else
                        {
                            results.x = wallsPoses.x + 2 / 4f;
                            results.y = wallsPoses.y + 2 / 4f;
                        }
                    }
                }

                if (walls.Length != 0)
                {
                    Color c = Skins.Instance.skin.levelSkin.environments[Mathf.Min(levelNumber, Skins.Instance.skin.levelSkin.environments.Length - 1)].colors[0];
                    if (Vector2.Dot(dir, new Vector2(0.707f, 0.707f)) > 0.99f && results != Vector2.zero)
                    { 
                        walls[0].gameObject.SetActive(true); walls[1].gameObject.SetActive(false); walls[2].gameObject.SetActive(false);
                        walls[0].transform.position = new Vector3(results.x, results.y, 0) + new Vector3(nSquaresAdjX, nSquaresAdjY) / 2 - new Vector3(.5f, .5f) - (Vector3)(swipeDetector.snappedSwipeDir / 2);

                        var al = new Gradient();
                        if (Skins.Instance.skin.snakeGameSkin == SkinEnums.SnakeGameSkin.Dark)
                        {
                            al.SetKeys(new GradientColorKey[3] { new GradientColorKey(c, 0), new GradientColorKey(c, 0.5f), new GradientColorKey(new Color(c.r, c.g, c.b, 0), 1) },
                                new GradientAlphaKey[3] { new GradientAlphaKey(0, 0),new GradientAlphaKey(1,0.5f), new GradientAlphaKey(1, 1) });
                        }
                        else
                        {
                            al.SetKeys(new GradientColorKey[3] { new GradientColorKey(c, 0), new GradientColorKey(c, 0.5f), new GradientColorKey(c, 1) },
                                new GradientAlphaKey[3] { new GradientAlphaKey(0, 0), new GradientAlphaKey(1, 0.5f), new GradientAlphaKey(0, 1) });
                        }
                        var particleSystem1 = walls[0].GetComponent<ParticleSystem>();
                        var trailsModule = particleSystem1.trails;
                        trailsModule.colorOverTrail = new ParticleSystem.MinMaxGradient(al);
                    }
                    else if (Vector2.Dot(dir, new Vector2(0.707f, 0.707f)) < -0.99f && results != Vector2.zero)
                    {
                        walls[1].gameObject.SetActive(true); walls[0].gameObject.SetActive(false); walls[2].gameObject.SetActive(false);
                        walls[1].transform.position = new Vector3(results.x, results.y, 0) + new Vector3(nSquaresAdjX, nSquaresAdjY) / 2 - new Vector3(.5f, .5f) - (Vector3)(swipeDetector.snappedSwipeDir / 2);

                        var al = new Gradient();
                        if (Skins.Instance.skin.snakeGameSkin == SkinEnums.SnakeGameSkin.Dark)
                        {
                            al.SetKeys(new GradientColorKey[3] { new GradientColorKey(c, 0), new GradientColorKey(c, 0.5f), new GradientColorKey(new Color(c.r, c.g, c.b, 0), 1) },
                                new GradientAlphaKey[3] { new GradientAlphaKey(0, 0), new GradientAlphaKey(1, 0.5f), new GradientAlphaKey(1, 1) });
                        }
                        else
                        {
                            al.SetKeys(new GradientColorKey[3] { new GradientColorKey(c, 0), new GradientColorKey(c, 0.5f), new GradientColorKey(c, 1) },
                                new GradientAlphaKey[3] { new GradientAlphaKey(0, 0), new GradientAlphaKey(1, 0.5f), new GradientAlphaKey(0, 1) });
                        }
                        var particleSystem1 = walls[1].GetComponent<ParticleSystem>();
                        var trailsModule = particleSystem1.trails;
                        trailsModule.colorOverTrail = new ParticleSystem.MinMaxGradient(al);

                    }
                    else
                    {
                        walls[2].gameObject.SetActive(false);
                        walls[1].gameObject.SetActive(false); walls[0].gameObject.SetActive(false);
                    }
                }

                if (results.x != 0 && results.y != 0)
                {
                }
                else
                {
                    if (results.x != 0 && Mathf.Abs(dir.x) > 0.01f)
                    {
                        results.x = Mathf.Clamp(results.x - posHead.x, -0.5f - 0.5f + (gameFinished ? 0.5f : 0), 0.5f + 0.5f - (gameFinished ? 0.5f : 0));
                    }
                    else
                    {
                        results.x = Mathf.Round(pos.x);
                    }
                    if (results.y != 0 && Mathf.Abs(dir.y) > 0.01f)
                    {
                        results.y = Mathf.Clamp(results.y - posHead.y, - 0.5f - 0.5f + (gameFinished ? 0.5f : 0), 0.5f + 0.5f - (gameFinished ? 0.5f : 0));
                    }
                    else
                    {
                        results.y = Mathf.Round(pos.y);
                    }
                    foreach (SnakeSegment seg in segments)
                    {
                        Vector2 segPos = seg.Pos + new Vector3(nSquaresAdjX, nSquaresAdjY) / 2 - (Vector3)(swipeDetector.snappedSwipeDir / 2);
                        if (Mathf.Abs(snakeHeadSegment.Pos.x * (1 - Mathf.Abs(dir.x)) + segPos.x - results.x) < Mathf.Abs(dir.y) * 0.5f
                            || Mathf.Abs(snakeHeadSegment.Pos.y * (1 - Mathf.Abs(dir.y)) + segPos.y - results.y) < Mathf.Abs(dir.x) * 0.5f)
                        {
                            results = new Vector2(Mathf.Round(snakeHeadSegment.Pos.x * (1 - Mathf.Abs(dir.x)) + segPos.x), Mathf.Round(snakeHeadSegment.Pos.y * (1 - Mathf.Abs(dir.y)) + segPos.y));
                            break;
                        }
                    }
                    resultantDisplacement = (Vector2)pos - (Vector2)snakeHeadCollider.transform.position;
                    float dot = Vector2.Dot(resultantDisplacement, dir);
                    if (dot < 0)
                        resultantDisplacement = Vector2.zero;
                    else
                    {
                        progress += dot;
                    }
                }

                snakeHeadCollider.transform.position = originalPosition + resultantDisplacement;

                // #3d - we stop when we arrive to the target orthogonal distance
                targetDisplacement = (Vector2)pos - (Vector2)snakeHeadCollider.transform.position;
                targetDisplacement = new Vector2(targetDisplacement.x * (1 - Mathf.Abs(dir.x)), targetDisplacement.y * (1 - Mathf.Abs(dir.y)));
            }
            snakeHeadCollider.transform.position = originalPosition;
            snakeHeadCollider.transform.position += (Vector3)dir * progress;
        }

        /// <summary>
        /// The head steps one cell along the swipe and each segment takes the cell of the one
        /// before it; a wall or the body in that cell ends the run instead.
        /// </summary>
        void MoveOne()
        {
            Vector2 dir = swipeDetector.snappedSwipeDir;
            // Positions are local to snakeParent, so the next cell is one unit away along dir;
            // it's turned into world space for the grid test.
            Vector3 next = snakeHeadSegment.Pos + (Vector3)dir;
            // Leaving the grid area or finding a collider ahead ends the run before anything
            // moves.
            if (!gridAreaCollider.OverlapPoint(snakeParent.transform.TransformPoint(next)) || CheckAboutToDie(dir))
            {
                Die();
                return;
            }

            // A new segment starts on the last one's cell and stays there as the others move on.
            if (pendingGrows > 0)
            {
                // Trace with head (0,0) and body (0,-1),(0,-2), moving up: Grow adds a segment at
                // (0,-2); the shift sends the head to (0,1) and the body to (0,0),(0,-1),(0,-2),
                // the new segment getting back its own cell.
                pendingGrows--;
                Grow();
            }

            // prev carries each former position one place down the chain.
            Vector3 prev = snakeHeadSegment.Pos;
            snakeHeadSegment.Pos = next;
            foreach (SnakeSegment seg in segments)
            {
                Vector3 pos = seg.Pos;
                seg.Pos = prev;
                prev = pos;
            }
            // Step counter, zeroed in ResetState.
            moveN++;
        }

        /// <summary>
        /// The finished flag is set first so that Update and later contacts stop before the loss is
        /// passed to Ended.
        /// </summary>
        private void Die()
        {
            gameFinished = true;
            Utils.PlayAudio(dieSound);
            crashEffect.transform.position = snakeHeadCollider.transform.position;
            crashEffect.SetActive(true);
            Ended(false);
        }

        private UnityEngine.Vector3 GetRotation(Transform seg, int i)
        {
            int lengPers = (i == segments.Count - 1) ? (2000 / 2) : (2000);
            Vector2 posHead = snakeHeadSegment.Pos;

            Vector2 targetVec = swipeDetector.snappedSwipeDir;
            Vector3 prevRotation = seg.eulerAngles;
            Vector3 targetRotation = new Vector3(0, 0, ((500 - frog.letter) % 400) / 400.0f * (1.0f / 3.0f) * 360);
            if (frog.letter % 2 == 0)
            {
                if (targetVec.x == 0 && targetVec.y != 0)
                {
                    float dist = (snakeHeadCollider.transform.position - seg.position).magnitude;
                    int t = 45;
                    if (dist < 0.45f)
                        t = 90;
                    targetRotation -= new Vector3(0, 0, targetVec.y * t + 90);
                }
                else
                    targetRotation -= new Vector3(0, 0, targetVec.x * 90 + 90);
            }
            else 
            {
                if (targetVec.x == 0 && targetVec.y != 0)
                {
                    float dist = (snakeHeadCollider.transform.position - seg.position).magnitude;
                    int t = 45;
                    if (dist < 0.45f)
                        t = 0;
                    Vector2 swipeDir = swipeDetector.snappedSwipeDir;
                    if (Mathf.Abs(snakeHeadSegment.Pos.x - posHead.x) > 0.001f)
                        swipeDir.x = (snakeHeadSegment.Pos.x - posHead.x) * 5;
                    if (Mathf.Abs(snakeHeadSegment.Pos.y - posHead.y) > 0.001f)
                        swipeDir.y = (snakeHeadSegment.Pos.y - posHead.y) * 5;
                    targetRotation -= new Vector3(0, 0, swipeDir.y * t + 0);
                }
                else
                    targetRotation -= new Vector3(0, 0, targetVec.x * 90 + 0);
            }

            Vector3 result = new Vector3(0, 0, Mathf.LerpAngle(prevRotation.z, targetRotation.z, Time.deltaTime * lengPers));
            if (targetVec.y != 0 && frog.letter % 2 == 0)
                result -= new Vector3(0, 0, Mathf.LerpAngle(prevRotation.z, targetRotation.z, Time.deltaTime * lengPers));
            targetRotation -= new Vector3(0, 0, swipeDetector.snappedSwipeDir.x * 1.705f);
            return result;
        }

        private void SetRotation(Transform seg, int i)
        {
        }

        /// <summary>
        /// Takes a pooled segment and places it at a world position, which Grow keeps when
        /// reparenting.
        /// </summary>
        private SnakeSegment GetTail(Vector3 pos)
        {
            SnakeSegment tail = segmentsPool.Get();
            tail.transform.position = pos;
            return tail;
        }

        /// <summary>
        /// The new segment starts on the current last one, or on the head when the body is empty.
        /// Its sorting order is minus its 1-based place (-1, -2, …), so each later segment draws
        /// behind the earlier ones.
        /// </summary>
        private void Grow()
        {
            SnakeSegment last = segments.Count > 0 ? segments[segments.Count - 1] : snakeHeadSegment;
            SnakeSegment seg = GetTail(last.transform.position);
            seg.transform.SetParent(snakeParent.transform, true);
            segments.Add(seg);
            Order(seg, -segments.Count);
        }

        /// <summary>
        /// Order values are offsets from baseSnakeSortingOrderValue.
        /// </summary>
        private void Order(SnakeSegment segment, int orderValue)
        {
            segment.sortingGroup.sortingOrder = baseSnakeSortingOrderValue + orderValue;
        }

        public override bool CanRestart()
        {
            return false;
        }

        /// <summary>
        /// A restart through the base class also starts a fresh run here.
        /// </summary>
        protected override void Restart()
        {
            base.Restart();
            ResetState();
        }

        /// <summary>
        /// A new run on the grid of the current settings: the head in the middle with initialSize
        /// segments below it, waiting for a swipe, and numFood pieces of food.
        /// </summary>
        private void ResetState()
        {
            inResetState = true;
            Settings settings = GetSettings();
            // Storing the size in both fields keeps Update's comparison equal until the difficulty
            // changes.
            nSquaresAdjX = lastNSquaresAdjX = settings.nSquaresAdjX;
            nSquaresAdjY = lastNSquaresAdjY = settings.nSquaresAdjY;
            lastUsedMovesPerSecond = settings.movesPerSecond;
            camera.orthographicSize = settings.cameraSize;
            gridArea.transform.localScale = new Vector3(nSquaresAdjX, nSquaresAdjY, 1f);
            foreach (Board b in new[] { lightModeBoard, darkModeBoard })
            {
                for (int i = 0; i < b.verticalLines.Count; i++)
                {
                    b.verticalLines[i].gameObject.SetActive(b == board && i <= nSquaresAdjX);
                    b.verticalLines[i].transform.localPosition = new Vector3(i - nSquaresAdjX / 2f, 0f);
                }
                // Rows follow the same rule as the columns along y.
                for (int i = 0; i < b.horizontalLines.Count; i++)
                {
                    b.horizontalLines[i].gameObject.SetActive(b == board && i <= nSquaresAdjY);
                    b.horizontalLines[i].transform.localPosition = new Vector3(0f, i - nSquaresAdjY / 2f);
                }
                // Only the active board's cover shows, scaled like the grid area.
                b.cover.gameObject.SetActive(b == board);
                b.cover.transform.localScale = gridArea.transform.localScale;
            }

            // Objects go back to their pools before the lists are cleared, so restarts reuse them.
            segmentsPool.ReturnAll(segments);
            segments.Clear();
            foodPool.ReturnAll(allFood);
            allFood.Clear();

            // Integer division puts the head on a cell centre: 10 columns give 5 - 4.5 = 0.5, the
            // sixth of the centres from -4.5 to 4.5; 9 columns give 4 - 4 = 0, the middle cell.
            snakeHeadSegment.Pos = new Vector3(nSquaresAdjX / 2 - (nSquaresAdjX - 1) / 2f, nSquaresAdjY / 2 - (nSquaresAdjY - 1) / 2f);
            // Each Grow first places the segment on the last one, then it's moved i cells below
            // the head, so initialSize 3 puts the body at one, two and three cells down.
            for (int i = 1; i <= initialSize; i++)
            {
                Grow();
                segments[i - 1].Pos = snakeHeadSegment.Pos + Vector3.down * i;
            }
            // A zero direction holds the snake still until the first swipe, as Update requires.
            swipeDetector.snappedSwipeDir = Vector2.zero;
            pendingGrows = 0;
            moveN = 0;
            lastMovementTime = Time.time;
            gameFinished = false;
            crashEffect.SetActive(false);
            score = 0;

            // Food is placed after the snake so PlaceFood can avoid its cells, and each piece also
            // avoids those placed before it.
            for (int i = 0; i < settings.numFood; i++)
            {
                Food piece = foodPool.Get(snakeParent.transform);
                allFood.Add(piece);
                PlaceFood(piece.gameObject);
            }
            inResetState = false;
        }

        /// <summary>
        /// Puts the food on a random cell that holds no snake and no other food; with
        /// avoidFoodOnEdgesProb the cells along the walls are left out while others are free.
        /// </summary>
        private void PlaceFood(GameObject obj)
        {
            List<Vector3> free = new List<Vector3>();
            for (int x = 0; x < nSquaresAdjX; x++)
            {
                for (int y = 0; y < nSquaresAdjY; y++)
                {
                    // Cell centres match the head layout: with 10 columns x runs from -4.5 to 4.5
                    // in steps of one.
                    Vector3 cell = new Vector3(x - (nSquaresAdjX - 1) / 2f, y - (nSquaresAdjY - 1) / 2f);
                    // The piece being placed is skipped in the food test, so its own current cell
                    // counts as free.
                    if (cell != snakeHeadSegment.Pos && segments.All(s => s.Pos != cell) && allFood.All(f => f.gameObject == obj || f.transform.localPosition != cell))
                        free.Add(cell);
                }
            }

            // Strict comparison drops the outer ring: with 10 columns the inner cells have x from
            // -3.5 to 3.5.
            List<Vector3> inner = free.Where(c => Mathf.Abs(c.x) < (nSquaresAdjX - 1) / 2f && Mathf.Abs(c.y) < (nSquaresAdjY - 1) / 2f).ToList();
            // When no inner cell is free, all free cells stay allowed whatever the roll.
            if (inner.Count > 0 && Random.value < GetSettings().avoidFoodOnEdgesProb)
                free = inner;
            // With no free cell at all, the piece keeps its current position.
            if (free.Count > 0)
                obj.transform.localPosition = free[Random.Range(0, free.Count)];
        }

        /// <summary>
        /// Food is eaten: a point, the snake grows by sizeIncreasePerEat, and the food moves to a
        /// free cell. The body ends the run.
        /// </summary>
        private void OnSnakeCollision(Collider2D other)
        {
            // Contacts after a death or during a reset are ignored, so one crash can't end the run
            // twice.
            if (gameFinished || inResetState)
                return;

            Food eaten = other.GetComponent<Food>();
            if (eaten != null)
            {
                score++;
                // Growth is queued rather than applied, so MoveOne adds the segments one per step.
                pendingGrows += GetSettings().sizeIncreasePerEat;
                soundAscender.Play(eatSound, autoAscend: true);
                eatEffectPool.PlayEffect(eaten.transform.position, 1f, transform);
                // The same object moves to a new cell, keeping the food count steady.
                PlaceFood(eaten.gameObject);
            }
            else if (other.GetComponent<SnakeSegment>() != null)
            {
                // Colliders that are neither food nor segments are ignored here.
                Die();
            }
        }
    }
}
