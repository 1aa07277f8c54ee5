using Xunit;

public class NewGameTest : SceneTest {
    [Fact]
    public void NewGameOwnsTheHomeCityAndShowsTheTopBar() {
        device.Wait(1.2);
        Assert.Equal(0, Game.MaxOwnedPOIIndex);
        Assert.True(City(0).IsOwned);
        Assert.False(City(1).IsOwned);
        Assert.Equal(10, Game.Money);
        Assert.NotNull(Settings.current);
        Assert.Equal("10", Text("UI/TopBar/Money/Text"));
        Assert.Equal("0", Text("UI/TopBar/Diamonds"));
        Assert.StartsWith("1.", Text("UI/TopBar/Military/Text"));
        // Military 1.2 of city 1's minimum 30.
        Assert.InRange(Device.Find<ProgressBar>("UI/TopBar/MilitaryProgress").Value, .03f, .05f);
        Assert.Equal("1", Text("City 0/Index"));
    }
}
