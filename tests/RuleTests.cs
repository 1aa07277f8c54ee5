/*
 * Tests formatting and pricing helpers and small utilities without a scene; each test builds what
 * it needs, and the pricing tests share the Pricing set up by NewPricing.
 */
using System.Threading;
using Xunit;

/// <summary>Rules that need no scene: formats, price curves, timers and weighted choice.</summary>
public class RuleTests {
    [Fact]
    public void AbbreviateScalesByThousandsAndRoundsOverflowIntoTheNextUnit() {
        Assert.Equal("0", Unit.Abbreviate(0));
        Assert.Equal("0.5", Unit.Abbreviate(.5));
        // 1234567 is 1.234567 million, shown to three figures.
        Assert.Equal("1.23M", Unit.Abbreviate(1234567));
        Assert.Equal("12.3k", Unit.Abbreviate(12345));
        // 999.6k rounds to 1000k, which rolls over into 1M.
        Assert.Equal("1M", Unit.Abbreviate(999600));
        Assert.Equal("1aa", Unit.Abbreviate(1e9));
    }

    [Fact]
    public void TimeSpanShowsTheTwoLargestParts() {
        // 90061 s is 1 d, 1 h, 1 m and 1 s, and only the two largest parts show; 7500 s is 2 h and
        // 5 m.
        Assert.Equal("1d 1h", Unit.TimeSpan(90061));
        Assert.Equal("2h 5m", Unit.TimeSpan(7500));
        Assert.Equal("1m 30s", Unit.TimeSpan(90));
        // Seconds are cut off rather than rounded, while percentages round: .456 shows as 46%.
        Assert.Equal("59s", Unit.TimeSpan(59.9));
        Assert.Equal("XIV", Unit.Roman(14));
        Assert.Equal("CMXCIX", Unit.Roman(999));
        // Zero has no numeral and shows as a dot.
        Assert.Equal(".", Unit.Roman(0));
        Assert.Equal("46%", Unit.Percentage(.456));
    }

    private static Pricing NewPricing() {
        // Minimum military 100 and maximum 300 at stage base 1, two money stage offsets and one
        // military offset.
        var pricing = new UnityEngine.GameObject().AddComponent<Pricing>();
        pricing.minMilitary = new Exp { multiplier = 100, stageBase = 1 };
        pricing.maxMilitary = new Exp { multiplier = 300, stageBase = 1 };
        pricing.moneyStageOffsets = new double[] { 0, 1 };
        pricing.militaryStageOffsets = new double[] { 0 };
        return pricing;
    }

    [Fact]
    public void CaptureProbabilityRampsFromMinToMax() {
        var pricing = NewPricing();
        Assert.Equal(0, pricing.GetCaptureProbability(1, 99));
        // (250 - 100) / (300 - 100) = .75; below 100 it is 0, above 300 it is 1.
        Assert.Equal(.75f, pricing.GetCaptureProbability(1, 250));
        Assert.Equal(1, pricing.GetCaptureProbability(1, 301));
    }

    [Fact]
    public void PriceCurvesUseStageOffsetsAndLevelZeroEarnsNothing() {
        var pricing = NewPricing();
        Assert.Equal(0, pricing.GetIncome(0, 0));
        // Level 1 at stage 1 earns 3 × 1.1 × 1.1.
        Assert.Equal(3 * 1.1 * 1.1, pricing.GetIncome(1, 1), 6);
        // Stages past the offsets reuse the last one.
        Assert.Equal(pricing.GetIncome(1, 2), pricing.GetIncome(5, 2) / 81, 6);
        Assert.Equal(1.1 * 1.1 * 1.1 - 1.1, pricing.GetMoneyUpgradePrice(0, 1, 3), 6);
        // The second argument at 9 gives one carrier, at 10 two.
        Assert.Equal(1, pricing.GetNumberOfTransporters(0, 9));
        Assert.Equal(2, pricing.GetNumberOfTransporters(0, 10));
        // Halfway along a length of 2 the curve is .5 × (1 + cos π) = 0.
        Assert.Equal(.5 * (1 + System.Math.Cos(System.Math.PI)), new Cosine { length = 2 }.Evaluate(1), 6);
    }

    [Fact]
    public void TimeUnlockableCountsDownOnTheWallClockAndUnlocks() {
        var timer = new TimeUnlockable();
        Assert.False(timer.IsLocked);
        timer.RemainingTime = .3;
        Assert.True(timer.IsLocked);
        // The wall clock moves between setting and reading, so a little under .3 may remain.
        Assert.InRange(timer.RemainingTime, .2, .3);
        Thread.Sleep(350);
        Assert.False(timer.IsLocked);
        // 350 ms passes the .3 s, and the finished timer reports full progress.
        Assert.Equal(1.0, timer.Progress);
        timer.RemainingTime = 10;
        var copy = new TimeUnlockable();
        // The state carries the running timer, so the copy stays locked until Unlock.
        copy.ApplyState(timer.GetState());
        Assert.True(copy.IsLocked);
        copy.Unlock();
        Assert.False(copy.IsLocked);
    }

    [Fact]
    public void ProbabilitySelectorIgnoresZeroWeightsAndFollowsTheWeights() {
        var selector = new ProbabilitySelector<string>();
        selector.Consider("never", 0);
        Assert.False(selector.HasResult);
        int first = 0;
        for (int i = 0; i < 2000; i++) {
            // Clear resets the choice each round, so every draw is fresh.
            selector.Clear();
            selector.Consider("a", 1);
            selector.Consider("b", 3);
            if (selector.Result == "a") first++;
        }
        // With weights 1 and 3, "a" should win a quarter of 2000 draws, about 500.
        Assert.InRange(first, 400, 600);
    }
}
