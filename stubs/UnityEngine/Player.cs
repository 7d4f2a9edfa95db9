// A stand-in for the engine's player: the host calls that build scenes, run frames and feed input,
// and a terminal loop that prints a text dump of the scene in place of a renderer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        // The scene builders by name: each creates a scene's objects and sets their fields.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        // The held horizontal axis: below 0 is left, above 0 is right.
        public static float axis;
        public static bool quitRequested;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static float fixedTime;

        // A key or the left mouse button (Mouse0), pressed for the next frame.
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // One frame of the given length.
        public static void Step(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.unscaledTime += seconds;
            down = pressed;
            pressed = new HashSet<KeyCode>();

            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            fixedTime += seconds * Time.timeScale;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Call("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.Ready) coroutine.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            SceneManager.SwitchIfPending();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneManager.objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.isEnabled).ToList();
        }

        static void Call(string method)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.isEnabled && behaviour.started) behaviour.Call(method);
            }
        }

        // The active buttons and dropdowns, in the order that the keys 1-9 click them.
        static List<Component> Clickables()
        {
            return SceneManager.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Where(c => c is Button || c is TMP_Dropdown)).ToList();
        }

        // Clicks the n-th clickable, counted from 1; a click on a dropdown selects its next option.
        public static void Click(int number)
        {
            var clickables = Clickables();
            if (number < 1 || number > clickables.Count) return;
            if (clickables[number - 1] is Button button) button.onClick.Invoke();
            if (clickables[number - 1] is TMP_Dropdown dropdown) dropdown.value = (dropdown.value + 1) % dropdown.options.Count;
        }

        // Runs the game in the terminal, about 60 frames a second, until Quit or Esc.
        public static void Run(string firstScene)
        {
            SceneManager.LoadScene(firstScene);
            var clock = Stopwatch.StartNew();
            double last = 0, lastDrawn = -1, axisUntil = 0;
            while (!quitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                while (Console.KeyAvailable)
                {
                    var key = Console.ReadKey(true);
                    if (key.Key == ConsoleKey.Spacebar) Press(KeyCode.Space);
                    if (key.Key == ConsoleKey.Enter) Press(KeyCode.Return);
                    if (key.Key == ConsoleKey.M) Press(KeyCode.Mouse0);
                    if (key.Key == ConsoleKey.Escape) quitRequested = true;
                    if (key.Key >= ConsoleKey.D1 && key.Key <= ConsoleKey.D9) Click(key.Key - ConsoleKey.D0);
                    if (key.Key == ConsoleKey.LeftArrow || key.Key == ConsoleKey.RightArrow)
                    {
                        axis = key.Key == ConsoleKey.LeftArrow ? -1f : 1f;
                        axisUntil = now + 0.15;
                    }
                }
                if (now > axisUntil) axis = 0f;
                Step((float)(now - last));
                last = now;
                if (now - lastDrawn >= 0.1)
                {
                    lastDrawn = now;
                    Console.Write("\x1b[H\x1b[2J" + Render());
                }
                Thread.Sleep(16);
            }
        }

        // What a renderer would show, as text.
        public static string Render()
        {
            var screen = new StringBuilder();
            screen.AppendLine($"Scene: {SceneManager.GetActiveScene().name}   timeScale: {Time.timeScale}   camera rect: {Camera.main?.rect}");
            foreach (var go in SceneManager.objects.Where(go => go.activeInHierarchy))
            {
                foreach (var component in go.components)
                {
                    if (component is TextMeshProUGUI text)
                    {
                        string shown = text.text.Substring(0, Math.Min(text.text.Length, text.maxVisibleCharacters));
                        screen.AppendLine($"  {go.name}: {shown.Replace("\n", " / ")}   (alpha {Alpha(text):0.00})");
                    }
                    else if (component is Image image)
                    {
                        screen.AppendLine($"  {go.name}: [{image.sprite?.name ?? "blank"}]   (alpha {Alpha(image):0.00})");
                    }
                    else if (component is Rigidbody2D body)
                    {
                        screen.AppendLine($"  {go.name} at {body.position}");
                    }
                }
            }
            var clickables = Clickables();
            for (int i = 0; i < clickables.Count; i++)
            {
                var dropdown = clickables[i] as TMP_Dropdown;
                string choice = dropdown == null ? "" : ": " + (dropdown.value < 0 ? "(none)" : dropdown.options[dropdown.value]);
                screen.AppendLine($"  [{i + 1}] {clickables[i].gameObject.name}{choice}");
            }
            screen.AppendLine("Keys: Space serve/start   Enter or M next   Left/Right move   1-9 click   Esc quit");
            return screen.ToString();
        }

        // A graphic's alpha times that of every CanvasGroup above it.
        static float Alpha(Graphic graphic)
        {
            float alpha = graphic.color.a;
            for (var t = graphic.transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group) alpha *= group.alpha;
            }
            return alpha;
        }
    }
}
