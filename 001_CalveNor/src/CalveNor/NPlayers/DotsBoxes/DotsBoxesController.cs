using System.Collections.Generic;
using CalveNor.OfflineGames.Main;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.DotsBoxes
{
    /// <summary>
    /// Runs a dots and boxes game: builds the board of dots, lines and boxes, passes touches on to the lines and keeps
    /// turns and scores. A player who closes a box takes it and plays again; once every box is taken the one with more
    /// boxes wins. The computer plays Blue's lines, and with Autocomplete the game draws the last lines that each close a
    /// box.
    /// </summary>
    public class DotsBoxesController : LevelController
    {
        public static DotsBoxesController instance;

        [Header("Board")]
        [SerializeField] int rows;
        [SerializeField] int columns;
        [SerializeField] float spacing;
        [SerializeField] Transform board;
        [SerializeField] GameObject dotPrefab;
        [SerializeField] BoardLine linePrefab;
        [SerializeField] BoardBox boxPrefab;
        [SerializeField] Camera cam;
        [SerializeField] float botDelay;

        [Header("Audio")]
        public AudioClip boxCompletedSFX;
        [SerializeField] DotsBoxesAudio dotsBoxesAudio;

        List<BoardBox> boxes = new List<BoardBox>();
        List<BoardLine> linesLeft = new List<BoardLine>();
        Player turn;
        bool boxCompleted;
        ITouchable touched;

        void Awake()
        {
            instance = this;
        }

        public override void OnDestroy()
        {
            instance = null;
            base.OnDestroy();
        }

        public override void Initialize()
        {
            base.Initialize();
            BuildBoard();
            turn = gameView.GetNextStartingPlayer();
            gameView.ChangeTurn(turn);
            PlayNext();
        }

        /// <summary>
        /// Dots on a (rows + 1) x (columns + 1) grid centred on the board; a line between each two neighbours, a box in
        /// each square, and each box linked with its four lines.
        /// </summary>
        void BuildBoard()
        {
            Vector3 origin = board.position - new Vector3(columns, rows) * spacing / 2f;
            for (int row = 0; row <= rows; row++)
                for (int column = 0; column <= columns; column++)
                    Instantiate(dotPrefab, origin + new Vector3(column, row) * spacing, Quaternion.identity, board).name = "Dot";

            BoardLine[,] horizontal = new BoardLine[rows + 1, columns];
            BoardLine[,] vertical = new BoardLine[rows, columns + 1];
            for (int row = 0; row <= rows; row++)
                for (int column = 0; column < columns; column++)
                    horizontal[row, column] = NewLine("H", row, column, origin + new Vector3(column + 0.5f, row) * spacing, 0f);
            for (int row = 0; row < rows; row++)
                for (int column = 0; column <= columns; column++)
                    vertical[row, column] = NewLine("V", row, column, origin + new Vector3(column, row + 0.5f) * spacing, 90f);

            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                {
                    BoardBox box = Instantiate(boxPrefab, origin + new Vector3(column + 0.5f, row + 0.5f) * spacing, Quaternion.identity, board);
                    box.name = "Box" + row + "_" + column;
                    box.SetBoardID(row, column);
                    foreach (BoardLine line in new[] { horizontal[row, column], horizontal[row + 1, column], vertical[row, column], vertical[row, column + 1] })
                    {
                        box.AddLineConnection(line);
                        line.AddBoxConnection(box);
                    }
                    box.OnBoxCompleted += OnBoxCompleted;
                    boxes.Add(box);
                }
        }

        BoardLine NewLine(string direction, int row, int column, Vector3 position, float angle)
        {
            BoardLine line = Instantiate(linePrefab, position, Quaternion.Euler(0f, 0f, angle), board);
            line.name = direction + row + "_" + column;
            line.SetBoardID(row, column);
            line.OnLineTouched += OnLineTouched;
            linesLeft.Add(line);
            return line;
        }

        void Update()
        {
            // A touch goes to the line trigger under the finger.
            if (Input.GetMouseButtonDown(0) && canTap)
            {
                Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
                touched = hit != null ? hit.GetComponent<ITouchable>() : null;
                touched?.OnTouchBegin();
            }
            if (Input.GetMouseButtonUp(0) && touched != null)
            {
                touched.OnTouchEnd();
                touched = null;
            }
        }

        /// <summary>
        /// The player draws the line in their colour; its boxes count it, and a player who closed none passes the turn.
        /// </summary>
        void OnLineTouched(BoardLine line)
        {
            line.LineIsCompleted(turn == Player.Red ? gameView.redColor : gameView.blueColor);
            linesLeft.Remove(line);
            dotsBoxesAudio.PlayLineSFX(turn);
            boxCompleted = false;
            line.OnLineCompleted?.Invoke(line);

            if (boxes.TrueForAll(box => box.IsCompleted))
            {
                canTap = false;
                if (GetPlayerScore(Player.Red) == GetPlayerScore(Player.Blue))
                    GameFinished();
                else
                    GameFinished(GetPlayerWithHighestScore());
            }
            else if (!boxCompleted)
            {
                turn = turn == Player.Red ? Player.Blue : Player.Red;
                gameView.ChangeTurn(turn);
            }
            if (!gameWon)
                PlayNext();
        }

        /// <summary>
        /// On the computer's turn, or with Autocomplete once every line left closes a box, the game draws the next line
        /// after a short delay, and touches wait.
        /// </summary>
        void PlayNext()
        {
            canTap = !(isVsComputer && turn == Player.Blue || MinigameSettings.Instance.DotsBoxesAutocomplete && linesLeft.TrueForAll(line => Sides(line, 3)));
            if (!canTap)
                Invoke(nameof(DrawLine), botDelay);
        }

        /// <summary>
        /// A line that closes a box, else one that gives no box away (makes no box's third side), else any line; drawn
        /// as a touch draws it.
        /// </summary>
        void DrawLine()
        {
            List<BoardLine> choice = linesLeft.FindAll(line => Sides(line, 3));
            if (choice.Count == 0)
                choice = linesLeft.FindAll(line => !Sides(line, 2));
            if (choice.Count == 0)
                choice = linesLeft;
            choice[Random.Range(0, choice.Count)].LineIsTouched();
        }

        /// <summary>
        /// Whether one of the line's boxes has that many sides drawn.
        /// </summary>
        bool Sides(BoardLine line, int count)
        {
            return line.BoxConnections.Exists(box => box.NumberOfLinesCompleted == count);
        }

        void OnBoxCompleted(BoardBox box)
        {
            boxCompleted = true;
            box.SetIsCompleted(turn == Player.Red ? gameView.redBackgroundColor : gameView.blueBackgroundColor);
            dotsBoxesAudio.PlayBoxSFX(turn);
            IncreasePlayerScore(turn, 1, false);
        }
    }
}
