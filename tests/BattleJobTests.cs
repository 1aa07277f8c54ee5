/*
 * Plays the battle part of the game through simulated taps and timed waits, then checks labels and
 * buttons found by their hierarchy paths, along with the game's own state. Each test sets siege
 * military, owned points or potion counts directly to reach its case quickly, then lets the
 * scene's frames run. The loops that poll for a win, a loss or wounds stop after a bounded number
 * of waits, so a battle that never ends fails an assertion instead of hanging.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 6 to 8 from the start: siege, attack window and battle.</summary>
public class BattleJobTests : SceneTest {
    private Battlefield Battlefield => Game.battlefield;

    /// <summary>Taps the city's attack button, then attack in its window.</summary>
    private void Attack(int city) {
        device.Wait(.2);
        device.Click($"City {city}/Canvas/Attack");
        device.Wait(.1);
        device.Click("AttackContent(Clone)/Attack");
    }

    [Fact]
    public void SiegeGrowsOneASecondAndShowsOnItsLabelAndTheTopBar() {
        device.Wait(2);
        // After 2 s at one a second the siege should hold about 2; the range allows for frame
        // steps not landing exactly on 2.
        Assert.InRange(Game.Military, 1.9, 2.2);
        Assert.Equal(Unit.Abbreviate(Game.Military), Text("Siege/Military"));
        // The top bar may update before the siege in a frame.
        Assert.Contains(Text("UI/TopBar/Military/Text"), new[] { Unit.Abbreviate(Game.Military), Unit.Abbreviate(Game.Military - Time.deltaTime) });
        float siegeY = Device.Find("Siege").transform.position.y;
        // Owning the first point moves the siege on, more than 2 units up within a tenth of a
        // second.
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.1);
        Assert.True(Device.Find("Siege").transform.position.y > siegeY + 2);
        // With the last point owned, the siege stays before the end of the path (no exception).
        Game.MaxOwnedPOIIndex = Game.Map.Ways.Length;
        device.Wait(.1);
    }

    [Fact]
    public void AttackWindowShowsTheChanceAndRefusesBelowTheMinimumOrWhileRecovering() {
        device.Wait(.2);
        device.Click("UI/TopBar/Military");
        device.Wait(.1);
        Assert.Equal("Attack City II (2)", Text("Window(Clone)/Title"));
        Assert.Equal("Min needed: 30", Text("AttackContent(Clone)/MinMilitary"));
        Assert.Equal("Max needed: 90", Text("AttackContent(Clone)/MaxMilitary"));
        // After only 0.3 s of growth the military is far below the minimum of 30, so the button is
        // disabled, yet a tap still shows the refusal toast.
        Assert.False(Device.Find<Button>("AttackContent(Clone)/Attack").interactable);
        device.Click("AttackContent(Clone)/Attack");
        Assert.Equal("Insuficient military power", Text("UI/Toast/Text"));
        Assert.Contains("Impossible", Text("AttackContent(Clone)/Probability"));

        // 70 lies between the minimum 30 and maximum 90, so the attack is allowed and rated
        // likely.
        Game.Siege.Military = 70;
        device.Wait(.1);
        Assert.True(Device.Find<Button>("AttackContent(Clone)/Attack").interactable);
        Assert.Contains("Likely", Text("AttackContent(Clone)/Probability"));

        // A 60 s cooldown disables the button again even though the military is still 70.
        Game.Siege.SetCooldownTime(60);
        device.Wait(.1);
        Assert.False(Device.Find<Button>("AttackContent(Clone)/Attack").interactable);
        device.Click("AttackContent(Clone)/Attack");
        Assert.Equal("Still recovering", Text("UI/Toast/Text"));
        Assert.Contains("Recovering right now", Text("AttackContent(Clone)/Cooldown"));
    }

    [Fact]
    public void WonBattleConquersTheCityAndMovesTheArmyOn() {
        Game.Siege.Military = 100;
        Attack(1);
        device.Wait(.1);
        Assert.Null(Device.Find("Window(Clone)"));
        // A countdown banner starts at 3 and shows 2 one second later.
        Assert.Equal("3", Text("UI/BattleCanvas/Banner/Count"));
        Assert.Same(Battlefield.view, Game.ViewSpotController.Current);
        device.Wait(1);
        Assert.Equal("2", Text("UI/BattleCanvas/Banner/Count"));
        // Polls every half second for at most 30 s.
        for (int i = 0; i < 60 && !Battlefield.HasWon; i++) device.Wait(.5);
        Assert.True(Battlefield.HasWon);
        Assert.True(Battlefield.GetHPSum(true) <= 0);
        Assert.True(City(1).IsOwned);
        // The whole army walks on to the new frontier as one warrior.
        Assert.True(Game.Military < 1);
        Assert.NotNull(Device.Find("Game/Warrior(Clone)"));
        device.Wait(3.2);
        Assert.Equal("Victory", Text("UI/Toast/Icon/Title"));
        Assert.Same(Game.view, Game.ViewSpotController.Current);
        Assert.False(Shown("UI/BattleCanvas"));
        for (int i = 0; i < 20 && Device.Find("Game/Warrior(Clone)") != null; i++) device.Wait(.25);
        Assert.True(Game.Military > 100);
    }

    [Fact]
    public void LostBattleStartsTheCooldownShownOnTheSiege() {
        Game.MaxOwnedPOIIndex = 1;
        // The bare minimum for the second city, which this test expects to lose; the loop then
        // waits up to 40 s for the cooldown.
        Game.Siege.Military = City(2).MinMilitaryToCapture;
        Attack(2);
        for (int i = 0; i < 80 && !Game.Siege.IsCoolingDown; i++) device.Wait(.5);
        Assert.True(Game.Siege.IsCoolingDown);
        Assert.False(City(2).IsOwned);
        device.Wait(3.2);
        Assert.Equal("Defeated", Text("UI/Toast/Icon/Title"));
        Assert.StartsWith("1m 5", Text("Siege/Canvas/Cooldown/Time"));
    }

    [Fact]
    public void HealSpendsAPotionAndFleeingEndsTheBattle() {
        Game.Siege.Military = 40;
        Attack(1);
        device.Wait(.2);
        // No potions yet, so Heal starts disabled.
        Assert.False(Device.Find<Button>("BattleBar/Heal").interactable);
        App.current.itemDrawer.healPotion.Amount = 1;
        device.Click("BattleBar/Heal");
        // Nobody is wounded yet, so the potion is kept.
        Assert.Equal(1, App.current.itemDrawer.healPotion.Amount);
        for (int i = 0; i < 40 && Battlefield.GetHPSum(false) >= Battlefield.GetTotalHPSum(false); i++) device.Wait(.25);
        double hp = Battlefield.GetHPSum(false), total = Battlefield.GetTotalHPSum(false);
        Assert.True(hp < total);
        device.Click("BattleBar/Heal");
        Assert.Equal(0, App.current.itemDrawer.healPotion.Amount);
        // A heal adds a fifth of the total HP, capped at the total: for total 100 and hp 90 it
        // gives 100, not 110.
        Assert.Equal(System.Math.Min(total, hp + .2 * total), Battlefield.GetHPSum(false), 6);

        // Fleeing leaves the city unowned and returns to the game view after the toast.
        device.Click("BattleBar/Flee");
        device.Wait(3.2);
        Assert.Equal("Fleeing", Text("UI/Toast/Text"));
        Assert.False(City(1).IsOwned);
        Assert.Same(Game.view, Game.ViewSpotController.Current);
    }
}
