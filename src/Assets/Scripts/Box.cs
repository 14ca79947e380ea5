/*
 * Holds one board cell's screen rectangle and a highlight state that starts as Common, becomes
 * Light through LightOn and returns to Common on Reset.
 */
using UnityEngine;

namespace TicTacToe
{
    public sealed class Box
    {
        public enum BoxState
        {
            Common,
            Light
        }

        public Box(Rect rect)
        {
            State = BoxState.Common;
            Rect = rect;
        }

        public BoxState State { get; private set; }
        public Rect Rect { get; private set; }

        public void LightOn()
        {
            State = BoxState.Light;
        }

        public void Reset()
        {
            State = BoxState.Common;
        }
    }
}
