/*
 * Drives the governor window and the city's governor buttons through device clicks and waits, then
 * checks both the game model and the shown texts and colors. Each test first sets MaxOwnedPOIIndex
 * so the cities it touches are owned, and waits briefly after clicks before reading what the UI
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 10 from the start: hire, assign, unassign and activate governors.</summary>
public class GovernorJobTests : SceneTest {
    /// <summary>
    /// Root of the governor window's content, shared by every lookup of the hire button, the
    /// current entry and the unassigned list.
    /// </summary>
    private const string Content = "Window(Clone)/Content/GovernorContent(Clone)";

    [Fact]
    public void HireAssignUnassignAndActivateAGovernor() {
        // Owning up to City 2 is what lets its governor button be used here.
        Game.MaxOwnedPOIIndex = 2;
        device.Wait(.2);
        device.Click("City 2/Canvas/Governor");
        device.Wait(.1);
        Assert.Equal("Governor", Text("Window(Clone)/Title"));
        Assert.Equal("Hire & Assign", Text(Content + "/Hire/Text"));
        // Green price text means the 10 starting coins cover the hire.
        Assert.Equal(Color.green, Device.Find<TMPro.TMP_Text>(Content + "/Hire/Price").color);
        device.Click(Content + "/Hire");
        var first = City(2).Governor;
        Assert.NotNull(first);
        Assert.Equal(GovernorEffect.FasterTransporter, first.Effect);
        // The first hire costs 1, so 10 - 1 = 9 is left.
        Assert.Equal(9, Game.Money);
        Assert.StartsWith("Generic governor 0", Text(Content + "/Current/Entry(Clone)/Text"));

        device.Wait(.1);
        Assert.Equal("Hire", Text(Content + "/Hire/Text"));
        // With City 2 filled, the button only hires; this second hire costs 3, leaving 9 - 3 = 6
        // and one governor waiting unassigned.
        device.Click(Content + "/Hire");
        Assert.Equal(1, Game.UnassignedGovernorCount);
        Assert.Equal(6, Game.Money);
        device.Wait(.1);
        Assert.True(Shown(Content + "/List/Entries/Entry(Clone)"));

        // Unassigning sends the governor back to the pool, so two wait; assigning from the list
        // takes one out again.
        device.Click(Content + "/Current/Entry(Clone)/Unassign");
        Assert.Null(City(2).Governor);
        Assert.Equal(2, Game.UnassignedGovernorCount);
        device.Wait(.1);
        device.Click(Content + "/List/Entries/Entry(Clone)/Assign");
        Assert.NotNull(City(2).Governor);
        Assert.Equal(1, Game.UnassignedGovernorCount);

        Game.Money = 0;
        device.Wait(.1);
        // Red price text marks a hire the money cannot cover; the click is refused with a toast,
        // and the count stays at two.
        Assert.Equal(Color.red, Device.Find<TMPro.TMP_Text>(Content + "/Hire/Price").color);
        device.Click(Content + "/Hire");
        Assert.Equal("Insufficient funds", Text("UI/Toast/Text"));
        Assert.Equal(2, Game.GovernorCount);

        device.Click("Window(Clone)/Close");
        device.Wait(.1);
        // GovernorAction activates the assigned governor; while it is active the icon turns cyan,
        // shows the remaining time and hides the action button.
        device.Click("City 2/Canvas/GovernorAction");
        device.Wait(.1);
        var governor = City(2).Governor;
        Assert.True(governor.IsActive);
        Assert.Equal(Color.cyan, Device.Find<Image>("City 2/Canvas/Governor/Assigned").color);
        Assert.Equal(Unit.TimeSpan(governor.RemainingActiveTime), Text("City 2/Canvas/Governor/Time"));
        Assert.False(Shown("City 2/Canvas/GovernorAction"));

        device.Click("City 2/Canvas/Governor");
        device.Wait(.1);
        // An active governor can't be unassigned: the button is disabled, and a click that still
        // lands only shows the toast.
        Assert.False(Device.Find<Button>(Content + "/Current/Entry(Clone)/Unassign").interactable);
        device.Click(Content + "/Current/Entry(Clone)/Unassign");
        Assert.Equal("Current governor is active", Text("UI/Toast/Text"));
        Assert.Same(governor, City(2).Governor);
    }

    [Fact]
    public void GovernorButtonTurnsGrayWhileCoolingDown() {
        Game.MaxOwnedPOIIndex = 2;
        // Active for .3 s and cooling down for 60 s; after .5 s the effect is over and a little
        // under 60 s of cooldown remain, which TimeSpan truncates to 59s.
        City(2).Governor = new Governor(0, 0, .3, 60, GovernorEffect.MoreIncome, 2);
        City(2).Governor.Activate();
        device.Wait(.5);
        Assert.Equal(Color.gray, Device.Find<Image>("City 2/Canvas/Governor/Assigned").color);
        Assert.Equal("59s", Text("City 2/Canvas/Governor/Time"));
    }

    [Fact]
    public void WithAGovernorTheCarriersGoByThemselves() {
        Game.MaxOwnedPOIIndex = 1;
        // A hired and assigned governor on City 1, never activated, is enough for the carrier to
        // move money, so five seconds raise the total.
        Game.AssignGovernor(Game.HireGovernor(), City(1));
        double money = Game.Money;
        device.Wait(5);
        Assert.True(Game.Money > money);
    }
}
