using System;
using UnityEngine;

/// <summary>
/// The app-wide singleton: counts app sessions, keeps the player's GUID and holds the item drawer.
/// </summary>
public class App : MonoBehaviour {
    public static App current;

    public ItemDrawer itemDrawer;

    public int Session { get; private set; }

    /// <summary>
    /// Made once on a fresh start and then kept in the save.
    /// </summary>
    public string Guid { get; private set; } = System.Guid.NewGuid().ToString();

    /// <summary>
    /// The build's version code; GameLoader drops saves from codes below 8.
    /// </summary>
    public int Version {
        get { return 8; }
    }

    void Awake() {
        current = this;
        itemDrawer.Init();
    }

    /// <summary>
    /// Each load counts as a new app session, as in Game.ApplyState.
    /// </summary>
    public void ApplyState(GS_App state) {
        Session = state.session + 1;
        if (!string.IsNullOrEmpty(state.guid)) {
            Guid = state.guid;
        }
        itemDrawer.ApplayState(state.itemDrawer);
    }

    public GS_App GetState() {
        var result = new GS_App();
        result.session = Session;
        result.guid = Guid;
        result.itemDrawer = itemDrawer.GetState();
        return result;
    }
}

[Serializable]
public class GS_App {
    public int session;
    public string guid;
    public GS_ItemDrawer itemDrawer;
}
