using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using CalveNor.SyviRex;
using DG.Tweening;
using TMPro;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    public class BlockPuzzleController : LevelControllerExt
    {
        public static BlockPuzzleController instance;

        #region Variables
        #region Grid
        public Camera myCamera;
        public GameObject tile;
        public Color color1, color2;
        public Transform gridParent;
        public float gridDistance;
        public float margin; // margin around the grid
        public float maxScale;
        float scale;
        Slot[,] slots;
        #endregion
        #region Highlight and score preview
        List<Slot> highlight;
        HashSet<Slot> scoreHighlight;
        #endregion
        #region Piece
        [SerializeField] List<PieceInfo> pieces;
        [SerializeField] List<Grid> grids;
        [SerializeField] GameObject piecePrefab;
        [SerializeField] GameObject pieceTilePrefab;
        public List<Piece> alivePieces;
        [SerializeField] Transform left, middle, right;
        [SerializeField] Transform frameTop, frameBottom;
        [SerializeField, Range(0, 1)] float pieceHeightRate;
        #endregion
        public GameObject gameOver;
        #region Spawn Pieces Animation
        [Header("Spawn Pieces Settings")]
        public float spawnDuration;
        public AnimationCurve spawnCurve;
        #endregion
        #region Score
        [Header("Score")]
        public Canvas scoreCanvas;
        public RectTransform scoreRectTransform;
        public float scoreTopDistance;
        public float distanceTextGrid;
        int streak;
        #endregion
        #region Background
        [Header("Background")]
        public GameObject frame;
        #endregion
        #region Score Animation
        [Header("Score Animation")]
        public float delayBeforeAnimation;
        public float delayBetweenPops;
        public GameObject solveParticle;
        #endregion
        #region Streak
        List<PieceInfo> easyPieces;
        List<PieceInfo> mediumPieces;
        List<PieceInfo> hardPieces;
        [Header("Streak Settings")]
        public GameObject streakObject;
        public TMP_Text streakText;
        public Color[] streakColors;
        public float[] streakSizes;
        public float streakScaleDuration;
        public float streakStayDuration;
        public float streakFadeDuration;
        public AnimationCurve streakScaleCurve;
        IEnumerator streakRoutine;
        #endregion
        #region Combo Settings
        [Header("Combo Settings")]
        public Color comboColor;
        #endregion
        #region Game Over Animation
        [Header("Game Over Animation")]
        public RectTransform textRectTransform;
        public GameObject newScoreObject, noNewScoreObject;
        public TMP_Text newScoreText;
        public float durationBeforeFadeOut, fadeOutDuration;
        public AnimationCurve fadeOutCurve;
        public float uiFadeOutDuration;
        public TMP_Text scoreText;
        public GameObject[] easyElement, mediumElement, hardElement;
        public Image badge;
        public TMP_Text scoreBadge;
        public TMP_Text scoreDaily, scoreWeekly, scoreMonthly, scoreAllTime;
        #endregion
        #region Sounds
        [Header("Sounds")]
        public AudioClip pickPieceSound;
        public AudioClip dropPieceSound;
        public AudioClip returnPieceSound;
        public AudioClip normalScoreSound;
        public AudioClip comboScoreSound;
        public AudioClip streakScoreSound;
        public AudioClip gameOverSound;
        #endregion
        #region Strings
        [Header("Strings")]
        public StringaTradotta streakString;
        public StringaTradotta comboString;
        #endregion
        bool gameIsFinished;
        StateLoader stateLoader;
        #region Auto Solve Variables
        int numClearingMoves;
        bool doingAutoSolve;
        Timer timeSinceLastSolve;
        int extraLivesUsed;
#pragma warning disable CS0649
        public SmartToast needToDragToast;
#pragma warning restore CS0649
        #endregion
        #endregion

        StateInf loadedState;
        int tryGameOverN;
        bool doingScoreAnimation;

        protected override void Awake()
        {
        }

        protected override void GameIsAboutToExit()
        {
        }

        protected override void GameIsAboutToPause()
        {
        }

        protected override void FillTrackingInf(Dictionary<string, object> inf)
        {
        }

        public override bool CanRestart()
        {
            return false;
        }

        protected override void Restart()
        {
        }

        #region Methods

        #region Restarting
        void RestartGame()
        {
        }
        #endregion

        bool CanPlace(Slot slot, PieceInfo pieceInf)
        {
            return false;
        }

        bool CanPlaceAnywhere(PieceInfo pieceInf)
        {
            return false;
        }

        public override void OnDestroy()
        {
        }

        public override void Start()
        {
        }

        public Slot[,] GetSlots()
        {
            return null;
        }

        void Setup()
        {
        }

        public override void Initialize()
        {
        }

        void AdjustBackground()
        {
        }

        #region State handling
        public void SaveState()
        {
        }

        bool LoadState()
        {
            return false;
        }

        string SerializeState()
        {
            return null;
        }

        bool DeserializeState(string serializedStateString)
        {
            return false;
        }
        #endregion

        void CreateGrid(bool loadedState)
        {
        }

        public void CreatePiece(Vector3 position, bool ensureCanPlace = false)
        {
            if (!scene1Setuped)
                return;

            // This local hides the serialized piecePrefab field; the piece is built from an empty
            // GameObject rather than that prefab.
            GameObject piecePrefab = new GameObject();
            piecePrefab.AddComponent<SpriteRenderer>();
            piecePrefab.transform.position = position;
            alivePieces.Add(piecePrefab.AddComponent<Piece>());
            // The name is the count of alive pieces after the add, so it starts at "1" and repeats
            // if pieces are later removed from the list.
            alivePieces[alivePieces.Count - 1].gameObject.name = alivePieces.Count + "";
            alivePieces[alivePieces.Count - 1].Initialize(this);
            alivePieces[alivePieces.Count - 1].pivot = new GameObject();
            alivePieces[alivePieces.Count - 1].pivot.transform.position = position;
            alivePieces[alivePieces.Count - 1].pivot.name = "Pivot";
            alivePieces[alivePieces.Count - 1].pivot.transform.SetParent(alivePieces[alivePieces.Count - 1].transform);

            // Work on a copy so the serialized pieces list is never altered by the filtering
            // below.
            List<PieceInfo> pieces = new List<PieceInfo>(this.pieces);
            pieces.RemoveAll(piece => PieceController.instance.Exists(piece));

            // With fewer than two alive pieces the integer division gives 0, so the count of
            // one-element candidates is always at least that and single-element pieces are dropped
            // whenever any remain; e.g. 3 alive pieces give 3 / 2 = 1, so a single one-element
            // candidate is enough to remove them all.
            bool tooManySingleRemaining = pieces.FindAll(x => x.elements.Count == 1).Count >= alivePieces.Count / 2;

            if (tooManySingleRemaining)
            {
                pieces.RemoveAll(piece => piece.elements.Count == 1);
            }

            if(ensureCanPlace)
            {
                List<PieceInfo> newList = new List<PieceInfo>();
                foreach (var pieceInf in pieces)
                    if (CanPlaceAnywhere(pieceInf))
                        newList.Add(pieceInf);
                pieces = newList;

                // If no candidate fits anywhere the full list is used again, so a piece is always
                // spawned even when none can be placed; this also undoes the earlier removal of
                // existing and single-element pieces.
                if (pieces.Count == 0)
                    pieces = new List<PieceInfo>(this.pieces);
            }

            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the list; an empty candidate list here would make pieces[seed] throw.
            int seed = UnityEngine.Random.Range(0, pieces.Count);
            alivePieces[alivePieces.Count - 1].Data = pieces[seed];
            for (int j = 0; j < alivePieces[alivePieces.Count - 1].Data.height; j++)
            {
                for (int i = 0; i < alivePieces[alivePieces.Count - 1].Data.width; i++)
                {
                    GameObject piece = Instantiate(pieceTilePrefab, alivePieces[alivePieces.Count - 1].transform);

                    SpriteRenderer sr = piece.GetComponent<SpriteRenderer>();

                    // The color is applied only when the tile prefab has a SpriteRenderer, but the
                    // disable step below calls GetComponent without that check.
                    if(sr != null)
                        piece.GetComponent<SpriteRenderer>().color = prefabSprite.getRealColor(alivePieces[alivePieces.Count - 1].Data.color);

                    // Empty cells of the shape still get a tile so the layout keeps its grid
                    // positions; only their renderer is disabled.
                    if (alivePieces[alivePieces.Count - 1].Data.grid[i, j] == false)
                    {
                        piece.GetComponent<SpriteRenderer>().enabled = false;
                    }

                    // Centers the tiles on the piece origin: for width 3 and gridDistance 0.1 the
                    // x offsets are -1, 0.1 and 1.2, each step being 1 + gridDistance.
                    piece.transform.localPosition = new Vector3(
                        i + gridDistance * i + (1 - alivePieces[alivePieces.Count - 1].Data.width) / 2.0f,
                        j + gridDistance * j + (1 - alivePieces[alivePieces.Count - 1].Data.height) / 2.0f,
                        0);
                    piece.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            alivePieces[alivePieces.Count - 1].Move = PieceController.MovePiece(
                alivePieces[alivePieces.Count - 1].Data, alivePieces[alivePieces.Count - 1].transform,
                alivePieces[alivePieces.Count - 1].gameObject, false);
            // These flags and positions are set after MovePiece has created the mover, so they
            // override whatever it initialized.
            alivePieces[alivePieces.Count - 1].Hide(false);
            alivePieces[alivePieces.Count - 1].Move.returningToPivot = true;
            alivePieces[alivePieces.Count - 1].Move.toSlot = false;
            alivePieces[alivePieces.Count - 1].Move.enlarged = false;
            alivePieces[alivePieces.Count - 1].transform.position = position;
            alivePieces[alivePieces.Count - 1].Move.pivot.position = position;

            // The move starts and ends at a point 3 units above the spawn position and lasts one
            // frame.
            position += new Vector3(0, 3, 0);
            alivePieces[alivePieces.Count - 1].Move.MoveForSeconds(position, position, Time.deltaTime, null);
            
        }

        public void CreatePieces(bool ensureCanPlace = false)
        {
        }

        public void UpdatePiecesAvailability(bool needsToWaitPieceSpawn = true)
        {
        }

        public void TryGameOver(bool needsToWaitPieceSpawn = true)
        {
        }

        IEnumerator FadeOutUI()
        {
            return null;
        }

        IEnumerator DoGameOverCommon()
        {
            return null;
        }

        IEnumerator TryGameOverRoutine(float initialDelay, int tryGameOverNAtTimeOfCall = -1)
        {
            return null;
        }

        public void CheckPiece(Slot slot, Piece piece)
        {
        }

        public void CheckScore()
        {
        }

        public Slot GetClosestSlot(Vector2 position)
        {
            // Only slots closer than this cutoff can be returned; e.g. gridDistance 0.2 gives a
            // radius of 1.17. If nothing is that close the result is null, and callers must handle
            // it.
            float min = gridDistance * 1.3f * 4.5f;
            Slot closestSlot = null;

            foreach (var slot in slots)
            {
                // Both points share the slot's z, so the distance is measured in the XY plane only
                // and camera depth does not matter.
                float dist = Vector3.Distance(slot.transform.position - new Vector3(0, 0, slot.transform.position.z),
                    new Vector3(position.x, position.y, slot.transform.position.z));

                // Strict comparison keeps the first slot found when two are at equal distance.
                if (dist < min)
                {
                    min = dist;
                    closestSlot = slot;
                }
            }

            return closestSlot;
        }

        public bool Place(Slot slot, Piece piece, bool justRestoringPiece = false)
        {
            return false;
        }

        ScoreInformation GetScoreMessageColorSound(bool combo)
        {
            return default(ScoreInformation);
        }

        /// <summary>
        /// The streak is read from and written back to PlayerPrefs on every call, so it carries
        /// across sessions instead of living only in the field.
        /// </summary>
        public void Streak(Vector2 piecePosition, bool combo)
        {
            // A running streak animation is stopped first, so a newer message replaces the old one
            // instead of both fading the same text.
            if (streakRoutine != null)
                StopCoroutine(streakRoutine);

            streak = PlayerPrefs.GetInt("Streak", 0);

            if (combo)
            {
                streak++;

                // The message shows from the second consecutive combo on; a single clear only
                // raises the count.
                if (streak > 1)
                {
                    CalveNorGameState.RecheckLevelComplete_gained_streak_higher_than(3, this);

                    // Font size index is clamped to the last entry, so a streak longer than the
                    // array reuses the largest size; streakSizes must not be empty.
                    streakText.fontSize = streakSizes[Math.Min(streakSizes.Length - 1, streak - 1)];
                    streakText.gameObject.SetActive(true);
                    streakRoutine = StreakRoutine(piecePosition, combo);
                    StartCoroutine(streakRoutine);
                }
            }
            else
            {
                streak = 0;
            }

            PlayerPrefs.SetInt("Streak", streak);
        }

        /// <summary>
        /// Expects streakText.fontSize to be set to its final size before starting; it shrinks it
        /// to a quarter and then tweens it back up.
        /// </summary>
        public IEnumerator StreakRoutine(Vector2 piecePosition, bool combo)
        {
            streakObject.transform.position = piecePosition;

            // The score message info is fetched once per field here and again inside the sound
            // callback, so it must return the same data for the same combo flag.
            Color colorMessage = GetScoreMessageColorSound(combo).color;
            streakText.text = GetScoreMessageColorSound(combo).text.ToLower();
            streakText.color = colorMessage;

            // Shrinking by 0.25 and growing by 4 returns to the size chosen in Streak, e.g. 80
            // becomes 20 and then tweens back to 80.
            streakText.fontSize *= 0.25f;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() => GameController.instance.soundController.PlaySFX(GetScoreMessageColorSound(combo).audioClip));
            sequence.Append(streakText.DOFontSize(streakText.fontSize * 4, streakScaleDuration).SetEase(Ease.OutCubic));
            // The fade waits streakStayDuration after the scale-up, then tweens alpha to zero
            // while keeping the RGB of the message color.
            sequence.Append(streakText.DOColor(new Color(colorMessage.r, colorMessage.g, colorMessage.b, 0),
                streakFadeDuration).SetDelay(streakStayDuration));

            // Text is hidden only after the sequence is killed; if the coroutine is stopped early
            // by a new streak, the next call turns it on again.
            yield return sequence.WaitForKill();

            streakText.gameObject.SetActive(false);
        }

        public List<Slot> CheckCombo(Vector2Int min, Vector2Int max)
        {
            return null;
        }

        public void ScoreAnimation(HashSet<Slot> slotsToPop, Piece piece, Slot pivotSlot, bool willSpawn)
        {
        }

        IEnumerator ScoreAnimationRoutine(Dictionary<int, List<Slot>> distSlot, bool willSpawn)
        {
            return null;
        }

        public void SetTiles(Piece piece, Slot slot)
        {
        }

        public void Highlight(bool state)
        {
        }
        
        public void ClearHighlight()
        {
        }

        public void ScoreHighlight(bool state)
        {
        }

        public void ClearScoreHighlight()
        {
        }

        public void ClearTiles()
        {
        }

        public void TotalClear()
        {
        }

        public void ReturnToMenu()
        {
        }

        #region Auto Helper
        bool ShouldDoAutoSolve()
        {
            return false;
        }

        void TrackAutoSolve(bool granted)
        {
        }

        IEnumerator AutoSolveRoutine()
        {
            return null;
        }
        #endregion
        #endregion

        struct ScoreInformation
        {
            public string text;
            public Color color;
            public AudioClip audioClip;

            public ScoreInformation(string text, Color color, AudioClip audioClip)
            {
                this.text = text;
                this.color = color;
                this.audioClip = audioClip;
            }
        }

        /// <summary>
        /// Saved round state: per-slot occupancy and blocking flags plus the cell positions of each
        /// piece still waiting to be placed.
        /// </summary>
        class StateInf
        {
            public struct SlotInf
            {
                public bool isFree;
                public bool isBlocked;
            }
            public class AlivePieceInf
            {
                public List<Vector2Int> positions;
            }

            public SlotInf[,] slots;
            public List<AlivePieceInf> alivePieces;
        }
    }
}
