/*
 * Prepares the puzzle pieces. On Start each numbered piece takes its sprite from the controller's
 * Sprites by its name, the piece named Blank is hidden, and every line width follows WALL_DEPTH.
 * Then the SlidingPuzzleShuffle on the same object is told to shuffle. Organize places twelve
 * pieces in a three-by-four loop from screen width and puzzleSize and resets each one's Billiard
 * component. PositionCheck moves the first four pieces through the camera's screen-to-world
 * mapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.FourPlayers.Pool;

namespace CalveNor.FourPlayers.SlidingPuzzle
{
    public partial class SlidingPuzzleLayoutOrganizer : MonoBehaviour
    {
        public static SlidingPuzzleLayoutOrganizer Instance;

        /// <summary>
        /// Organize reads indexes 0 to 11, so twelve entries are needed; every piece without Blank
        /// in its name must be named by an integer.
        /// </summary>
        [SerializeField] private List<GameObject> pieces = null;
        /// <summary>
        /// Read by SlidingPuzzleShuffle when the shuffle starts.
        /// </summary>
        [Range(0, .5f), Tooltip("The delay for each piece to be moved while shuffling, 0 is each frame")]
        public float ShuffleDelay = .1f;
        [Range(0, 4), Tooltip("The time it takes shuffling")]
        public float ShuffleTime = 2f;

        [SerializeField] private Camera mainCamera;
        private int counter;
        private float offset;
        private int yPos;

        /// <summary>
        /// Searched by name on every read; null when no piece name contains Blank.
        /// </summary>
        public GameObject Blank => pieces.Find(piece => piece.name.Contains("Blank"));

        void Awake()
        {
            if (Instance == null) Instance = this;
        }

        private void OnDisable()
        {
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        /// <summary>
        /// Sprites are assigned before the shuffle; AddImageToButton needs the controller's
        /// Instance, which its Awake sets.
        /// </summary>
        private void Start()
        {
            //Add sprites 
            AddImageToButton();

            //Shuffle pieces
            GetComponent<SlidingPuzzleShuffle>().Shuffle();
        }

        void AddImageToButton()
        {
            SlidingPuzzleGameController puzzlegamecontrollerInstance = SlidingPuzzleGameController.Instance;
            foreach (var piece in pieces)
            {
                // Line width is 90% of WALL_DEPTH: 20 gives 18.
                piece.GetComponent<LineRenderer>().startWidth = graph.GraphDefinition.Instance.WALL_DEPTH * .9f;
                piece.GetComponent<LineRenderer>().endWidth = graph.GraphDefinition.Instance.WALL_DEPTH * .9f;
                if (piece.name.Contains("Blank"))
                {
                    // The blank stays in the list though inactive, so Blank still finds it.
                    piece.SetActive(false);

                    piece.GetComponent<LineRenderer>().sortingLayerName = "Foreground";

                }
                else
                {
                    // A piece named "5" gets Sprites[5]; a non-numeric name makes int.Parse throw.
                    piece.GetComponent<Image>().sprite = puzzlegamecontrollerInstance.Sprites[int.Parse(piece.name)];
                }
            }
        }

        public void Organize()
        {
            // Above puzzleSize+40 this is the truncated, negated ratio of
            // (puzzleSize+WALL_DEPTH/4)/2 to (puzzleSize+40)/2: puzzleSize 600 and WALL_DEPTH 20
            // give -(302.5/320), which truncates to 0. Otherwise it is -3×WALL_DEPTH (-60) on
            // screens under 480 wide, else 0.
            int yPos = (int)-((Screen.width > (graph.GraphDefinition.Instance.puzzleSize + 40)) ? ((graph.GraphDefinition.Instance.puzzleSize + graph.GraphDefinition.Instance.WALL_DEPTH * 0.25f) / 2) / ((graph.GraphDefinition.Instance.puzzleSize + 40) / 2) : -(Screen.width < 480 ? -graph.GraphDefinition.Instance.WALL_DEPTH * 3f : 0));

            // horizontal
            int width = (int)(Screen.width - graph.GraphDefinition.Instance.puzzleSize) / 2;
            // width is the margin on each side: 1080 wide with puzzleSize 600 gives (1080-600)/2 =
            // 240, and widthL is one more.
            int widthL = width + 1;
            int counter = 1, shptr = 0;
            // counter drops to 0 when width is odd, nonzero and not half the screen: width 241
            // then gives counter 0 and widthL 243.
            if (((int)width) != width || !(width % 2 == 0 || width == 0 || width * 2 == Screen.width))
            {
                counter = 0; widthL++;
            }
            // shptr advances with each piece and once more per row, giving 0–3, 5–8 and 10–13, so
            // shift runs 3,1,0,3 then 0,3,1,0 then 1,0,3,1, plus 1 on screens under 480 wide.
            for (int i = 0; i < 3; i++, shptr += 1)
            {
                for (int j = 0; j < 4; j++, shptr += 1)
                {
                    int shift = shptr % 3 == 0 ? 3 : (shptr % 3 == 1 ? 1 : 0);
                    if (Screen.width < 480) shift += 1;
                    // Example with i 0, j 0, counter 1, width 240 and shift 3: x is -(240-3) =
                    // -237, and y takes the j == 0 arm, 240-3 = 237, giving (-237, 237). Row 2
                    // uses yPos for x instead.
                    Vector2 pos = new Vector2(i == 0 ? (counter == 0 ? (-widthL + shift) : (-(width - shift))
                                                       ) : (i == 1 ? (counter == 0 ? (widthL - shift) : (width - shift)
                                                       ) : j > 1 ? (yPos - 3) : yPos),
                                              i == 2 ? (((j == 2 && counter == 0) || (j == 3 && counter != 0))
                                                  ? -widthL + shift : ((j == 3 && counter == 0) || (j == 2 && counter != 0))
                                                      ? (widthL - shift) : (j == 0 ? 0 : j == 1 ? -widthL : j == 2 ? -width : width)
                                                  ) : ((j == 2 && counter == 0) || (j == 3 && counter != 0))
                                                      ? (widthL - shift) : ((j == 3 && counter == 0) || (j == 2 && counter != 0))
                                                          ? (-widthL + shift) : (j == 0 ? (width - shift) : j == 1 ? (-width + shift) : j == 2 ? -widthL : widthL)
                                              );
                    pieces[i * 4 + j].transform.localPosition = pos;
                    Debug.Log($"[{i} | {j}] -> {pos} | O2: {offset}");

                    Billiard bil = pieces[i * 4 + j].GetComponent<Billiard>();
                    bil.position = Vector2.zero;
                    // x is mirrored when counter is 0.
                    bil.scale = new Vector3(counter == 0 ? -1f : 1f, 1f);
                    bil.isScored = false;
                    // Each piece needs Billiard, Collider2D and Rigidbody2D components, or these
                    // lines throw.
                    bil.EnableEffects();
                    bil.collider.enabled = true;
                    bil.rigidbody.velocity = Vector2.zero;
                }
            }
        }
        /// <summary>
        /// On screens wider than puzzleSize+40 the top two pieces get an extra ±30 or ±20 on x and
        /// the bottom two drop by 90 and 30. Otherwise the top row uses yPos+3 and the bottom drops
        /// are 30 and 10. The counter and offset fields choose the signs, and mainCamera must be
        /// assigned.
        /// </summary>
        public void PositionCheck()
        {
            if (Screen.width > (graph.GraphDefinition.Instance.puzzleSize + 40))
            {
                pieces[0].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3((-graph.GraphDefinition.Instance.puzzleSize + (counter == 0 ? -offset : +offset)) / 2, -40 + 300, 0)).x + (counter == 0 ? -30 : +30), mainCamera.ScreenToWorldPoint(new Vector3(0, yPos - 5, 0)).y); // top left (blank piece)
                pieces[1].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3((graph.GraphDefinition.Instance.puzzleSize + (counter == 0 ? offset : -offset)) / 2, yPos + graph.GraphDefinition.Instance.puzzleSize + 30, 0)).x + (counter == 0 ? -20 : +20), mainCamera.ScreenToWorldPoint(new Vector3(0, yPos - 5, 0)).y); // top right
                pieces[2].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(0, yPos - 5, 0)).x, (counter == 0 ? (-graph.GraphDefinition.Instance.puzzleSize + offset) : (graph.GraphDefinition.Instance.puzzleSize - offset)) / 2 - 90);     // bot right
                pieces[3].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(0, yPos - 5, 0)).x, (counter == 0 ? (graph.GraphDefinition.Instance.puzzleSize - offset) : (-graph.GraphDefinition.Instance.puzzleSize + offset)) / 2 - 30);      // bot left
            }
            else
            {
                pieces[0].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3((-graph.GraphDefinition.Instance.puzzleSize + (counter == 0 ? -offset : +offset)) / 2, -40 + 300, 0)).x, mainCamera.ScreenToWorldPoint(new Vector3(0, yPos + 3, 0)).y); // top left (blank piece)
                pieces[1].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3((graph.GraphDefinition.Instance.puzzleSize + (counter == 0 ? offset : -offset)) / 2, yPos + graph.GraphDefinition.Instance.puzzleSize, 0)).x, mainCamera.ScreenToWorldPoint(new Vector3(0, yPos + 3, 0)).y); // top right
                pieces[2].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(0, yPos - 5, 0)).x, (counter == 0 ? (-graph.GraphDefinition.Instance.puzzleSize + offset) : (graph.GraphDefinition.Instance.puzzleSize - offset)) / 2 - 30);     // bot right
                pieces[3].transform.position = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(0, yPos - 5, 0)).x, (counter == 0 ? (graph.GraphDefinition.Instance.puzzleSize - offset) : (-graph.GraphDefinition.Instance.puzzleSize + offset)) / 2 - 10);      // bot left
            }

            Debug.Log($"c: {counter} | o: {offset}");
        }
    }
}
