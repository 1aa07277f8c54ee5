/*
 * Checks the fresh game a new save starts: City 0 owned, 10 money, the top bar's texts and the
 * military progress bar.
 */
using Xunit;

public class NewGameTest : SceneTest {
    [Fact]
    public void NewGameOwnsTheHomeCityAndShowsTheTopBar() {
        // 1.2 s lets the siege grow past 1.
        device.Wait(1.2);
        Assert.Equal(0, Game.MaxOwnedPOIIndex);
        Assert.True(City(0).IsOwned);
        Assert.False(City(1).IsOwned);
        Assert.Equal(10, Game.Money);
        Assert.NotNull(Settings.current);
        Assert.Equal("10", Text("UI/TopBar/Money/Text"));
        // Diamonds start at zero.
        Assert.Equal("0", Text("UI/TopBar/Diamonds"));
        Assert.StartsWith("1.", Text("UI/TopBar/Military/Text"));
        // Military 1.2 of city 1's minimum 30.
        var bar = Device.Find<ProgressBar>("UI/TopBar/MilitaryProgress");
        Assert.InRange(bar.Value, .03f, .05f);
        // Aligned right on width 100: the secondary part fills 80..100 and the primary part 50..80.
        bar.Value = .5f;
        bar.SecondaryValue = .2f;
        bar.Aligmnet = 1;
        // Offsets count from the left edge: the primary bar starts at 50, the secondary at 80.
        Assert.Equal(50, bar.primaryBar.GetComponent<UnityEngine.RectTransform>().offsetMin.x, 3);
        Assert.Equal(80, bar.secondaryBar.GetComponent<UnityEngine.RectTransform>().offsetMin.x, 3);
        // City indices show counted from 1.
        Assert.Equal("1", Text("City 0/Index"));
    }
}
