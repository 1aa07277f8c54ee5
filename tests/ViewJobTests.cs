/*
 * Play-mode tests drive the shared scene through the inherited device, waiting briefly after each
 * input so that frames run before state is read. The tests cover camera scrolling clamped to the
 * map bounds, Escape handling for windows and the leave prompt, and fog that moves up as more
 * points are owned. They also check that the map's points, cities, obstacle, ways, meshes and
 * icons are built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16, 17 and 19 from the start: camera and windows, fog of war, map making.</summary>
public class ViewJobTests : SceneTest {
    private static float CameraY => Camera.main.transform.position.y;

    [Fact]
    public void WheelAndDragScrollTheMapInsideItsBounds() {
        device.Wait(.1);
        // The bounds run from -4 to 22 and the view is 2 * 16/3 high.
        float low = -4 + 16f / 3, high = 22 - 16f / 3;
        // With a view half-height of 16/3, the camera starts at -4 + 5.333 = 1.333.
        Assert.Equal(low, CameraY, 3);
        device.Scroll(5);
        Assert.Equal(low + 5, CameraY, 3);
        // An overshoot of 100 is clamped to 22 - 5.333 = 16.667.
        device.Scroll(100);
        Assert.Equal(high, CameraY, 3);
        device.Drag(500);
        device.Wait(.5);
        // The drag needs half a second to settle, and it should move the camera at least one unit
        // below the top bound.
        Assert.True(CameraY < high - 1);
        device.Scroll(-100);
        Assert.Equal(low, CameraY, 3);
    }

    [Fact]
    public void EscapeClosesTheTopWindowOrAsksToLeave() {
        device.Wait(.1);
        device.Click("UI/TopBar/Money");
        device.Wait(.1);
        Assert.Equal("Money", Text("Window(Clone)/Title"));
        // Newlines are joined with " | " so that the multi-line money text can be compared as one
        // string.
        Assert.Equal("Money: 10 | Income: 0/s | Idle income: 0/s", Text("MoneyContent(Clone)/Text").Replace("\n", " | "));
        device.KeyEscape();
        device.Wait(.1);
        Assert.Null(Device.Find("Window(Clone)"));
        device.KeyEscape();
        device.Wait(.1);
        // With no window open, Escape opens the leave prompt instead.
        Assert.Equal("Leave app", Text("Window(Clone)/Title"));
        device.Click("LeaveGameContent(Clone)/Continue");
        device.Wait(.1);
        Assert.Null(Device.Find("Window(Clone)"));
        device.KeyEscape();
        device.Wait(.1);
        device.Click("LeaveGameContent(Clone)/Leave");
        Assert.True(Engine.QuitRequested);
        Assert.False(device.Run("show"));
    }

    [Fact]
    public void FogSitsAboveTheNextUnownedPointAndFollowsTheFrontier() {
        device.Wait(.1);
        float y = Game.mapView.pois[1].transform.position.y + 2;
        // The fog sits two units above the point at index 1.
        Assert.Equal(y, Device.Find("FogOfWar").transform.position.y, 3);
        Game.MaxOwnedPOIIndex = 1;
        device.Wait(.5);
        Assert.True(Device.Find("FogOfWar").transform.position.y > y);
    }

    [Fact]
    public void MapIsAssembledFromTheStoryLine() {
        var mapView = Game.mapView;
        Assert.Equal(7, mapView.pois.Length);
        Assert.Equal(6, mapView.cities.Length);
        Assert.Single(mapView.obstacles);
        Assert.Equal(6, mapView.ways.Length);
        Assert.DoesNotContain(mapView.pois, p => p.GetComponent<Way>() != null);
        var way = mapView.ways[0];
        var mesh = way.GetComponent<MeshFilter>().mesh;
        Assert.True(mesh.vertices.Length > 22);
        // Every triangle index must fall inside the vertex array.
        Assert.True(mesh.triangles.Max() < mesh.vertices.Length);
        way.ResetSpline();
        var spline = way.GetComponent<Spline>();
        // After a reset, the first node's direction lies 1.5 units back along z from its position.
        Assert.Equal(spline.nodes[0].position - new Vector3(0, 0, 1.5f), spline.nodes[0].direction);
        Assert.Equal(3, Device.Find("UI/IconPreview").transform.childCount);
        Assert.NotNull(Device.Find("UI/IconPreview/icon2").GetComponent<UnityEngine.UI.Image>());
        device.Wait(.1);
        Assert.False(Shown("UI/DummyPanel"));
    }
}
