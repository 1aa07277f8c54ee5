/*
 * Tests state handling on single objects: a game's and a city's state, the debug enabler's press
 * pattern and the map path's positions.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules under saving and the map's path.</summary>
public class SaveRuleTests : SceneTest {
    [Fact]
    public void CitiesBeyondTheFrontierAreSavedAsDefaultsAndLoadAsNew() {
        City(2).Money = 50;
        // A JSON round trip like a save's, with City 2 beyond the frontier.
        var json = JsonUtility.ToJson(Game.GetState());
        var state = JsonUtility.FromJson<GS_Game>(json);
        // All six cities are written, but City 2 has defaults despite its 50 money: 0 money, level
        // 1 and no governor (-1).
        Assert.Equal(6, state.cities.Length);
        Assert.Equal(0, state.cities[2].money);
        Assert.Equal(1, state.cities[2].moneyLevel);
        Assert.Equal(-1, state.cities[2].governorId);
        Game.ApplyState(state);
        Assert.Equal(0, City(2).Money);
        Assert.Equal(0, City(0).MoneyLevel);
        // Applying a state counts a new session.
        Assert.Equal(state.session + 1, Game.Session);
    }

    [Fact]
    public void RecruitsWhoseTimerRanOutWhileAwayJoinTheSiege() {
        var state = new GS_City {
            pendingWarriorTimer = new GS_TimeUnlockable { active = true, startTime = AbsoluteTime.GetMS() - 10000, duration = 2000 },
            pendingWarrior = new PendingWarrior { duration = 2, military = 3 },
            pendingWarriors = new[] { new PendingWarrior { duration = 2, military = 4 } },
        };
        Game.Siege.Military = 1;
        City(0).ApplyState(state);
        // The timer started 10 s ago with 2 s to run has run out, so both warriors join: 1 + 3 + 4
        // = 8.
        Assert.Equal(8, Game.Siege.Military);
        Assert.Equal(0, City(0).RecruitingCount);

        // A timer started now is still running, so both stay queued and the military is unchanged.
        state.pendingWarriorTimer.startTime = AbsoluteTime.GetMS();
        City(0).ApplyState(state);
        Assert.Equal(2, City(0).RecruitingCount);
        Assert.Equal(8, Game.Siege.Military);
    }

    [Fact]
    public void DebugPatternCountsOnlyTheLatestSixPresses() {
        var enabler = new GameObject().AddComponent<DebugPanelEnabler>();
        enabler.debugPanel = new GameObject().AddComponent<RectTransform>();
        enabler.debugPanel.gameObject.SetActive(false);
        // The last six presses are 2, 0, 2, 0, 2, 0, which doesn't match; one more 2 makes them 0,
        // 2, 0, 2, 0, 2, which does.
        foreach (int i in new[] { 2, 2, 0, 2, 0, 2, 0 }) enabler.ButtonPressed(i);
        Assert.False(Settings.current.isDebug);
        enabler.ButtonPressed(2);
        Assert.True(Settings.current.isDebug);
        Assert.True(enabler.debugPanel.gameObject.activeSelf);
    }

    [Fact]
    public void PathPositionClampsToItsEndsAndAddsTheWaysUp() {
        var map = Game.Map;
        // Before the start, the position stays at the first way's start.
        Assert.Equal(map.Ways[0].GetPosition(0).y, map.GetPathPosition(-5).y, 4);
        var end = map.GetPathPosition(map.GetPathLength() + 5);
        Assert.Equal(Game.mapView.pois[6].transform.position.y, end.y, 3);
        // The end position's z equals its y.
        Assert.Equal(end.y, end.z);
        var second = map.GetPathPosition(map.GetPathLength(1) + .01f);
        Assert.Equal(Game.mapView.pois[1].transform.position.y, second.y, 1);
        // A prefix length is the sum of its ways' lengths.
        Assert.Equal(map.Ways[0].GetLength() + map.Ways[1].GetLength(), map.GetPathLength(2), 4);
    }
}
