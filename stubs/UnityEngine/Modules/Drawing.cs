// Stand-in for Unity's immediate drawing (GUI, GUILayout, GUIStyle, GUIUtility, Gizmos, Graphics) and Font: draws nothing; buttons are never pressed.
namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter = 4 }

    public class Font : Object
    {
        /// <summary>
        /// material has no setter and stays null here, whereas Unity's Font.material can be set.
        /// </summary>
        public Material material { get; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) => false;
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void Label(string text) { }
        public static void EndArea() { }
    }

    public class GUIUtility
    {
        // Internal as in Unity 4: the game reaches it by reflection (ClipboardHelper).
        internal static string systemCopyBuffer { get; set; } = "";
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit leaves dest unchanged in this stub; Unity copies the source into dest through the
        /// material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }
}
