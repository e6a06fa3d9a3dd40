using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// The host's part: starts the game as Unity would and turns example commands into input and frames.
public static class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // Fresh engine, scene builders, the game's [RuntimeInitializeOnLoadMethod]s, then the Top scene.
    public static void Start()
    {
        FrameRunner.Reset();
        Scenes.Register();
        var input = new GameObject("~HostInput");
        input.AddComponent<InputModule>();
        Object.DontDestroyOnLoad(input);
        FrameRunner.RunInitializeOnLoadMethods(typeof(AppInitializer).Assembly);
        SceneManager.LoadScene("Top");
        FrameRunner.RunFrames(3);
    }

    // Runs one command: tap, send, key, drag, wait, pause, resume, show. Blank lines and # comments are skipped.
    // Input commands run one frame more than their input takes, so a scene load they start has taken effect.
    public static void Execute(string commandLine)
    {
        var a = (commandLine ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        float[] f;
        switch (a[0])
        {
            case "tap" when a.Length == 2: Tap(a[1]); break;
            case "send" when a.Length == 3 || a.Length == 4: Send(a[1], a[2], a.Length == 4 ? a[3] : null); break;
            case "key" when a.Length == 2:
                KeyCode key;
                if (!Enum.TryParse(a[1], true, out key)) { Input($"unknown key {a[1]}"); break; }
                FrameRunner.KeyDown(key); FrameRunner.KeyUp(key); FrameRunner.RunFrames(2);
                break;
            case "drag" when a.Length == 5 && Numbers(a, out f): Drag(f[0], f[1], f[2], f[3]); break;
            case "wait" when a.Length == 2 && Numbers(a, out f): FrameRunner.RunSeconds(f[0]); break;
            case "pause" when a.Length == 1: FrameRunner.SendPause(true); break;
            case "resume" when a.Length == 1: FrameRunner.SendPause(false); break;
            case "show" when a.Length == 1: foreach (var root in FrameRunner.ActiveRoots()) Show(root.transform, 0); break;
            default: Input($"unknown command: {commandLine.Trim()}"); break;
        }
    }

    static void Input(string message) => FrameRunner.Write("[input] " + message);

    // Taps and sends run inside the next frame, as Unity's EventSystem delivers clicks (so Destroy waits for
    // that frame's end); one more frame lets a scene load they start take effect.
    static void InFrame(Action action)
    {
        InputModule.Pending = action;
        FrameRunner.RunFrames(2);
        InputModule.Pending = null;
    }

    class InputModule : MonoBehaviour
    {
        internal static Action Pending;
        void Update()
        {
            var action = Pending;
            Pending = null;
            action?.Invoke();
        }
    }

    static bool Numbers(string[] a, out float[] f)
    {
        f = new float[a.Length - 1];
        for (var i = 1; i < a.Length; i++)
            if (!float.TryParse(a[i], NumberStyles.Float, Inv, out f[i - 1])) return false;
        return true;
    }

    // The active object NAME, or null after writing why.
    static GameObject Active(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) Input($"no active object {name}");
        return go;
    }

    // A tap reaches the button only if it is active, enabled, interactable and an EventSystem is up.
    static void Tap(string name) => InFrame(() => {
        var go = Active(name);
        if (go == null) return;
        var button = go.GetComponent<Button>();
        if (button == null) Input($"no button on {name}");
        else if (!go.activeInHierarchy || !button.enabled || !button.interactable || GameObject.Find("EventSystem") == null) Input("blocked");
        else button.onClick.Invoke();
    });

    // What an editor-wired or debug button does: SendMessage with an int or string argument.
    static void Send(string name, string method, string arg) => InFrame(() => {
        var go = Active(name);
        int n;
        if (go == null) return;
        if (arg == null) go.SendMessage(method);
        else if (int.TryParse(arg, NumberStyles.Integer, Inv, out n)) go.SendMessage(method, n);
        else go.SendMessage(method, arg);
    });

    // Press at world (x1, y1), move to (x2, y2) over a few frames, release.
    static void Drag(float x1, float y1, float x2, float y2)
    {
        const int steps = 6;
        if (Camera.main == null) { Input("no camera"); return; }
        var from = Camera.main.WorldToScreenPoint(new Vector3(x1, y1, 0));
        var to = Camera.main.WorldToScreenPoint(new Vector3(x2, y2, 0));
        FrameRunner.MouseDown(from);
        FrameRunner.RunFrames(1);
        for (var i = 1; i <= steps; i++)
        {
            FrameRunner.MouseMove(from + (to - from) * ((float)i / steps));
            FrameRunner.RunFrames(1);
        }
        FrameRunner.MouseUp();
        FrameRunner.RunFrames(2);
    }

    // One line per active object: name, world position, text, colour; children indented.
    static void Show(Transform t, int depth)
    {
        var go = t.gameObject;
        var line = new StringBuilder(new string(' ', depth * 2)).Append(go.name)
            .Append(string.Format(Inv, " ({0:0.00}, {1:0.00})", t.position.x, t.position.y));
        var text = go.GetComponent<Text>();
        if (text != null) line.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
        var sprite = go.GetComponent<SpriteRenderer>();
        var image = go.GetComponent<Image>();
        if (sprite != null || image != null)
        {
            var c = sprite != null ? sprite.color : image.color;
            line.Append(string.Format(Inv, " color({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", c.r, c.g, c.b, c.a));
        }
        FrameRunner.Write(line.ToString());
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Show(child, depth + 1);
    }
}
