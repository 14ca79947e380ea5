/*
 * Each test drives its own game from Program.Load, since xUnit makes a new class instance per
 * test. It clicks boxes by index and compares the exact lines printed by the next repaint, so the
 * expected rectangles fix the layout on the 800 by 600 screen. Parallel runs are off because GUI's
 * output and click and Screen's size are static state shared by every pass.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TicTacToe.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TicTacToe.Tests
{
    public sealed class GameTests
    {
        private const string Restart = "Button (175, 25, 450, 25) \"Restart\"";

        private readonly GameBehaviour game = Program.Load();

        // Clicks the middle of each box, given as row * 3 + column, and returns the frame drawn after the last click.
        private string Click(params int[] boxes)
        {
            string frame = null;
            foreach (var box in boxes)
            {
                // Box 5 is row 1, column 2, so the click lands at (250 + 2 * 150, 150 + 1 * 150) =
                // (550, 300). That is the middle of the box drawn at (475, 225, 150, 150).
                Program.Pass(game, TextWriter.Null, (250 + box % 3 * 150, 150 + box / 3 * 150));
                frame = Frame();
            }
            return frame;
        }

        private string Frame()
        {
            var output = new StringWriter();
            Program.Pass(game, output, null);
            return output.ToString();
        }

        private static string Message(string text)
        {
            return $"Label (175, 549.75, 450, 25) \"{text}\"";
        }

        [Fact]
        public void StartShowsAnEmptyBoardAndTheTurnOfCross()
        {
            // Lines are split on '\n' and lose any trailing '\r', so the checks hold with either
            // newline style.
            var lines = Frame().Split('\n').Select(line => line.TrimEnd('\r')).ToList();

            Assert.Equal("Label (175, 75, 450, 450) \"board\"", lines[0]);
            // An empty box is a button without an image, printed with empty quotes, so nine of
            // them mean no box is taken.
            Assert.Equal(9, lines.Count(line => line.StartsWith("Button") && line.EndsWith(", 150, 150) \"\"")));
            Assert.Contains(Message("Turn of Cross"), lines);
            Assert.Contains(Restart, lines);
        }

        [Fact]
        public void MovesAlternateAndATakenBoxStaysAsItIs()
        {
            var afterCross = Click(0);
            Assert.Contains("Button (175, 75, 150, 150) \"cross\"", afterCross);
            Assert.Contains(Message("Turn of Nought"), afterCross);

            var afterNought = Click(4);
            Assert.Contains("Button (325, 225, 150, 150) \"nought\"", afterNought);
            Assert.Contains(Message("Turn of Cross"), afterNought);

            // A second click on taken box 4 must leave the whole frame unchanged, including the
            // turn message.
            Assert.Equal(afterNought, Click(4));
        }

        [Fact]
        public void ARowWonByCrossIsShownAndEndsTheGame()
        {
            var won = Click(0, 3, 1, 4, 2);

            Assert.Contains(Message("Won by Cross"), won);
            Assert.Contains("Label (175, 75, 450, 150) \"rowWon\"", won);
            // A click on empty box 8 after the win must change nothing.
            Assert.Equal(won, Click(8));
        }

        [Fact]
        public void AFullBoardWithNoLineIsATie()
        {
            // Cross ends with 0, 2, 3, 7, 8 and Nought with 1, 4, 5, 6, so no row, column or
            // diagonal is complete.
            Assert.Contains(Message("Tie"), Click(0, 1, 2, 4, 3, 5, 7, 6, 8));
        }

        [Fact]
        public void RestartClearsTheBoardAndTheOverlay()
        {
            Click(0, 3, 1, 4, 2);
            // The point (400, 37) lies inside the Restart rectangle, which spans x 175 to 625 and
            // y 25 to 50.
            Program.Pass(game, TextWriter.Null, (400, 37));

            var frame = Frame();
            Assert.DoesNotContain("cross", frame);
            Assert.DoesNotContain("nought", frame);
            Assert.DoesNotContain("rowWon", frame);
            Assert.Contains(Message("Turn of Cross"), frame);
        }

        [Theory]
        [InlineData(0, 1, 2, "(175, 75, 450, 150) \"rowWon\"")]
        [InlineData(3, 4, 5, "(175, 225, 450, 150) \"rowWon\"")]
        [InlineData(6, 7, 8, "(175, 375, 450, 150) \"rowWon\"")]
        [InlineData(0, 3, 6, "(175, 75, 150, 450) \"columnWon\"")]
        [InlineData(1, 4, 7, "(325, 75, 150, 450) \"columnWon\"")]
        [InlineData(2, 5, 8, "(475, 75, 150, 450) \"columnWon\"")]
        [InlineData(0, 4, 8, "(175, 75, 450, 450) \"primaryDiagonalWon\"")]
        [InlineData(2, 4, 6, "(175, 75, 450, 450) \"secondaryDiagonalWon\"")]
        public void EachLineHasItsOwnOverlay(int first, int second, int third, string overlay)
        {
            var noughts = Enumerable.Range(0, 9).Except(new[] { first, second, third }).ToArray();

            var frame = Click(first, noughts[0], second, noughts[1], third);

            Assert.Contains(Message("Won by Cross"), frame);
            // The overlay must be the last printed line, after the board and every box.
            Assert.EndsWith($"Label {overlay}", frame.TrimEnd());
        }

        [Fact]
        public void NoughtCanWin()
        {
            // Nought completes 3, 4, 5 on the sixth move, while Cross holds 0, 1, 8.
            Assert.Contains(Message("Won by Nought"), Click(0, 3, 1, 4, 8, 5));
        }

        [Fact]
        public void AWinOnTheLastEmptyBoxIsNotATie()
        {
            // The ninth move fills the board and also completes 0, 4, 8 for Cross, so the frame
            // must show the win and not a tie.
            var frame = Click(0, 1, 2, 3, 4, 5, 7, 6, 8);

            Assert.Contains(Message("Won by Cross"), frame);
            Assert.Contains("primaryDiagonalWon", frame);
        }

        [Fact]
        public void StateChangedCallsAddedHandlersAndNotRemovedOnes()
        {
            var calls = new List<string>();
            var session = new GameSession(state => calls.Add("constructor"));
            GameSession.StateChangedDelegate added = state => calls.Add("added");
            GameSession.StateChangedDelegate removed = state => calls.Add("removed");

            session.StateChanged += added;
            session.StateChanged += removed;
            session.StateChanged -= removed;
            session.MarkToCurrentPlayer(BoardPosition.B2);

            // The constructor's handler must run twice and before the added one, and the removed
            // handler not at all.
            Assert.Equal(new[] { "constructor", "constructor", "added" }, calls);
        }
    }
}
