/*
 * Checks the navigation route built for a hitched job: which path pieces spawn, and the kilometres
 * left and fill the dashboard shows as the truck moves. It also checks how saved progress in the
 * NavPercentage pref is read back, including unreadable or short entries. That pref holds piece
 * entries, each a name, a flag and a length joined by colons and ended by '|'.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavigationTests : GameTest
{
    static string KmLeft => Text("UI/DashBoard/Nav/Text/KmLeft");
    static float Fill => Get<Image>("UI/DashBoard/NavPercentage").fillAmount;

    [Fact]
    public void TheRouteFollowsTheTruckAndItsProgressIsTakenUpAgain()
    {
        Start(Hitched);
        // Names are sorted so the comparison does not depend on spawn order.
        var pieces = Go("NavigationPath").transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n);
        Assert.Equal(new[] { "AnkaraEnter(Clone)", "Istanbul-Junction(Clone)", "IstanbulAnkara(Clone)", "IstanbulExit(Clone)" }, pieces);
        Assert.NotNull(Go("Areas/DeliverAreas/Ankara/ParkSpot(Clone)"));

        Truck.transform.position = new Vector3(0, 0, 100);
        EngineHost.Run(4.5f);
        Assert.Equal("550 KM", KmLeft);
        // A piece starts counting once the truck has come within 120 of its entry.
        Truck.transform.position = new Vector3(100, 0, 100);
        EngineHost.Run(3);
        Truck.transform.position = new Vector3(200, 0, 100);
        EngineHost.Run(3);
        Assert.Equal("450 KM", KmLeft);
        // The fill and the 450 left agree with a 600 route, as in the first theory case: 150 of
        // 600 is 0.25.
        Assert.Equal(0.25f, Fill, 3);

        // Both pieces are now too far from their entries to be taken up without the saved progress.
        Restart();
        EngineHost.Run(4.5f);
        Assert.Equal("450 KM", KmLeft);
    }

    [Theory]
    [InlineData("IstanbulExit(Clone):True:abc|", "600 KM")]
    [InlineData("IstanbulExit(Clone):yes:100|", "575 KM")]
    public void SavedProgressWithAnUnreadableLengthOrFlag(string saved, string left)
    {
        Start(Hitched.With("NavPercentage=" + saved, "LastPosition=0,0,50"));
        EngineHost.Run(4.5f);
        Assert.Equal(left, KmLeft);
    }

    [Fact]
    public void SavedProgressMissingAFieldStopsTheCount()
    {
        // With the length field absent the entry splits too short, so reading it throws once and
        // the progress bar is removed.
        Start(Hitched.With("NavPercentage=IstanbulExit(Clone):True|"));
        EngineHost.Run(4.5f);
        Assert.IsType<System.IndexOutOfRangeException>(Assert.Single(EngineHost.Errors));
        Assert.Null(Go("UI/DashBoard/NavPercentage"));
        EngineHost.Errors.Clear();
    }

    [Fact]
    public void AHiddenRouteIsShownAndFinishingTheJobClearsIt()
    {
        Start(Job);
        Assert.Null(Go("NavigationPath"));
        Init.SetNavigation(false, true);
        Assert.NotNull(Go("NavigationPath"));
        EngineHost.Run(4.5f);
        Assert.Equal("570 KM", KmLeft);

        Init.FinishJob();
        EngineHost.Run(4);
        Assert.Null(Go("NavigationPath"));
        Assert.Null(Go("UI/DashBoard/NavPercentage"));
        Assert.Equal("", KmLeft);
        Assert.Equal("", Prefs.NavPercentage);
    }
}
