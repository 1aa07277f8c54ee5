/*
 * Tests the saved game's round trip through quit and start, the autosave cadence, the version gate
 * and the menu's reset. State sits in PlayerPrefs under one key; tests that edit the save read and
 * rewrite its JSON between Quit and Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 13 from the start: save, load, version check and reset.</summary>
public class SaveJobTests : SceneTest {
    /// <summary>
    /// Key of the JSON GameState in PlayerPrefs.
    /// </summary>
    private const string Key = "io.brinetor.crusade.gamestate";

    [Fact]
    public void NextStartRestoresWhatWasPlayed() {
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.2);
        // Each change here touches one part of the save: income level, recruit queue, governor,
        // item and siege cooldown.
        City(1).IncrementMoneyLevel(1);
        City(0).Recruit(1);
        City(0).Recruit(1);
        Game.AssignGovernor(Game.HireGovernor(), City(1));
        App.current.itemDrawer.healPotion.Amount++;
        Game.Siege.SetCooldownTime(100);
        device.Wait(.2);
        double money = Game.Money, military = Game.Military;
        string guid = App.current.Guid;
        int session = App.current.Session;
        device.Quit();

        device.Start();
        device.Wait(.1);
        Assert.Equal(1, Game.MaxOwnedPOIIndex);
        Assert.Equal(money, Game.Money, 6);
        Assert.Equal(2, City(1).MoneyLevel);
        Assert.Equal(3, City(0).MilitaryLevel);
        // Both recruits are still queued after the restart.
        Assert.Equal(2, City(0).RecruitingCount);
        Assert.Equal(0, City(1).Governor.ID);
        Assert.Equal(1, App.current.itemDrawer.healPotion.Amount);
        // The siege keeps growing across the restart, so a little more military is allowed.
        Assert.InRange(Game.Military, military, military + .5);
        Assert.True(Game.Siege.IsCoolingDown);
        Assert.Equal(guid, App.current.Guid);
        // Each start keeps the install's Guid and counts one more session.
        Assert.Equal(session + 1, App.current.Session);
    }

    [Fact]
    public void AutosaveRunsEveryTenSecondsAndOnPause() {
        device.Wait(11.6);
        // Two saves are expected in the first 11.6 s.
        Assert.Equal(2, log.Count(l => l.StartsWith("Saved:")));
        // Going to the background saves twice: on focus loss and on pause.
        device.Pause(true);
        Assert.Equal(4, log.Count(l => l.StartsWith("Saved:")));
        // The save is on disk, so it outlives a process killed in the background.
        Assert.Contains(Key, System.IO.File.ReadAllText("PlayerPrefs.json"));
    }

    [Fact]
    public void SaveFromBeforeVersionEightIsDropped() {
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.2);
        device.Quit();
        var state = JsonUtility.FromJson<GameState>(PlayerPrefs.GetString(Key));
        // The current save writes version code 8; at 7 the save is dropped, and the frontier
        // returns to 0.
        Assert.Equal(8, state.platform.versionCode);
        state.platform.versionCode = 7;
        PlayerPrefs.SetString(Key, JsonUtility.ToJson(state));
        device.Start();
        device.Wait(.1);
        Assert.Equal(0, Game.MaxOwnedPOIIndex);
        Assert.Contains("Discarded game state from version 7", log);
    }

    [Fact]
    public void ResetThenReloadStartsAFreshGameWithOnePersistentSet() {
        Game.MaxOwnedPOIIndex = 1;
        var oldGame = Game;
        device.Wait(.2);
        device.Click("UI/TopBar/Menu");
        device.Wait(.1);
        device.Click("SettingsContent(Clone)/Reset");
        device.Wait(.3);
        // Unity compares a destroyed object equal to null, so the old Game has been destroyed.
        Assert.True(oldGame == null);
        Assert.Equal(0, Game.MaxOwnedPOIIndex);
        Assert.Equal(10, Game.Money);
        // The reload leaves exactly one of each persistent object.
        Assert.Single(Engine.Find("Persistent/App"));
        Assert.Single(Engine.Find("Persistent/Settings"));
        Assert.True(Device.Find("Persistent/App").activeSelf);
    }
}
