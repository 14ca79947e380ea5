/*
 * Draws a tic-tac-toe board with Unity's immediate-mode GUI and turns clicks into moves on a
 * GameSession. Awake sizes the board from the screen once and builds nine Box rectangles in
 * row-major order. The session reports every state change through HandleStateChanged, which
 * rewrites the status message and, on a win, picks the overlay texture and rectangle for the
 * winning line. OnGUI then draws the board, each cell's mark read back from the session, the
 * message, a Restart button that replaces the session, and finally the overlay on top.
 * BoardPosition is the row and column pair both classes use to address cells.
 */
using System;
using UnityEngine;

namespace TicTacToe
{
    public sealed class GameBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Inspector; Awake replaces it with a copy before changing the font sizes.
        /// </summary>
        public GUISkin skin;
        public Texture2D boardTexture;
        public Texture2D noughtTexture;
        public Texture2D crossTexture;
        public Texture2D primaryDiagonalWonTexture;
        public Texture2D secondaryDiagonalWonTexture;
        public Texture2D rowWonTexture;
        public Texture2D columnWonTexture;

        /// <summary>
        /// Layout rectangles fixed in Awake, except overlayRect, which is set on a win and zeroed
        /// again on restart.
        /// </summary>
        private Rect restartButtonRect, messageRect, boardRect, overlayRect;
        /// <summary>
        /// Null means no winning line is drawn; OnGUI checks it before drawing at overlayRect.
        /// </summary>
        private Texture2D overlayTexture;
        private string message;

        /// <summary>
        /// Nine cells indexed row * 3 + column, the same index GameSession uses for its board.
        /// </summary>
        private Box[] boxes;
        private GameSession session;

        /// <summary>
        /// Cell side length and the left and top margins that centre the 3x3 board on screen.
        /// </summary>
        private float boxSize,
                      offsetWidth, offsetHeight;

        /// <summary>
        /// Both fonts are 5% of the screen height, so at 800x600 they are 30 px.
        /// </summary>
        void Awake()
        {
            var width = Screen.width;
            var height = Screen.height;

            // Instantiate returns a copy, so the font size changes below apply to that copy and
            // leave the assigned skin asset as it was.
            skin = Instantiate(skin);
            skin.button.fontSize = (int)(height * 0.05F);
            skin.label.fontSize = (int)(height * 0.05F);

            // A quarter of the shorter side leaves a margin of at least half a cell around the
            // board; at 800x600 boxSize is 150, the board 450, offsetWidth 175 and offsetHeight
            // 75.
            boxSize = Mathf.Min(width, height) / 4F;

            var boardWidth = boxSize * 3F;
            var boardHeight = boxSize * 3F;

            this.offsetWidth = (width - boardWidth) / 2F;
            this.offsetHeight = (height - boardHeight) / 2F;

            boxes = new Box[9];
            // The GameSession constructor reports the opening Turn state at once, so message is
            // already set before the first OnGUI call.
            session = new GameSession(HandleStateChanged);

            overlayRect = new Rect(0F, 0F, 0F, 0F);
            overlayTexture = null;
            
            // Restart sits in the top margin and the message below the board; at 800x600 the
            // button spans y 25 to 50, and the message starts at 450 + 75 * 1.33 = 549.75, below
            // the board's bottom edge at 525.
            restartButtonRect = new Rect(offsetWidth, offsetHeight / 3F, boardWidth, offsetHeight / 3F);
            messageRect = new Rect(offsetWidth, boardHeight + (offsetHeight * 1.33F), boardWidth, offsetHeight / 3F);
            boardRect = new Rect(offsetWidth, offsetHeight, boardWidth, boardHeight);

            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    // Row k, column c starts c cells right and k cells down from the board corner;
                    // at 800x600 row 1, column 2 starts at (475, 225).
                    boxes[row * 3 + column] = new Box(new Rect(offsetWidth + (column * boxSize), offsetHeight + (row * boxSize), boxSize, boxSize));
                }
            }            
        }

        /// <summary>
        /// Callback handed to every GameSession; it sets the status text for each state kind and,
        /// for a win, the overlay for the winning line. The Turn and Won branches return so only
        /// one branch runs.
        /// </summary>
        private void HandleStateChanged(GameSession.GameState newState)
        {
            if (newState is GameSession.Turn)
            {
                var turn = (GameSession.Turn)newState;
                switch (turn.Of)
                {
                    case GameSession.Turn.TurnOf.Cross:
                        {
                            message = "Turn of Cross";
                            break;
                        }
                    case GameSession.Turn.TurnOf.Nought:
                        {
                            message = "Turn of Nought";
                            break;
                        }
                }

                return;
            }

            if (newState is GameSession.Won)
            {
                var won = (GameSession.Won)newState;
                switch (won.By)
                {
                    case GameSession.Won.WonBy.Cross:
                        {
                            message = "Won by Cross";
                            break;
                        }
                    case GameSession.Won.WonBy.Nought:
                        {
                            message = "Won by Nought";
                            break;
                        }
                }

                // Row overlays span the board width and one cell height at that row's offset,
                // column overlays the reverse, and both diagonals cover the whole board with their
                // own texture.
                switch (won.Type)
                {
                    case GameSession.Won.VictoryType.FirstRow:
                        {
                            overlayTexture = rowWonTexture;
                            overlayRect = new Rect(offsetWidth, offsetHeight, boxSize * 3F, boxSize);
                            break;
                        }
                    case GameSession.Won.VictoryType.SecondRow:
                        {
                            overlayTexture = rowWonTexture;
                            overlayRect = new Rect(offsetWidth, offsetHeight + boxSize, boxSize * 3F, boxSize);
                            break;
                        }
                    case GameSession.Won.VictoryType.ThirdRow:
                        {
                            overlayTexture = rowWonTexture;
                            overlayRect = new Rect(offsetWidth, offsetHeight + boxSize * 2F, boxSize * 3F, boxSize);
                            break;
                        }
                    case GameSession.Won.VictoryType.FirstColumn:
                        {
                            overlayTexture = columnWonTexture;
                            overlayRect = new Rect(offsetWidth, offsetHeight, boxSize, boxSize * 3F);
                            break;
                        }
                    case GameSession.Won.VictoryType.SecondColumn:
                        {
                            overlayTexture = columnWonTexture;
                            overlayRect = new Rect(offsetWidth + boxSize, offsetHeight, boxSize, boxSize * 3F);
                            break;
                        }
                    case GameSession.Won.VictoryType.ThirdColumn:
                        {
                            overlayTexture = columnWonTexture;
                            overlayRect = new Rect(offsetWidth + boxSize * 2F, offsetHeight, boxSize, boxSize * 3F);
                            break;
                        }
                    case GameSession.Won.VictoryType.PrimaryDiagonal:
                        {
                            overlayTexture = primaryDiagonalWonTexture;
                            overlayRect = boardRect;
                            break;
                        }
                    case GameSession.Won.VictoryType.SecondaryDiagonal:
                        {
                            overlayTexture = secondaryDiagonalWonTexture;
                            overlayRect = boardRect;
                            break;
                        }
                }

                return;
            }

            // A tie sets only the message; the overlay stays empty because a session that reaches
            // a tie has had no win.
            if (newState is GameSession.Tie)
            {
                message = "Tie";
            }
        }

        /// <summary>
        /// Row-major lookup: row 2, column 1 reads boxes[7].
        /// </summary>
        private Rect BoxRect(int row, int column)
        {
            return boxes[row * 3 + column].Rect;
        }

        /// <summary>
        /// Reads the mark straight from the session on every call, so the view keeps no copy of the
        /// board.
        /// </summary>
        private GUIContent BoxContent(BoardPosition position)
        {
            switch (session.GetHouseState(position))
            {
                case GameSession.HouseState.Empty:
                    {
                        return GUIContent.none;
                    }
                case GameSession.HouseState.OwnedByNought:
                    {
                        return new GUIContent(noughtTexture);
                    }
                case GameSession.HouseState.OwnedByCross:
                    {
                        return new GUIContent(crossTexture);
                    }
            }

            // Reached only if the house state matches none of the three cases above.
            throw new UnityException();
        }

        /// <summary>
        /// Unity can call this several times per frame, once per GUI event; a move or restart
        /// happens when GUI.Button returns true for a click.
        /// </summary>
        void OnGUI()
        {
            GUI.skin = skin;
            GUI.Label(boardRect, boardTexture);

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    var position = new BoardPosition(i, j);

                    // The label style draws cells without button chrome while still reporting
                    // clicks; the session itself ignores clicks on taken houses or after the game
                    // has ended.
                    if (GUI.Button(BoxRect(i, j), BoxContent(position), skin.label))
                    {
                        session.MarkToCurrentPlayer(position);
                    }
                }
            }

            GUI.Label(messageRect, message);

            // A new session clears the board and, through its constructor callback, resets the
            // message to Cross's turn; the boxes and the overlay are cleared here by hand.
            if (GUI.Button(restartButtonRect, "Restart"))
            {
                session = new GameSession(HandleStateChanged);
                for (int i = 0; i < boxes.Length; i++)
                {
                    boxes[i].Reset();
                }

                overlayRect = new Rect(0F, 0F, 0F, 0F);
                overlayTexture = null;
            }

            // Drawn last so the winning line sits on top of the marks.
            if (overlayTexture != null)
            {
                GUI.Label(overlayRect, overlayTexture);
            }
        }
    }

    /// <summary>
    /// Row and column pair for a cell; in the named instances A1 to C3 the letter is the row and
    /// the digit the column, so A3 is row 0, column 2.
    /// </summary>
    public sealed class BoardPosition
    {
        public static readonly BoardPosition A1 = new BoardPosition(0, 0);
        public static readonly BoardPosition A2 = new BoardPosition(0, 1);
        public static readonly BoardPosition A3 = new BoardPosition(0, 2);
        public static readonly BoardPosition B1 = new BoardPosition(1, 0);
        public static readonly BoardPosition B2 = new BoardPosition(1, 1);
        public static readonly BoardPosition B3 = new BoardPosition(1, 2);
        public static readonly BoardPosition C1 = new BoardPosition(2, 0);
        public static readonly BoardPosition C2 = new BoardPosition(2, 1);
        public static readonly BoardPosition C3 = new BoardPosition(2, 2);

        /// <summary>
        /// Stored as given; GameSession turns them into the index row * 3 + column.
        /// </summary>
        public readonly int Row;
        public readonly int Column;
        
        public BoardPosition(int row, int column)
        {
            Row = row;
            Column = column;
        }
    }
}
