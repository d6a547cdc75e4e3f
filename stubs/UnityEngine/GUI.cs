// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI, GUILayout): buttons the host clicks, text fields the host types into.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        internal static string pendingClick, pendingText, click, text;
        internal static int pendingField, field, fieldsDrawn;

        internal static void BeginPass()
        {
            click = pendingClick;
            text = pendingText;
            field = pendingField;
            pendingClick = pendingText = null;
            fieldsDrawn = 0;
        }

        internal static void EndPass() { click = text = null; }

        internal static void Clear() { pendingClick = pendingText = click = text = null; }

        // True once, in the pass after the host clicked this label.
        internal static bool Clicked(string label)
        {
            if (click == null || click != label) return false;
            click = null;
            return true;
        }

        internal static string Field(string current)
        {
            int i = fieldsDrawn++;
            if (text != null && i == field) { string t = text; text = null; return t; }
            return current;
        }

        /// <summary>
        /// Position is ignored; a click goes by label to the first button drawn with that label in
        /// the pass.
        /// </summary>
        public static bool Button(Rect position, string text) { return Clicked(text); }

        /// <summary>
        /// The window function runs at once and the rect comes back unchanged, so windows never
        /// move.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
