/*
 * Persists the single Game to PlayerPrefs as JSON under one fixed key. Start loads once, then
 * autosaves every 10 seconds after a one-second delay. It also autosaves when the app loses focus,
 * pauses or quits. A load discards snapshots whose versionCode is below 8 and otherwise restores
 * App state before the game. Autosave is skipped until loading has finished, and whenever settings
 * are missing or autoSave is off.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour {
  public Game game;

  private static readonly string GS_NAME = "io.brinetor.crusade.gamestate";

  private bool isLoaded;

  void Start() {
    Load();
    // InvokeRepeating finds AutoSave by its name string, so renaming the method stops autosaving
    // without any compile error.
    InvokeRepeating("AutoSave", 1, 10);
  }

  public void Load() {
    string data = PlayerPrefs.GetString(GS_NAME);
    // Both a missing key and Reset leave an empty string, which counts as no saved game.
    if (data != null && data.Length > 0) {
      Debug.Log("Found game state: " + data);
      GameState gs = JsonUtility.FromJson<GameState>(data);
      // A discarded snapshot leaves the game with the defaults set in Awake.
      if (gs.platform.versionCode >= 8) {
        ApplyState(gs);
      } else {
        Debug.Log(string.Format("Discarded game state from version {0}", gs.platform.versionCode));
      }
    } else {
      Debug.Log("Found no game state");
    }
    // Set even when nothing was loaded, so the next autosave overwrites an old or discarded
    // snapshot.
    isLoaded = true;
  }

  public void AutoSave() {
    if (Settings.current == null || !Settings.current.autoSave) {
      return;
    }
    if (!isLoaded) {
      return;
    }
    Save();
  }

  public void Save() {
    GameState gs = GetState();
    string data = JsonUtility.ToJson(gs);
    PlayerPrefs.SetString(GS_NAME, data);
    PlayerPrefs.Save();
    Debug.Log("Saved:\n" + JsonUtility.ToJson(gs, true));
  }

  public void Reset() {
    // Only the stored text is blanked; the running game keeps its state.
    PlayerPrefs.SetString(GS_NAME, string.Empty);
  }

  public void ReloadScene() {
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
  }

  // MARK: Save/Load

  void OnApplicationFocus(bool focus) {
    if (!focus) {
      AutoSave();
    }
  }

  void OnApplicationPause(bool pause) {
    if (pause) {
      AutoSave();
    }
  }

  void OnApplicationQuit() {
    AutoSave();
  }

  private void ApplyState(GameState gameState) {
    App.current.ApplyState(gameState.app);
    // Only the first game is restored, and GetState always writes exactly one.
    game.ApplyState(gameState.games[0]);
  }

  private GameState GetState() {
    GameState gs = new GameState();
    gs.lastOpened = AbsoluteTime.GetMS();
    // A new identifier for each save, separate from the game's own guid.
    gs.saveGuid = Guid.NewGuid().ToString();

    gs.platform.buildGUID = Application.buildGUID;
    gs.platform.version = Application.version;
    gs.platform.versionCode = App.current.Version;
    gs.platform.platform = Application.platform.ToString();
    gs.platform.genuine = Application.genuine;
    gs.platform.debugBuild = Debug.isDebugBuild;

    gs.app = App.current.GetState();
    gs.games = new GS_Game[] { game.GetState() };

    return gs;
  }
}

[Serializable]
public class GameState {
  public long lastOpened;
  public string saveGuid;
  public GS_Platform platform = new GS_Platform();
  public GS_App app;
  public GS_Game[] games = new GS_Game[0];
}

[Serializable]
public class GS_Platform {
  public string version;
  public int versionCode;
  public string buildGUID;
  public string platform;
  public bool genuine;
  public bool debugBuild;
}
