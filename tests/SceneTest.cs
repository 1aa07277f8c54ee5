using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// One engine runs one scene at a time, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the start's scene on a fresh save, as the program does, and fails a test whose scene
/// logged an exception or an error.
/// </summary>
public abstract class SceneTest : IDisposable {
    protected readonly Device device = new Device();
    protected readonly List<string> log = new List<string>();
    private readonly List<string> errors = new List<string>();

    protected SceneTest() {
        PlayerPrefs.DeleteAll();
        UnityEngine.Advertisements.Advertisement.Ready = true;
        Application.logMessageReceived += OnLog;
        device.Start();
    }

    private void OnLog(string message, string stackTrace, LogType type) {
        log.Add(message);
        if (type == LogType.Exception || type == LogType.Error) errors.Add(message);
    }

    public void Dispose() {
        Application.logMessageReceived -= OnLog;
        Assert.Empty(errors);
    }

    protected static Game Game => Device.Find<Game>("Game");
    protected static City City(int index) => Game.Map.Cities[index];
    protected static string Text(string path) => Device.Find(path).GetComponent<TMPro.TMP_Text>()?.text ?? Device.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    protected static bool Shown(string path) => Device.Find(path) != null;
}
