// Stands in for the Unity engine: the objects, screen and maths that the game's scripts call, and no more.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // The copy keeps the original's name, while Unity appends "(Clone)" to it.
            return (T)original.Copy();
        }

        internal virtual Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Object
    {
        public void SendMessage(string methodName)
        {
            // A missing method throws here. Unity logs an error instead, and calls every script on
            // the GameObject.
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
        }
    }

    public class UnityException : Exception
    {
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", x, y, width, height);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        // Blank: a placeholder holds no pixels, so its size is not kept.
        public Texture2D(int width, int height)
        {
        }
    }
}
