/*
 * Holds the tic-tac-toe rules: a nine-house board, whose turn it is, and detection of wins and
 * ties. Each move goes through MarkToCurrentPlayer, which marks the house for the player of the
 * current Turn, lets AdvanceGameState derive the next state from the board, then passes that state
 * to the stateChanged delegate. The state is one of three nested GameState kinds: Turn for the
 * side to move, Won with the winner and the line, or Tie. The delegate given to the constructor is
 * called once at construction and after every accepted move, and the StateChanged event adds
 * further handlers to that same delegate.
 */
using System.Runtime.CompilerServices;

namespace TicTacToe
{
    public sealed class GameSession
    {
        public enum HouseState
        {
            OwnedByCross,
            OwnedByNought,
            Empty
        }

        public delegate void StateChangedDelegate(GameState newState);

        private GameSession.HouseState[] board;
        private GameSession.StateChangedDelegate stateChanged;

        public GameSession(GameSession.StateChangedDelegate stateChanged)
        {
            this.stateChanged = stateChanged;
            // A new array is filled with the enum's zero value, OwnedByCross, so StartGame must
            // clear it before the board is read.
            board = new GameSession.HouseState[9];

            StartGame();
            this.stateChanged(State); // на начало игры нужно оповестить о стартовом состоянии
        }

        /// <summary>
        /// Handlers added here are combined into the delegate the constructor stored, so they also
        /// receive the notifications after moves; both accessors are synchronized through
        /// MethodImpl.
        /// </summary>
        public event GameSession.StateChangedDelegate StateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { stateChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { stateChanged -= value; }
        }

        /// <summary>
        /// Starts as Turn.OfCross and is replaced by AdvanceGameState after each accepted move.
        /// </summary>
        public GameSession.GameState State { get; private set; }

        /// <summary>
        /// Row-major index: B3, row 1 column 2, maps to 5.
        /// </summary>
        private int BoardPositionToIx(BoardPosition position)
        {
            return position.Row * 3 + position.Column;
        }

        public GameSession.HouseState GetHouseState(BoardPosition position)
        {
            return board[BoardPositionToIx(position)];
        }

        private void SetHouseState(BoardPosition position, GameSession.HouseState newHouseState)
        {
            board[BoardPositionToIx(position)] = newHouseState;
        }

        /// <summary>
        /// Cross always moves first in a new session.
        /// </summary>
        private void StartGame()
        {
            this.State = GameSession.Turn.OfCross;
            for (int row = 0; row < 3; row++)
            {
                for(int column = 0; column < 3; column++)
                {
                    SetHouseState(new BoardPosition(row, column), GameSession.HouseState.Empty);
                }
            }
        }

        /// <summary>
        /// Does nothing when the house is taken or the state is Won or Tie, so clicks after the
        /// game ends change nothing. The mark is written before AdvanceGameState runs, so the win
        /// and tie checks include it.
        /// </summary>
        public void MarkToCurrentPlayer(BoardPosition position)
        {
            if (GetHouseState(position) == GameSession.HouseState.Empty)
            {
                if (State is GameSession.Turn)
                {
                    var turnState = (GameSession.Turn)State;
                    switch (turnState.Of)
                    {
                        case GameSession.Turn.TurnOf.Nought:
                            {
                                SetHouseState(position, GameSession.HouseState.OwnedByNought);
                                break;
                            }
                        case GameSession.Turn.TurnOf.Cross:
                            {
                                SetHouseState(position, GameSession.HouseState.OwnedByCross);
                                break;
                            }
                    }
                    AdvanceGameState();
                    if(stateChanged != null)
                    {
                        stateChanged(State); // после хода нужно оповестить об изменении состояний
                    }
                }
            }
        }

        /// <summary>
        /// True when all three houses share one non-empty owner; the Empty test keeps a line of
        /// three empty houses from counting as a win.
        /// </summary>
        private bool IsWin(BoardPosition a, BoardPosition b, BoardPosition c)
        {
            var aHouse = GetHouseState(a);

            return      aHouse != GameSession.HouseState.Empty &&
                        aHouse == GetHouseState(b) && GetHouseState(b) == GetHouseState(c);
        }

        /// <summary>
        /// Checks rows, then columns, then diagonals and stops at the first match, so a move
        /// completing two lines reports the earlier one: crosses on A1, A2, A3, B1 and C1 give
        /// FirstRow, not FirstColumn. Wins are tested before the full-board check, so a winning
        /// ninth move is a win rather than a tie.
        /// </summary>
        private void AdvanceGameState()
        {
            if (IsWin(BoardPosition.A1, BoardPosition.A2, BoardPosition.A3))
            {
                GameWonByHouseOwner(BoardPosition.A1, GameSession.Won.VictoryType.FirstRow);
                return;
            }

            if (IsWin(BoardPosition.B1, BoardPosition.B2, BoardPosition.B3))
            {
                GameWonByHouseOwner(BoardPosition.B1, GameSession.Won.VictoryType.SecondRow);
                return;
            }

            if (IsWin(BoardPosition.C1, BoardPosition.C2, BoardPosition.C3))
            {
                GameWonByHouseOwner(BoardPosition.C1, GameSession.Won.VictoryType.ThirdRow);
                return;
            }

            if (IsWin(BoardPosition.A1, BoardPosition.B1, BoardPosition.C1))
            {
                GameWonByHouseOwner(BoardPosition.A1, GameSession.Won.VictoryType.FirstColumn);
                return;
            }

            if (IsWin(BoardPosition.A2, BoardPosition.B2, BoardPosition.C2))
            {
                GameWonByHouseOwner(BoardPosition.A2, GameSession.Won.VictoryType.SecondColumn);
                return;
            }

            if (IsWin(BoardPosition.A3, BoardPosition.B3, BoardPosition.C3))
            {
                GameWonByHouseOwner(BoardPosition.A3, GameSession.Won.VictoryType.ThirdColumn);
                return;
            }

            // Диагональ: слева-верх -> право-низ
            if (IsWin(BoardPosition.A1, BoardPosition.B2, BoardPosition.C3))
            {
                GameWonByHouseOwner(BoardPosition.A1, GameSession.Won.VictoryType.PrimaryDiagonal);
                return;
            }

            // Диагональ: право-верх -> лево-низ
            if (IsWin(BoardPosition.A3, BoardPosition.B2, BoardPosition.C1))
            {
                GameWonByHouseOwner(BoardPosition.A3, GameSession.Won.VictoryType.SecondaryDiagonal);
                return;
            }

            // One empty house is enough for play to go on; only a full board with no line is a
            // tie.
            bool isAllUsed = true;
            for (int i = 0; i < board.Length; i++)
            {
                if (board[i] == GameSession.HouseState.Empty)
                {
                    isAllUsed = false;
                    break;
                }
            }

            if (isAllUsed)
            {
                State = GameSession.Tie.Instance;
                return;
            }

            // Hands the turn to the other side; MarkToCurrentPlayer calls this only while the
            // state is a Turn.
            if (State is GameSession.Turn)
            {
                var turn = (GameSession.Turn)State;
                switch (turn.Of)
                {
                    case GameSession.Turn.TurnOf.Nought:
                        {
                            State = GameSession.Turn.OfCross;
                            break;
                        }
                    case GameSession.Turn.TurnOf.Cross:
                        {
                            State = GameSession.Turn.OfNought;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The winner is whoever owns the given house of the line; IsWin has already confirmed that
        /// house is not empty.
        /// </summary>
        private void GameWonByHouseOwner(BoardPosition position, GameSession.Won.VictoryType type)
        {
            switch (GetHouseState(position))
            {
                case GameSession.HouseState.OwnedByNought:
                    {
                        State = GameSession.Won.ByNought(type);
                        break;
                    }
                case GameSession.HouseState.OwnedByCross:
                    {
                        State = GameSession.Won.ByCross(type);
                        break;
                    }
            }
        }

        /// <summary>
        /// Base of the Turn, Tie and Won states; handlers tell them apart with type tests.
        /// </summary>
        public abstract class GameState
        {
            protected GameState()
            {
            }
        }

        public sealed class Turn : GameSession.GameState
        {
            public enum TurnOf
            {
                Cross,
                Nought
            }
            
            public readonly TurnOf Of;
            /// <summary>
            /// Private, so OfCross and OfNought are the only Turn objects, shared by every session.
            /// </summary>
            private Turn(TurnOf of)
            {
                Of = of;
            }

            public static readonly GameSession.Turn OfCross = new GameSession.Turn(GameSession.Turn.TurnOf.Cross);
            public static readonly GameSession.Turn OfNought = new GameSession.Turn(GameSession.Turn.TurnOf.Nought);
        }

        public sealed class Tie : GameSession.GameState
        {
            /// <summary>
            /// The session uses Instance; this constructor is public, so other Tie objects can also
            /// be created.
            /// </summary>
            public Tie()
            {
            }
            public static readonly GameSession.Tie Instance = new GameSession.Tie();
        }

        /// <summary>
        /// A new object is created for each win through ByCross or ByNought; By and Type drive the
        /// message and overlay chosen in GameBehaviour.
        /// </summary>
        public sealed class Won : GameSession.GameState
        {
            public enum WonBy
            {
                Cross,
                Nought
            }
            public enum VictoryType
            {
                FirstRow,
                SecondRow,
                ThirdRow,
                FirstColumn,
                SecondColumn,
                ThirdColumn,
                PrimaryDiagonal,
                SecondaryDiagonal
            }


            public readonly WonBy By;
            public readonly GameSession.Won.VictoryType Type;

            private Won(WonBy by, GameSession.Won.VictoryType type)
            {
                By = by;
                Type = type;
            }

            public static GameSession.Won ByCross(GameSession.Won.VictoryType type)
            {
                return new GameSession.Won(GameSession.Won.WonBy.Cross, type);
            }

            public static GameSession.Won ByNought(GameSession.Won.VictoryType type)
            {
                return new GameSession.Won(GameSession.Won.WonBy.Nought, type);
            }
        }
    }
}
