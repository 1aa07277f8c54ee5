/*
 * Plays the map's main loop through clicks and waits: logger taps, a city's income and its
 * carrier, the upgrade window, recruiting and the obstacle unlock. Money starts at 10 in each
 * test, so sums are checked against that. Gold, carriers and warriors only move while the test
 * waits, so every timing here is counted in device.Wait calls.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 2 to 5 and 9 from the start: logger, income and transport, upgrades, recruits, obstacle.</summary>
public class MapJobTests : SceneTest {
    [Fact]
    public void LoggerTapsPayTwoEachWhenTheGoldLands() {
        device.Wait(.2);
        // Two taps, each worth 2 once its gold lands.
        device.Click("City 0/Logger");
        device.Click("City 0/Logger");
        device.Wait(.45);
        // Before the flying gold lands the money is still 10; a second later it is 10 + 2 + 2 =
        // 14.
        Assert.Equal(10, Game.Money);
        Assert.NotNull(Device.Find("City 0/Logger/FlyingGold(Clone)"));
        device.Wait(1);
        Assert.Equal(14, Game.Money);
    }

    [Fact]
    public void OwnedCityEarnsAndItsCarrierTakesTheMoneyToThePreviousCity() {
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.2);
        // Income comes a second after owning: with nothing to carry the triggered carrier waits.
        device.Click("City 1/Canvas/Transport");
        device.Wait(.3);
        // Progress 0 shows the carrier has not left.
        Assert.Equal(0, Device.Find<Transporter>("Game/Transporter(Clone)").Progress);
        device.Wait(2);
        double earned = City(1).Money;
        // Each income step brings about 3.3; the range allows from one step up to three.
        Assert.InRange(earned, 3.3, 3 * 3.3 + .1);
        // With nothing triggered and no governor the carrier waits.
        Assert.Equal(10, Game.Money);
        device.Click("City 1/Canvas/Transport");
        device.Wait(.2);
        // The carrier loads all the city has (an income step may land first) and walks to City 0.
        double loaded = Device.Find<Transporter>("Game/Transporter(Clone)").Money;
        // At most one more income step, about 3.4, can land between reading the city and loading.
        Assert.InRange(loaded, earned, earned + 3.4);
        device.Wait(3.5);
        // After the walk City 0 has received exactly the load, and the carrier is empty.
        Assert.Equal(10 + loaded, Game.Money, 6);
        Assert.Equal(0, Device.Find<Transporter>("Game/Transporter(Clone)").Money);
    }

    [Fact]
    public void UpgradeWindowUpgradesIncomeAndRefusesWithoutFunds() {
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.2);
        device.Click("City 1/Canvas/Upgrade");
        device.Wait(.1);
        Assert.Equal("City II (2)", Text("Window(Clone)/Title"));
        // City 1's window has no Home panel.
        Assert.False(Shown("UpgradeContent(Clone)/Home"));
        double price = City(1).GetMoneyUpgradePrice(1);
        // One upgrade lifts the income level from 1 to 2 and takes the price read before the
        // click.
        device.Click("Income/Upgrade");
        Assert.Equal(2, City(1).MoneyLevel);
        Assert.Equal(10 - price, Game.Money, 6);

        Game.Money = 0;
        device.Wait(.1);
        // At zero money the button is disabled; a click that still arrives only toasts.
        Assert.False(Device.Find<UnityEngine.UI.Button>("Income/Upgrade").interactable);
        device.Click("Income/Upgrade");
        Assert.Equal("Insufficient funds", Text("UI/Toast/Text"));
        Assert.Equal(2, City(1).MoneyLevel);

        device.Click("Window(Clone)/Close");
        device.Wait(.1);
        device.Click("City 0/Canvas/Upgrade");
        device.Wait(.1);
        // City 0's window shows Home instead of Income.
        Assert.True(Shown("UpgradeContent(Clone)/Home"));
        Assert.False(Shown("UpgradeContent(Clone)/Income"));
        // The argument counts levels: 2 + 2 = 4.
        City(1).IncrementMoneyLevel(2);
        Assert.Equal(4, City(1).MoneyLevel);
    }

    [Fact]
    public void RecruitQueuesAWarriorThatWalksToTheSiege() {
        device.Wait(.2);
        device.Click("City 0/Canvas/Upgrade");
        device.Wait(.1);
        // Power is read before recruiting, so it is what the first warrior brings.
        double power = City(0).GetMilitaryPower();
        device.Click("Military/Recruit");
        device.Wait(.1);
        Assert.True(Shown("City 0/Canvas/Recruiting"));
        Assert.Equal(1, City(0).RecruitingCount);
        // Each recruit queues one more warrior and raises the military level by one; two recruits
        // end at 3.
        device.Click("Military/Recruit");
        device.Wait(.1);
        Assert.Equal("2", Text("City 0/Canvas/Recruiting/Count"));
        Assert.Equal(3, City(0).MilitaryLevel);

        double military = Game.Military, time = Time.time;
        // After 2.5 s the first warrior is walking.
        device.Wait(2.5);
        Assert.NotNull(Device.Find("Game/Warrior(Clone)"));
        device.Wait(3);
        // The siege grows one a second; the first warrior has arrived with its power.
        Assert.InRange(Game.Military - military - (Time.time - time), power - .01, power + .01);
    }

    [Fact]
    public void ObstacleUnlocksOnceMilitaryReachesItsMinimum() {
        Game.MaxOwnedPOIIndex = 2;
        var obstacle = Game.Map.Obstacles[0];
        device.Wait(.2);
        Assert.True(Shown("Obstacle 0/Canvas/InsufficientMilitary"));
        Assert.False(obstacle.IsUnlocking);

        // Military halfway between the minimum and maximum price gives 50% efficiency.
        Game.Siege.Military = obstacle.MinMilitaryPrice + (obstacle.MaxMilitaryPrice - obstacle.MinMilitaryPrice) / 2;
        device.Wait(.2);
        Assert.True(obstacle.IsUnlocking);
        Assert.False(Shown("Obstacle 0/Canvas/InsufficientMilitary"));
        Assert.Equal("50% efficiency", Text("Obstacle 0/Canvas/Unlocking/Efficiency"));
        Assert.Equal("3h 38m", Text("Obstacle 0/Canvas/Unlocking/RemainingTime/Time"));

        obstacle.UnlockNow();
        device.Wait(.1);
        Assert.True(obstacle.IsOwned);
        // Owning the obstacle moves the frontier from 2 to 3.
        Assert.Equal(3, Game.MaxOwnedPOIIndex);
        Assert.True(Shown("Obstacle 0/Removed"));
    }
}
