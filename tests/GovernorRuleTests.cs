/*
 * Checks governor creation, activation timing and effects, the hire price and pool, item counts
 * and the ad result callback directly on the model of a started scene. The timing test sleeps the
 * thread, so the governor's state here follows wall time rather than frames.
 */
using System.Threading;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The rules under governors, items and ads.</summary>
public class GovernorRuleTests : SceneTest {
    [Fact]
    public void CreatorGivesTheFirstGovernorFasterTransportAndFourTimesTheEffectAsCooldown() {
        // Creation is random, so twenty draws sample its choices; only draw 0 passes 0 as the
        // first argument, and it must get FasterTransporter.
        for (int i = 0; i < 20; i++) {
            var governor = new GovernorCreator().Create(i == 0 ? 0 : 1, 0);
            if (i == 0) Assert.Equal(GovernorEffect.FasterTransporter, governor.Effect);
            Assert.Contains(governor.EffectTime, new[] { 60.0, 300.0 });
            // For example, an effect time of 300 s needs a cooldown of 1200 s.
            Assert.Equal(4 * governor.EffectTime, governor.CooldownTime);
            bool lowers = governor.Effect == GovernorEffect.LowerUpgradePrice || governor.Effect == GovernorEffect.LowerMilitaryPrice;
            // Lowering effects take a multiplier below one, .5 or .8; all others raise by 1.5 or
            // 2.
            Assert.Contains((float)governor.EffectValue, lowers ? new[] { .5f, .8f } : new[] { 1.5f, 2f });
        }
    }

    [Fact]
    public void GovernorIsActiveThenCoolsDownAndOnlyThenActivatesAgain() {
        // The third and fourth arguments act as .2 s of activity and .3 s of cooldown, as the
        // sleeps below show.
        var governor = new Governor(0, 0, .2, .3, GovernorEffect.MoreIncome, 2);
        Assert.True(governor.IsActivateable);
        governor.Activate();
        Assert.True(governor.IsActive);
        Assert.False(governor.IsCoolingDown);
        Thread.Sleep(250);
        Assert.False(governor.IsActive);
        Assert.True(governor.IsCoolingDown);
        // At 250 ms the governor is cooling down, so this call is ignored and the count stays 1.
        governor.Activate();
        Assert.Equal(1, governor.ActivationCount);
        // 250 + 300 = 550 ms passes the .2 + .3 s of activity and cooldown.
        Thread.Sleep(300);
        Assert.True(governor.IsActivateable);
    }

    [Fact]
    public void ActiveGovernorEffectsChangeTheCity() {
        var city = City(1);
        double income = city.Income, price = city.GetMoneyUpgradePrice(1);
        city.Governor = new Governor(0, 0, 60, 240, GovernorEffect.MoreIncome, 2);
        // Assigning alone changes nothing; only activation applies the doubled income.
        Assert.Equal(income, city.Income);
        city.Governor.Activate();
        Assert.Equal(2 * income, city.Income, 6);
        // The new governor replaces the income one, so its .5 halves the upgrade price while the
        // military effect stays neutral at 1.
        city.Governor = new Governor(1, 0, 60, 240, GovernorEffect.LowerUpgradePrice, .5);
        city.Governor.Activate();
        Assert.Equal(price / 2, city.GetMoneyUpgradePrice(1), 6);
        Assert.Equal(1, city.MilitaryEffect);
    }

    [Fact]
    public void HireTakesThePriceAndAssignOnlyFillsAnEmptyCity() {
        var first = Game.HireGovernor();
        // The first hire takes 1 of the 10 starting coins and raises the price to 3.
        Assert.Equal(9, Game.Money);
        Assert.Equal(3, Game.GovernorPrice);
        var second = Game.HireGovernor();
        Game.AssignGovernor(first, City(1));
        // City 1 already has a governor, so this assign leaves both where they were.
        Game.AssignGovernor(second, City(1));
        Assert.Same(first, City(1).Governor);
        Assert.Equal(new[] { second }, Game.UnassignedGovernors);
        Game.UnassignGovernor(City(1), 0);
        // The unassigned governor goes to the front of the pool.
        Assert.Equal(new[] { first, second }, Game.UnassignedGovernors);
        Assert.Same(second, Game.GetGovernor(1));
    }

    [Fact]
    public void ItemAbsoluteAmountCountsOnlyGains() {
        var potion = App.current.itemDrawer.healPotion;
        potion.Amount = 3;
        potion.Amount--;
        Assert.Equal(2, potion.Amount);
        // AbsoluteAmount counts only additions, so the decrement leaves it at 3.
        Assert.Equal(3, potion.AbsoluteAmount);
        Assert.True(potion > 1);
        var state = App.current.itemDrawer.GetState();
        potion.Amount = 0;
        // Applying the saved state brings back 2 after the amount was zeroed, and diamonds stay at
        // 0.
        App.current.itemDrawer.ApplayState(state);
        Assert.Equal(2, potion.Amount);
        Assert.Equal(0, App.current.itemDrawer.diamond.Amount);
    }

    [Theory]
    [InlineData(ShowResult.Finished, true)]
    [InlineData(ShowResult.Skipped, false)]
    public void OnlyAFinishedAdCounts(ShowResult result, bool success) {
        Advertisement.Result = result;
        bool? reported = null;
        AdPlacement.DEFAULT.Show(x => reported = x);
        // The result is put back before asserting, so a failed assertion can't leave Skipped set
        // for later shows.
        Advertisement.Result = ShowResult.Finished;
        Assert.Equal(success, reported);
    }
}
