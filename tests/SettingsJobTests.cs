/*
 * Tests the menu window and what it controls: fog and music toggles that persist, the feedback
 * mail link, the debug pattern and panel, the debug bar, and button and toast sounds. Sound and
 * link calls are checked through the log, which SceneTest fills from Unity's log messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14, 15 and 18 from the start: the menu and its settings, debug mode and sounds.</summary>
public class SettingsJobTests : SceneTest {
    /// <summary>
    /// Root of the menu's content.
    /// </summary>
    private const string Menu = "SettingsContent(Clone)";

    private void OpenMenu() {
        device.Click("UI/TopBar/Menu");
        device.Wait(.1);
    }

    /// <summary>
    /// Clicks the numbered debug-enabler buttons in order, then waits once for the UI.
    /// </summary>
    private void Press(params int[] buttons) {
        foreach (int b in buttons) device.Click(Menu + "/DebugEnabler/Button" + b);
        device.Wait(.1);
    }

    [Fact]
    public void MenuTogglesFogAndMusicAndKeepsThemAcrossStarts() {
        device.Wait(.2);
        OpenMenu();
        Assert.Equal("Menu", Text("Window(Clone)/Title"));
        // The version and the install's Guid are shown.
        Assert.Equal("Version " + Application.version, Text(Menu + "/Version"));
        Assert.Equal(App.current.Guid, Text(Menu + "/GUID"));
        Assert.True(Shown("FogOfWar/Fog"));
        Assert.True(Device.Find<AudioSource>("Persistent/MusicBox").isPlaying);
        // The toggles were set silently; a tap plays the toggle's click.
        Assert.DoesNotContain("AudioSource plays one shot toggle click", log);
        // Both toggles start on; one tap each turns them off.
        device.Click(Menu + "/FogOfWar");
        device.Click(Menu + "/Music");
        Assert.Contains("AudioSource plays one shot toggle click", log);
        device.Wait(.1);
        Assert.False(Shown("FogOfWar/Fog"));
        Assert.False(Device.Find<AudioSource>("Persistent/MusicBox").isPlaying);
        device.Click(Menu + "/Feedback");
        // Feedback opens a mailto link, logged as OpenURL.
        Assert.Contains(log, l => l.StartsWith("OpenURL: mailto:"));

        device.Quit();
        device.Start();
        device.Wait(.1);
        // After the restart both settings are still off, and the toggle shows it.
        Assert.False(Settings.current.fogOfWar);
        Assert.False(Settings.current.backgroundMusic);
        Assert.False(Shown("FogOfWar/Fog"));
        OpenMenu();
        Assert.False(Device.Find<UnityEngine.UI.Toggle>(Menu + "/Music").isOn);
    }

    [Fact]
    public void DebugPatternShowsThePanelWhoseToolsWork() {
        device.Wait(.2);
        OpenMenu();
        // The sequence ends in 1, so the latest six presses don't match.
        Press(0, 2, 0, 2, 0, 1);
        Assert.False(Settings.current.isDebug);
        Assert.False(Shown(Menu + "/DebugPanel"));
        // The last six presses now match 0, 2, 0, 2, 0, 2.
        Press(0, 2, 0, 2, 0, 2);
        Assert.True(Settings.current.isDebug);
        Assert.True(Shown(Menu + "/DebugPanel"));
        Assert.True(Shown("UI/DebugBar/Content"));

        device.Click(Menu + "/DebugPanel/Plus");
        device.Click(Menu + "/DebugPanel/Plus");
        device.Click(Menu + "/DebugPanel/Minus");
        device.Wait(.1);
        // Plus twice and minus once move the frontier from 0 to 2 to 1.
        Assert.Equal(1, Game.MaxOwnedPOIIndex);
        Assert.Equal("1", Text(Menu + "/DebugPanel/OwnedIndex"));

        double income = City(1).Income;
        device.Click(Menu + "/DebugPanel/MoreIncome");
        // MoreIncome multiplies City 1's income tenfold.
        Assert.Equal(10 * income, City(1).Income, 6);
        device.Click(Menu + "/DebugPanel/AutoSave");
        Assert.False(Settings.current.autoSave);

        Game.Siege.SetCooldownTime(100);
        Game.MaxOwnedPOIIndex = 2;
        // Military exactly at the minimum price starts the unlock.
        Game.Siege.Military = Game.Map.Obstacles[0].MinMilitaryPrice;
        device.Wait(.1);
        Assert.True(Game.Map.Obstacles[0].IsUnlocking);
        // UnlockTimers ends the siege cooldown and finishes the obstacle's unlock.
        device.Click(Menu + "/DebugPanel/UnlockTimers");
        Assert.False(Game.Siege.IsCoolingDown);
        Assert.True(Game.Map.Obstacles[0].IsOwned);

        device.Click(Menu + "/DebugPanel/Close");
        device.Wait(.1);
        // Closing the panel leaves debug mode.
        Assert.False(Settings.current.isDebug);
        Assert.False(Shown(Menu + "/DebugPanel"));
        // Debug-only settings fall back to their defaults outside debug mode.
        Assert.True(Settings.current.autoSave);
        Assert.False(Settings.current.autoSave.RealValue);
        // The tenfold income lapses too.
        Assert.Equal(income, City(1).Income, 6);
    }

    [Fact]
    public void DebugBarBattlesCityFiveAndAddsPotionsAndAttackShowsTheExactChance() {
        // Turning debug on directly brings up the debug bar used below.
        Settings.current.isDebug.Value = true;
        Game.Siege.Military = 50;
        device.Wait(.2);
        device.Click("UI/DebugBar/Content/AddPotion");
        Assert.Equal(1, App.current.itemDrawer.healPotion.Amount);
        device.Click("UI/TopBar/Military");
        device.Wait(.1);
        // With 50 military the attack window shows the chance as 33%.
        Assert.EndsWith("(33%)", Text("AttackContent(Clone)/Probability"));
        device.Click("Window(Clone)/Close");
        device.Click("UI/DebugBar/Content/Battle");
        device.Wait(.1);
        // Battle targets City 5.
        Assert.Same(City(5), Game.battlefield.City);
        // A second tap during the battle starts no second one.
        device.Click("UI/DebugBar/Content/Battle");
        device.Wait(.1);
        // Each spawn point holds one spawn.
        Assert.Equal(1, Game.battlefield.spawnPoint.childCount);
        Assert.Equal(1, Game.battlefield.enemySpawnPoint.childCount);
        device.Click("UI/DebugBar/Content/SwitchBack");
        device.Wait(.1);
        Assert.Null(Game.battlefield.City);
        // SwitchBack ends the battle and returns the camera spot to the map view.
        Assert.Same(Game.view, Game.ViewSpotController.Current);
    }

    [Fact]
    public void ButtonsAndToastsPlayTheirSounds() {
        device.Wait(.2);
        device.Click("UI/TopBar/Money");
        // Tapping a button plays the button click.
        Assert.Contains("AudioSource plays one shot button click", log);
        Toast.current.ShowError("x");
        Toast.current.ShowInfo("y");
        Toast.current.ShowNewItem(App.current.itemDrawer.diamond, 1);
        // Each toast kind plays its own one shot.
        foreach (var sound in new[] { "error", "info", "item" }) Assert.Contains("AudioSource plays one shot " + sound, log);
        // The text ends white after the three toasts.
        Assert.Equal(Color.white, Device.Find<TMPro.TMP_Text>("UI/Toast/Text").color);
    }
}
