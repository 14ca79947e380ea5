/*
 * Builds a GameBehaviour on an 800 by 600 screen with a skin and named placeholder textures, and
 * wakes it. It then alternates a click pass that prints nothing with a repaint pass that is
 * printed. Pass sets GUI's static output and click before each OnGUI, so each pass sees only its
 * own click.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace TicTacToe.Example
{
    // Does Unity's part for GameBehaviour: fills its fields, sends it Awake, then an OnGUI pass for each
    // mouse click read from standard input ("x y" in screen pixels) and a repaint pass that is printed.
    public static class Program
    {
        public static void Main()
        {
            var game = Load();
            // The starting board is printed once before any input is read, and a blank line ends
            // each frame.
            Pass(game, Console.Out, null);
            Console.WriteLine();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var numbers = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // A line with fewer than two numbers, or with text that is not a number, throws
                // and ends the run.
                var x = float.Parse(numbers[0], CultureInfo.InvariantCulture);
                var y = float.Parse(numbers[1], CultureInfo.InvariantCulture);
                Pass(game, TextWriter.Null, (x, y));
                Pass(game, Console.Out, null);
                Console.WriteLine();
            }
        }

        public static GameBehaviour Load()
        {
            Screen.width = 800;
            Screen.height = 600;

            var game = new GameBehaviour();
            game.skin = new GUISkin();
            game.boardTexture = Placeholder("board");
            game.noughtTexture = Placeholder("nought");
            game.crossTexture = Placeholder("cross");
            game.primaryDiagonalWonTexture = Placeholder("primaryDiagonalWon");
            game.secondaryDiagonalWonTexture = Placeholder("secondaryDiagonalWon");
            game.rowWonTexture = Placeholder("rowWon");
            game.columnWonTexture = Placeholder("columnWon");
            game.SendMessage("Awake");
            return game;
        }

        public static void Pass(GameBehaviour game, TextWriter output, (float x, float y)? click)
        {
            GUI.output = output;
            GUI.click = click;
            game.SendMessage("OnGUI");
        }

        private static Texture2D Placeholder(string name)
        {
            // The size is not used. The name is what GUI prints for the texture, such as "board"
            // or "cross".
            return new Texture2D(0, 0) { name = name };
        }
    }
}
