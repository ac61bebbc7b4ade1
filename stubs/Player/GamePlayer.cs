// Stand-in for the Unity player: starts the game from its first scene, runs fixed-step frames and turns device-input lines into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MyPlanetEarth.Stubs.ConfigServer;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Player
{
    public sealed class GamePlayer : IDisposable
    {
        private ConfigServer server;

        public GamePlayer(TextWriter output = null)
        {
            Output = output ?? Console.Out;
        }

        public TextWriter Output { get; }

        // Where the config server stand-in finds the sheets (beside the player by default); the translation data is beside it.
        public string ConfigsDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "Configs");

        private static readonly string TranslationDataPath = Path.Combine(AppContext.BaseDirectory, "Resources", "LanguageData", "translationData.txt");

        // True once the game quit or the input said quit.
        public bool Ended { get; private set; }

        // Starts the config server (unless MPE_OFFLINE=1), then builds and wakes the first scene (or, as the editor opens it, another scene of the table) in the first frame.
        public void Start(string firstScene = Scenes.First)
        {
            Dispose();
            EngineLoop.Reset();
            Ended = false;
            if (Environment.GetEnvironmentVariable("MPE_OFFLINE") == "1")
            {
                Environment.SetEnvironmentVariable("MPE_HOSTS", "");
            }
            else
            {
                server = ConfigServer.Start(ConfigsDir, TranslationDataPath, Alvario.MyPlanetEarth.Configuration.Config.ApiToken);
                Environment.SetEnvironmentVariable("MPE_HOSTS", server.HostsSetting);
            }
            SceneManager.SceneBuilder = Scenes.Build;
            SceneManager.LoadScene(firstScene);
            RunFrames(1);
        }

        public void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !Ended; i++)
            {
                EngineLoop.Step();
                if (Application.QuitRequested)
                {
                    Ended = true;
                    Say("the game quit");
                }
            }
        }

        // Runs frames for that many game seconds.
        public void Wait(float seconds)
        {
            RunFrames((int)Math.Round(seconds / EngineLoop.FixedDeltaTime));
        }

        // Runs frames until the condition holds, at most for that many game seconds; true when it held.
        public bool WaitUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / EngineLoop.FixedDeltaTime);
            for (int i = 0; i < frames && !Ended; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrames(1);
            }
            return condition();
        }

        // One line of device input, acted on at the next frame; false once the player has ended.
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || Ended)
            {
                return !Ended;
            }
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "key":
                    Key(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "click":
                    Click(rest);
                    break;
                case "mouse":
                    Mouse(rest);
                    break;
                case "file":
                    StandaloneFileBrowser.NextAnswer = rest;
                    break;
                case "wait":
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        Wait(seconds);
                    }
                    else
                    {
                        Say($"wait needs seconds, not '{rest}'");
                    }
                    break;
                case "screen":
                    Output.Write(Screen());
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    Say($"unknown input '{line.Trim()}' (key, type, click, mouse, file, wait, screen, quit)");
                    break;
            }
            return !Ended;
        }

        // The player window closes: the game gets OnApplicationQuit and no more frames run.
        public void Quit()
        {
            Application.Quit();
            Ended = true;
        }

        public void Key(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key))
            {
                Say($"no key '{name}'");
                return;
            }
            Input.PressKey(key);
            if (key == KeyCode.Return && TMP_InputField.Focused != null)
            {
                TMP_InputField.Focused.Submit();
            }
            RunFrames(1);
        }

        public void Type(string text)
        {
            if (TMP_InputField.Focused == null)
            {
                Say("no input field has the focus");
                return;
            }
            TMP_InputField.Focused.Type(text);
            RunFrames(1);
        }

        // A click on the active object of that name or path: a user-interface object gets the pointer, a world object
        // with a collider the mouse at its screen point, the left button down and up over two frames. "<slider> <value>"
        // clicks the slider where it shows that value, "<dropdown> <index>" picks that option of the dropdown.
        public bool Click(string nameOrPath)
        {
            GameObject target = Find(nameOrPath);
            int space = nameOrPath.LastIndexOf(' ');
            if (target == null && space > 0 && float.TryParse(nameOrPath.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                && Find(nameOrPath.Substring(0, space)) is GameObject control)
            {
                Slider slider = control.GetComponents<Slider>().FirstOrDefault();
                TMP_Dropdown dropdown = control.GetComponents<TMP_Dropdown>().FirstOrDefault();
                if (slider != null || dropdown != null)
                {
                    EventSystem.Click(control);
                    if (slider != null && slider.IsInteractable())
                    {
                        slider.value = value;
                    }
                    else if (dropdown != null && dropdown.IsInteractable())
                    {
                        dropdown.value = (int)value;
                    }
                    RunFrames(1);
                    return true;
                }
            }
            if (target == null)
            {
                Say($"no active object '{nameOrPath}'");
                return false;
            }
            if (IsUserInterface(target))
            {
                if (!EventSystem.Click(target))
                {
                    Say($"'{PathOf(target)}' takes no clicks");
                    return false;
                }
                RunFrames(1);
                return true;
            }
            Collider collider = target.GetComponentInChildren<Collider>();
            Camera camera = Camera.main;
            if (collider == null || camera == null)
            {
                Say($"'{PathOf(target)}' is neither user interface nor a world object with a collider");
                return false;
            }
            Vector3 point = ScreenPoint(camera, collider) ?? camera.WorldToScreenPoint(collider.bounds.center);
            EventSystem.Hover(null);
            Input.SetMousePosition(new Vector3(point.x, point.y, 0f));
            Input.SetMouseButton(0, true);
            RunFrames(1);
            Input.SetMouseButton(0, false);
            RunFrames(1);
            return true;
        }

        // "x y [down|up] [left|right]" moves the mouse and presses or releases a button; "scroll d" turns the wheel for a frame.
        public void Mouse(string args)
        {
            string[] parts = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2 && parts[0] == "scroll" && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float delta))
            {
                Input.SetAxis("Mouse ScrollWheel", delta);
                RunFrames(1);
                return;
            }
            if (parts.Length < 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                Say("mouse needs <x> <y> [down|up] [left|right], or scroll <delta>");
                return;
            }
            // As the input module: a left press over the user interface reaches the object under it, the release a click there.
            GameObject under = UserInterfaceAt(new Vector2(x, y));
            EventSystem.Hover(under);
            Input.SetMousePosition(new Vector3(x, y, 0f));
            if (parts.Length > 2)
            {
                int button = parts.Length > 3 && parts[3].Equals("right", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
                bool down = parts[2].Equals("down", StringComparison.OrdinalIgnoreCase);
                if (button == 0 && down != Input.GetMouseButton(0))
                {
                    if (down)
                    {
                        EventSystem.Press(under, new Vector2(x, y));
                    }
                    else
                    {
                        EventSystem.Release(under, new Vector2(x, y));
                    }
                }
                Input.SetMouseButton(button, down);
            }
            RunFrames(1);
        }

        // The renderer's stand-in: the active user interface with texts and values, then the world objects with a collider in view, then what plays.
        // (GetComponents, not GetComponent: a prefab stand-in's placeholder object grows any engine component it is asked for.)
        public string Screen()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine($"-- screen at {Time.time.ToString("0.00", CultureInfo.InvariantCulture)} s, scene {SceneManager.GetActiveScene().name}");
            List<GameObject> objects = ActiveObjects();
            foreach (GameObject go in objects)
            {
                string path = PathOf(go);
                string hidden = Alpha(go) <= 0f ? " (hidden)" : "";
                foreach (Component c in go.GetComponents<Component>())
                {
                    string shown = Shows(c, path);
                    if (shown != null)
                    {
                        text.AppendLine(shown + hidden);
                    }
                }
                if (TakesPresses(go))
                {
                    Rect r = ScreenRect(go);
                    text.AppendLine($"pointer {path}: ({Mathf.RoundToInt(r.x)}, {Mathf.RoundToInt(r.y)}) to ({Mathf.RoundToInt(r.x + r.width)}, {Mathf.RoundToInt(r.y + r.height)})" + hidden);
                }
            }
            Camera camera = Camera.main;
            if (camera != null)
            {
                text.AppendLine($"-- world, seen by {PathOf(camera.gameObject)}");
                foreach (GameObject go in objects)
                {
                    Collider collider = go.GetComponents<Collider>().FirstOrDefault();
                    if (collider == null || !collider.enabled)
                    {
                        continue;
                    }
                    Vector3? p = ScreenPoint(camera, collider);
                    if (p.HasValue)
                    {
                        text.AppendLine($"{PathOf(go)} ({Mathf.RoundToInt(p.Value.x)}, {Mathf.RoundToInt(p.Value.y)})");
                    }
                }
            }
            // The speakers' stand-in: each playing source, with its volume as its mixer group lets it through.
            text.AppendLine("-- audio");
            foreach (AudioSource source in objects.SelectMany(go => go.GetComponents<AudioSource>()).Where(s => s.enabled && s.isPlaying))
            {
                AudioMixerGroup group = source.outputAudioMixerGroup;
                float volume = source.volume * (group != null && group.audioMixer != null ? group.audioMixer.Gain(group) : 1f);
                text.AppendLine($"audio {PathOf(source.gameObject)}: {Quote(source.clip.name)} volume {volume.ToString("0.###", CultureInfo.InvariantCulture)}");
            }
            return text.ToString();
        }

        // Where the collider shows on the screen: its centre, or (a ground larger than the view) the middle of the screen.
        private static Vector3? ScreenPoint(Camera camera, Collider collider)
        {
            Vector3 p = camera.WorldToScreenPoint(collider.bounds.center);
            if (p.z > camera.nearClipPlane && p.x >= 0f && p.x <= camera.pixelWidth && p.y >= 0f && p.y <= camera.pixelHeight)
            {
                return p;
            }
            Vector3 middle = new Vector3(camera.pixelWidth / 2f, camera.pixelHeight / 2f, 0f);
            return collider.Raycast(camera.ScreenPointToRay(middle), out RaycastHit _, 100000f) ? middle : null;
        }

        private static string Shows(Component c, string path)
        {
            switch (c)
            {
                case TMP_InputField input:
                    return $"input {path}: {Quote(input.text)}" + (TMP_InputField.Focused == input ? " (focused)" : "") + Off(input);
                case TMP_Dropdown dropdown:
                    return $"dropdown {path}: {Quote(dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "")}" + Off(dropdown);
                case Toggle toggle:
                    return $"toggle {path}: {(toggle.isOn ? "on" : "off")}" + Off(toggle);
                case Slider slider:
                    return $"slider {path}: {slider.value.ToString("0.###", CultureInfo.InvariantCulture)}" + Off(slider);
                case Button button:
                    return $"button {path}" + Off(button);
                case TMP_Text tmp:
                    return string.IsNullOrEmpty(tmp.text) ? null : $"text {path}: {Quote(tmp.text)}";
            }
            if (c != null && c.GetType().Name == "Text" && c.GetType().GetProperty("text")?.GetValue(c) is string legacy && legacy.Length > 0)
            {
                return $"text {path}: {Quote(legacy)}";
            }
            return null;
        }

        // The user interface under a screen point, as the input module's raycast finds it: the last active object there that takes presses.
        private static GameObject UserInterfaceAt(Vector2 point)
        {
            return ActiveObjects().LastOrDefault(go => TakesPresses(go) && ScreenRect(go) is Rect r
                && point.x >= r.x && point.x <= r.x + r.width && point.y >= r.y && point.y <= r.y + r.height);
        }

        // An element that takes presses at their point (the graph); controls have no layout here, input clicks them.
        private static bool TakesPresses(GameObject go)
        {
            return go.transform is RectTransform && !go.GetComponents<Selectable>().Any()
                && go.GetComponents<Component>().Any(c => (c is IPointerDownHandler || c is IPointerClickHandler) && (!(c is Behaviour b) || b.isActiveAndEnabled));
        }

        // Where a user-interface object shows on the screen: its rectangle, in screen units on an overlay canvas.
        private static Rect ScreenRect(GameObject go)
        {
            RectTransform rt = (RectTransform)go.transform;
            Rect r = rt.rect;
            Vector3 a = rt.localToWorldMatrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0f));
            Vector3 b = rt.localToWorldMatrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0f));
            return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
        }

        private static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";

        private static string Off(Selectable selectable) => selectable.IsInteractable() ? "" : " (not interactable)";

        private static float Alpha(GameObject go)
        {
            float alpha = 1f;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponents<CanvasGroup>().FirstOrDefault();
                if (group != null && group.enabled)
                {
                    alpha *= group.alpha;
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return alpha;
        }

        // Active objects in hierarchy order: the roots as they were made, each followed by its children.
        private static List<GameObject> ActiveObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                Walk(root, result);
            }
            return result;
        }

        private static void Walk(Transform t, List<GameObject> result)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            result.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), result);
            }
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        // The active object with that path, else (ending) with that name: the clickable one first; "#n" at the end takes the n-th match.
        public static GameObject Find(string nameOrPath)
        {
            int n = 1;
            int hash = nameOrPath.LastIndexOf('#');
            if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int nth) && nth > 0)
            {
                n = nth;
                nameOrPath = nameOrPath.Substring(0, hash);
            }
            List<GameObject> objects = ActiveObjects();
            List<GameObject> found = objects.Where(go => PathOf(go) == nameOrPath).ToList();
            if (found.Count == 0)
            {
                found = objects.Where(go => go.name == nameOrPath || PathOf(go).EndsWith("/" + nameOrPath)).ToList();
            }
            return found.Where(Clickable).Concat(found.Where(go => !Clickable(go))).ElementAtOrDefault(n - 1);
        }

        private static bool Clickable(GameObject go) => IsUserInterface(go) || go.GetComponentInChildren<Collider>() != null;

        private static bool IsUserInterface(GameObject go)
        {
            return go.transform is RectTransform || go.GetComponents<Component>().Any(c => c is IEventSystemHandler);
        }

        private void Say(string message)
        {
            Output.WriteLine("[player] " + message);
        }

        public void Dispose()
        {
            server?.Dispose();
            server = null;
        }
    }
}
