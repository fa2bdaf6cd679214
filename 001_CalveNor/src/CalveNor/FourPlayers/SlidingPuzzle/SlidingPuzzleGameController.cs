/*
 * Runs the sliding puzzle level. Initialize chooses the puzzle prefab and image list by
 * TargetDifficulty and picks one image at random for the reference sprite and the final image. It
 * then empties ImageContainer and builds the puzzle inside it with a screen-size scaler, a fixed
 * offset, a square size from GraphDefinition and a ghost piece. EndGame, also reached through
 * AddPunto, drops the barrier, plays the win sound, particles and UI effects, fades in winImage
 * and calls Victory. The static Instance lets the piece organizer read Sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.FourPlayers.SlidingPuzzle
{
    [RequireComponent(typeof(AudioSource))]
    public class SlidingPuzzleGameController : CalveNor.SyviRex.LevelControllerExt
    {
        /// <summary>
        /// The first controller to wake keeps the slot; only that one clears it on destroy.
        /// </summary>
        public static SlidingPuzzleGameController Instance { get; private set; }

        public Transform GameHolder { get; private set; }
        private Transform ImageContainer;

        public AudioSource audioSource;
        public AudioClip Slide;
        public AudioClip InvalidMove;
        public AudioClip winSFX;

        public SpriteRenderer ImageReference;
        [SerializeField] private List<Sprite> EasyGameImages;
        [SerializeField] private List<Sprite> MediumGameImages;
        [SerializeField] private List<Sprite> HardGameImages;
        [SerializeField] private GameObject EasyGame;
        [SerializeField] private GameObject MediumGame;
        [SerializeField] private GameObject HardGame;

        public float moveSpeed;
        public GameObject GhostPiece;
        /// <summary>
        /// Indexed by the number in each piece's name when the organizer assigns sprites.
        /// </summary>
        public List<Sprite> Sprites;

        private Camera mainCamera;

        public SpriteRenderer winImage;
        public ParticleSystem[] winParticles;
        public GameObject finalImage;
        public GameObject InvisibleBarrier;

        /// <summary>
        /// Public so other components can set it; GameHasDoneSomething returns it as is.
        /// </summary>
        public bool doneSomething = false;

        public override bool GameHasDoneSomething()
        {
            return doneSomething;
        }


        protected override void Awake()
        {
            base.Awake();
            if (Instance == null) Instance = this;
            // Find with a plain name looks only at direct children.
            GameHolder = transform.Find("GameHolder");
            ImageContainer = transform.Find("ImageContainer");
        }

        private void OnDisable()
        {
        }


        public override void OnDestroy()
        {
            if (Instance == this) Instance = null;
            base.OnDestroy();
        }

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// The game starts with the puzzle of the difficulty the view gave.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Hard and any other value fall to the default branch.
            switch (TargetDifficulty)
            {
                case Shared.NPlayers.Difficulty.Easy:
                    InstantiateGame(EasyGameImages, EasyGame);
                    break;
                case Shared.NPlayers.Difficulty.Medium:
                    InstantiateGame(MediumGameImages, MediumGame);
                    break;
                default:
                    InstantiateGame(HardGameImages, HardGame);
                    break;
            }
        }

        public void EndGame()
        {
            InvisibleBarrier.SetActive(false);
            // Sound plays only when both the source and the clip are assigned.
            if (audioSource && winSFX) audioSource.PlayOneShot(winSFX);
            StartCoroutine(FadeInImage(0.3f, winImage));
            GameUI.Instance.WinEffects.Play(ImageContainer.position);

            // A null array is skipped.
            if (winParticles != null)
            {
                foreach (var particle in winParticles)
                {
                    particle.Play();
                }
            }

            Victory();
        }

        public void AddPunto()
        {
            EndGame();
        }

        private void InstantiateGame(List<Sprite> possibleImages, GameObject gamePrefab)
        {
            //Gets random image from list of possible images
            int random_Image = Random.Range(0, possibleImages.Count);
            // One index serves both sprites so the reference and the final image match; an empty
            // list makes the index 0 and the lookup throws.
            ImageReference.sprite = possibleImages[random_Image];
            if (finalImage) finalImage.GetComponent<Image>().sprite = possibleImages[random_Image];
            // Destroy any existing children
            foreach (Transform child in ImageContainer)
            {
                // Destroy takes effect at the end of the frame, so old children still sit in the
                // container while the new game is added.
                Destroy(child.gameObject);
            }

            //Instantiates the game based on prefab
            GameObject game = Instantiate(gamePrefab, Vector3.zero, Quaternion.identity);

            // worldPositionStays false makes the zero position act as a local one under the
            // container.
            game.transform.SetParent(ImageContainer, false);

            // Fit to space of the holder and shift (Needed for android)
            CanvasScaler childScaler = game.AddComponent<CanvasScaler>();
            // Scales with the screen against a 690×840 reference, weighting width and height
            // equally.
            childScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            childScaler.referenceResolution = new Vector2(690, 840);
            childScaler.matchWidthOrHeight = 0.5f;

            RectTransform rectTransform = game.GetComponent<RectTransform>();

            Vector2 anchoredPosition = new Vector2(-20, -120);
            Vector2 sizeDelta = new Vector2(graph.GraphDefinition.Instance.puzzleSize, graph.GraphDefinition.Instance.puzzleSize);

            rectTransform.anchoredPosition = anchoredPosition;
            rectTransform.sizeDelta = sizeDelta;

            //Instantiates the hightlighted block, hidden behind the container
            GameObject ghostPiece = Instantiate(GhostPiece, new Vector3(0, 0, 0), Quaternion.identity);
            // Without the flag the world position (0, 0, 0) is kept under the new parent.
            ghostPiece.transform.SetParent(game.transform);

            //Sets up final image by transforming dimensions
            ImageReference.gameObject.transform.localScale = new Vector2(0.8266666f, 0.8279453f);
            ImageReference.gameObject.transform.localPosition = new Vector2(-0.1350006f, -0.08f);
        }

        private IEnumerator FadeInImage(float time, SpriteRenderer image)
        {
            winImage.gameObject.SetActive(true);
            float elapsedTime = 0f;
            // RGB is kept while alpha rises from 0 to 1. With time 0.3, a frame at 0.15 s gives
            // alpha 0.5, and Lerp clamps, so an overshooting last frame gives 1. A time of 0 skips
            // the loop.
            Color ogColor = image.color;

            while (elapsedTime < time)
            {
                elapsedTime += Time.deltaTime;
                float a = Mathf.Lerp(0f, 1f, elapsedTime / time);
                image.color = new Color(ogColor.r, ogColor.g, ogColor.b, a);
                yield return null;
            }
        }
    }
}
