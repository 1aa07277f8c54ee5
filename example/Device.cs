using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the device's part: runs the scene's frames paced to the wall clock and delivers taps,
/// drags, the mouse wheel, keys and application events, as Unity does on a phone.
/// </summary>
public class Device {
    private readonly Stopwatch clock = Stopwatch.StartNew();
    private double lastFrame;

    public Device() {
        Scene.Register();
    }

    /// <summary>Builds the scene: all Awakes run; Starts run before the first frame's Updates.</summary>
    public void Start() {
        Engine.Start(0);
        lastFrame = clock.Elapsed.TotalSeconds;
    }

    private float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

    /// <summary>One frame, after waiting for its turn on the wall clock.</summary>
    public void Frame() {
        double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
        if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        double now = clock.Elapsed.TotalSeconds;
        Engine.Frame((float)Math.Min(now - lastFrame, .25));
        lastFrame = now;
        Input.keyDown = KeyCode.None;
        Input.scrollWheel = 0;
    }

    public void Wait(double seconds) {
        double end = clock.Elapsed.TotalSeconds + seconds;
        while (clock.Elapsed.TotalSeconds < end && !Engine.QuitRequested) Frame();
    }

    /// <summary>The active object whose path ends with the given one; the newest where several do.</summary>
    public static GameObject Find(string path) => Engine.Find(path).LastOrDefault(o => o.activeInHierarchy);

    public static T Find<T>(string path) => Find(path).GetComponent<T>();

    /// <summary>
    /// A tap: the object becomes selected, its click handlers run, and its button or toggle acts
    /// only if it is interactable.
    /// </summary>
    public bool Click(string path) {
        var target = Find(path);
        if (target == null) {
            Console.WriteLine("Nothing to tap at " + path);
            return false;
        }
        EventSystem.current.SetSelectedGameObject(target);
        target.GetComponent<EventTrigger>()?.onPointerClick.Invoke();
        var button = target.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
        var toggle = target.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
        return true;
    }

    /// <summary>A one-finger drag of dy pixels over ten frames, then the finger lifts.</summary>
    public void Drag(float dy) {
        var position = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const int steps = 10;
        for (int i = 0; i <= steps; i++) {
            var delta = new Vector2(0, i == 0 ? 0 : dy / steps);
            position = position + delta;
            Input.touches = new[] { new Touch { phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved, position = position, deltaPosition = delta } };
            Frame();
        }
        Input.touches = new Touch[0];
        Frame();
    }

    public void Scroll(float amount) {
        Input.scrollWheel = amount;
        Frame();
    }

    public void KeyEscape() {
        Input.keyDown = KeyCode.Escape;
        Frame();
    }

    public void Pause(bool pause) {
        // An app that goes to the background also loses focus.
        Engine.Broadcast("OnApplicationFocus", !pause);
        Engine.Broadcast("OnApplicationPause", pause);
    }

    public void Quit() {
        Engine.Broadcast("OnApplicationQuit");
        // Unity writes PlayerPrefs to disk when the app quits.
        PlayerPrefs.Save();
    }

    /// <summary>The screen as text: every active label with its text, every active button and toggle.</summary>
    public string Show() {
        var screen = new StringBuilder();
        foreach (var go in Engine.Hierarchy().Where(o => o.activeInHierarchy)) {
            string path = go.transform.Path;
            var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text;
            if (text != null) screen.AppendLine($"{path}: {text.Replace("\n", " | ")}");
            var button = go.GetComponent<Button>();
            if (button != null) screen.AppendLine($"{path} [button{(button.interactable ? "" : ", disabled")}]");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) screen.AppendLine($"{path} [toggle {(toggle.isOn ? "on" : "off")}]");
        }
        return screen.ToString();
    }

    /// <summary>Runs one typed command; false once the program should end.</summary>
    public bool Run(string line) {
        var parts = line.Trim().Split(' ', 2);
        string argument = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0]) {
            case "": break;
            case "wait": Wait(double.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Click(argument); break;
            case "drag": Drag(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "scroll": Scroll(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "key" when argument == "escape": KeyEscape(); break;
            case "show": Console.Write(Show()); Console.WriteLine(); break;
            case "pause": Pause(true); break;
            case "resume": Pause(false); break;
            case "quit": return false;
            default: Console.WriteLine("Unknown command: " + line); break;
        }
        return !Engine.QuitRequested;
    }
}
