// A stand-in for the engine: time, input, screen, logging, camera and the small components and
// attributes that the game's scripts use.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Return,
        Space,
        Mouse0
    }

    public static class Input
    {
        // A press is seen during the one frame after the host made it.
        public static bool GetKeyDown(KeyCode key)
        {
            return Player.down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Player.down.Contains(KeyCode.Mouse0);
        }

        public static float GetAxisRaw(string axisName)
        {
            // Any axis name other than Horizontal gives 0 in this stub, unlike Unity, which throws
            // an ArgumentException for an axis that isn't set up.
            if (axisName != "Horizontal" || Player.axis == 0f) return 0f;
            return Mathf.Sign(Player.axis);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Application
    {
        public static void Quit()
        {
            Player.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The loaded scene's active camera.
        public static Camera main
        {
            // Returns the Camera of the first active object whatever its tag, unlike Unity, which
            // looks for an enabled camera tagged MainCamera.
            get { return FindObjectOfType<Camera>(); }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Sprite : Object
    {
        // A blank placeholder for art: a sprite with only a name.
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SerializeField : Attribute { }
    public class ExecuteAlways : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
