/*
 * Checks, without clicking, how cities give up money, which point of interest may be attacked and
 * when, and how an obstacle's efficiency and unlocking follow the siege's military and the
 * frontier index.
 */
using Xunit;

/// <summary>The rules under the map jobs: money removal, the attack target, obstacle efficiency.</summary>
public class MapRuleTests : SceneTest {
    [Fact]
    public void RemoveMoneyTakesAtMostWhatTheCityHas() {
        City(1).Money = 30;
        // Of 30, all 20 asked come out; of 50 asked, only the remaining 10 do.
        Assert.Equal(20, City(1).RemoveMoney(20));
        Assert.Equal(10, City(1).Money);
        Assert.Equal(10, City(1).RemoveMoney(50));
        Assert.Equal(0, City(1).Money);
    }

    [Fact]
    public void OnlyTheNextTargetCanBeAttackedWithEnoughMilitaryAndNoCooldown() {
        Game.Siege.Military = 1000;
        // With only City 0 owned, City 1 is the next target.
        Assert.Same(City(1), Game.GetNextTarget());
        Assert.True(Game.CanAttackCity(City(1)));
        Assert.False(Game.CanAttackCity(City(2)));
        Assert.False(Game.CanAttackCity(null));
        Game.Siege.SetCooldownTime(10);
        Assert.False(Game.CanAttackCity(City(1)));
        // With the cooldown ended, military one short of the minimum alone blocks the attack.
        Game.Siege.UnlockNow();
        Game.Siege.Military = City(1).MinMilitaryToCapture - 1;
        Assert.False(Game.CanAttackCity(City(1)));

        Game.MaxOwnedPOIIndex = 2;
        // With City 2 owned, the next target is the obstacle.
        Assert.Same(Game.Map.Obstacles[0], Game.GetNextTarget());
        Game.MaxOwnedPOIIndex = 100;
        // The index is clamped to the last point of interest, past which nothing is left to
        // target.
        Assert.Equal(Game.Map.PointsOfInterest.Length - 1, Game.MaxOwnedPOIIndex);
        Assert.Null(Game.GetNextTarget());
    }

    [Fact]
    public void ObstacleEfficiencyIsClampedAndItUnlocksOnlyAsTheNextTarget() {
        var obstacle = Game.Map.Obstacles[0];
        Game.Siege.Military = 0;
        Assert.Equal(0, obstacle.UnlockEfficiency);
        Game.Siege.Military = obstacle.MaxMilitaryPrice * 2;
        // Twice the maximum still gives 1.
        Assert.Equal(1, obstacle.UnlockEfficiency);
        // Not yet the next target: nothing to unlock.
        obstacle.UnlockNow();
        Assert.Equal(0, Game.MaxOwnedPOIIndex);
        Game.MaxOwnedPOIIndex = 2;
        obstacle.UnlockNow();
        Assert.True(obstacle.IsOwned);
        // Owning starts an assimilation time.
        Assert.NotNull(obstacle.AssimilationTime);
    }
}
