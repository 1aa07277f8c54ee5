/*
 * Calls the bird on demand, then checks its flight, the ad-paid item and its timeout, and fakes an
 * absence by shifting the save's last step to test the welcome-back reward. Bird tests go through
 * CallTheBird; absence tests go through ComeBackAfter, which quits and restarts the scene around a
 * rewritten save.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 11 and 12 from the start: the bird and its item, and welcome back.</summary>
public class ItemJobTests : SceneTest {
    private void CallTheBird() {
        // Zero delays make Init schedule the bird at once; the 4 and 8 minute bounds are restored
        // after Init has read them.
        Game.birdController.minMinutesDelay = 0;
        Game.birdController.maxMinutesDelay = 0;
        Game.birdController.Init(Game);
        Game.birdController.minMinutesDelay = 4;
        Game.birdController.maxMinutesDelay = 8;
        device.Wait(.3);
    }

    [Fact]
    public void BirdWaitsMinutesThenATapEarnsAHealPotionByAnAd() {
        device.Wait(1);
        // One second in, no bird has come yet.
        Assert.Null(Device.Find("Bird(Clone)"));
        CallTheBird();
        var bird = Device.Find("Bird(Clone)");
        Assert.NotNull(bird);
        float x = bird.transform.position.x;
        device.Wait(.5);
        // The bird moves to larger x while it flies.
        Assert.True(bird.transform.position.x > x);

        device.Click("Bird(Clone)");
        device.Wait(.1);
        Assert.Equal("Earn item", Text("Window(Clone)/Title"));
        Assert.Equal("1 Heal Potion", Text("EarnItemContent(Clone)/Icon/Text"));
        device.Click("EarnItemContent(Clone)/ShowAd");
        // A finished ad pays the potion at once.
        Assert.Equal(1, App.current.itemDrawer.healPotion.Amount);
        Assert.Equal("1 x Heal Potion", Text("UI/Toast/Icon/Title"));

        Advertisement.Ready = false;
        device.Wait(.1);
        // With no ad ready the button is disabled, and a click that still lands only toasts and
        // pays nothing.
        Assert.False(Device.Find<Button>("EarnItemContent(Clone)/ShowAd").interactable);
        device.Click("EarnItemContent(Clone)/ShowAd");
        Assert.Equal("No ad available", Text("UI/Toast/Text"));
        Assert.Equal(1, App.current.itemDrawer.healPotion.Amount);
    }

    [Fact]
    public void UntappedBirdLeavesAfterTenSecondsWithNothing() {
        CallTheBird();
        Assert.NotNull(Device.Find("Bird(Clone)"));
        // Ten seconds untapped make the bird leave with no potion paid.
        device.Wait(10);
        Assert.Null(Device.Find("Bird(Clone)"));
        Assert.Equal(0, App.current.itemDrawer.healPotion.Amount);
    }

    /// <summary>Quits with City 1 owned, then moves the save's last frame the given time back and starts again.</summary>
    private void ComeBackAfter(long ms) {
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.2);
        device.Quit();
        // The save is one JSON GameState under this PlayerPrefs key.
        const string key = "io.brinetor.crusade.gamestate";
        var state = JsonUtility.FromJson<GameState>(PlayerPrefs.GetString(key));
        // Moving the last step back by ms makes the restart see ms of absence, e.g. 120000 ms as
        // 120 s.
        state.games[0].lastSimulationStep -= ms;
        PlayerPrefs.SetString(key, JsonUtility.ToJson(state));
        device.Start();
        device.Wait(.2);
    }

    [Fact]
    public void WelcomeBackPaysIdleIncomeForTheTimeAwayAndDoublesItByAnAd() {
        ComeBackAfter(120000);
        Assert.Equal("Welcome back", Text("Window(Clone)/Title"));
        // Idle income per second times the 120 s away.
        double amount = Game.IdleIncome * 120;
        Assert.Equal(Unit.Abbreviate(amount), Text("WelcomeBackContent(Clone)/Amount"));
        double money = Game.Money;
        // After DoubleIt and TakeIt the window is gone and money has risen by twice the amount,
        // give or take .01.
        device.Click("WelcomeBackContent(Clone)/DoubleIt");
        device.Click("WelcomeBackContent(Clone)/TakeIt");
        device.Wait(.1);
        Assert.Null(Device.Find("Window(Clone)"));
        Assert.InRange(Game.Money - money, 2 * amount - .01, 2 * amount + .01);
    }

    [Fact]
    public void ComingBackWithinTheMinuteShowsNothing() {
        // No time away shows no welcome window.
        ComeBackAfter(0);
        Assert.Null(Device.Find("Window(Clone)"));
    }
}
