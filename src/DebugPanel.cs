/*
 * Debug panel tied to a game by Init. Init shows the panel only in debug mode, binds the auto-save
 * and more-income toggles to their settings, and fills the max owned point-of-interest index,
 * which Update refreshes every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : MonoBehaviour {
    public TextMeshProUGUI poiLevel;
    public Button closeButton;
    public Toggle toggleAutoSave;
    public Toggle toggleMoreIncome;

    private Game game;

    public void Init(Game game) {
        this.game = game;

        this.gameObject.SetActiveUI(Settings.current.isDebug);

        SettingsContent.BindToogleSetting(this.toggleAutoSave, Settings.current.autoSave);
        SettingsContent.BindToogleSetting(this.toggleMoreIncome, Settings.current.moreIncome);

        Update();
    }

    private void Update() {
        poiLevel.text = string.Format("{0}", game.MaxOwnedPOIIndex);
    }

    public void ChangeMaxOwnedPOI(int dif) {
        game.MaxOwnedPOIIndex += dif;
    }

    /// <summary>
    /// Clears the siege cooldown and, when the next target is an obstacle, its unlock timer too.
    /// </summary>
    public void UnlockTimers() {
        game.Siege.UnlockNow();
        PointOfInterest next = game.GetNextTarget();
        if (next is Obstacle) {
            Obstacle obstacle = (Obstacle)next;
            obstacle.UnlockNow();
        }
    }

    public void Close() {
        gameObject.SetActiveUI(false);
        // Assigning Value saves the settings at once, so debug mode stays off after a restart.
        Settings.current.isDebug.Value = false;
    }
}
