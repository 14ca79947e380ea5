// Stands in for the Unity engine's immediate-mode GUI: it draws nothing, but writes a line for each control
// to the host's output, and reports a button pressed when the host's click for this pass falls inside it.
using System.IO;

namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; set; }
        public static TextWriter output { get; set; } = TextWriter.Null;
        public static (float x, float y)? click { get; set; }

        public static void Label(Rect position, string text)
        {
            Write("Label", position, text);
        }

        public static void Label(Rect position, Texture image)
        {
            Write("Label", position, image.name);
        }

        public static bool Button(Rect position, string text)
        {
            Write("Button", position, text);
            return IsClicked(position);
        }

        /// <summary>
        /// The style is ignored here, while Unity draws the button with it.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Write("Button", position, content.image == null ? "" : content.image.name);
            return IsClicked(position);
        }

        private static void Write(string kind, Rect position, string text)
        {
            output.WriteLine($"{kind} {position} \"{text}\"");
        }

        private static bool IsClicked(Rect position)
        {
            // Any click given for this pass counts. Unity's Button instead returns true when the
            // mouse is released over it.
            return click is (float x, float y)
                && position.x <= x && x < position.x + position.width
                && position.y <= y && y < position.y + position.height;
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; private set; } = new GUIStyle();
        public GUIStyle label { get; private set; } = new GUIStyle();

        internal override Object Copy()
        {
            var copy = (GUISkin)base.Copy();
            copy.button = new GUIStyle { fontSize = button.fontSize };
            copy.label = new GUIStyle { fontSize = label.fontSize };
            return copy;
        }
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent(null);

        public GUIContent(Texture image)
        {
            this.image = image;
        }

        public Texture image { get; private set; }
    }
}
