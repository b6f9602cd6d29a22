// Stand-in of Unity: the UI components and the immediate GUI, as data that the host reads.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
        public readonly TextGenerator cachedTextGenerator = new TextGenerator();
    }

    public class Button : MonoBehaviour { }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);

        protected Shadow() { }

        public bool IsActive() { return enabled && gameObject.activeInHierarchy; }

        /// <summary>The UI's vertex pass calls this on each effect: one shadow copy at effectDistance.</summary>
        public virtual void ModifyVertices(List<UIVertex> verts)
        {
            if (IsActive()) ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
        }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                // Uses the given alpha as it is, unlike Unity, which by default multiplies it by
                // the vertex alpha.
                v.color = color;
                verts[i] = v;
            }
        }
    }
}

namespace UnityEngine
{
    public struct Color32
    {
        public byte r, g, b, a;

        public static implicit operator Color32(Color c)
        {
            // Truncates without clamping, unlike Unity, which clamps each channel to 0..1 and
            // rounds.
            return new Color32 { r = (byte)(c.r * 255), g = (byte)(c.g * 255), b = (byte)(c.b * 255), a = (byte)(c.a * 255) };
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void Label(Rect rect, string text, GUIStyle style)
        {
            // Records text, position, font size and GUI.color in Host.labels instead of drawing
            // anything, unlike Unity.
            Host.labels.Add(text + " @" + rect.x + "," + rect.y + " size " + (style == null ? 0 : style.fontSize) + " " + color);
        }

        public static bool Button(Rect rect, string text)
        {
            Host.labels.Add("[" + text + "]");
            return Host.guiClick == text;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(int index) { Host.pendingScene = index; }
        public static void LoadScene(string name) { Host.pendingScene = Host.sceneNames[name]; }
        public static AsyncOperation LoadSceneAsync(int index) { LoadScene(index); return new AsyncOperation(); }
        /// <summary>
        /// Leaves name null, unlike Unity, whose Scene gives the scene's name.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene { buildIndex = Host.activeScene }; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.Advertisements
{
    // Stand-in of Unity's ad service: always ready; Show only counts the ad.
    public static class Advertisement
    {
        public static bool IsReady() { return true; }
        public static void Show() { Host.adsShown++; }
    }
}
