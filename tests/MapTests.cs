/*
 * Drives the map's area triggers by sending trigger-enter and trigger-exit messages straight to
 * trigger objects. It then checks which areas are active, how many loads the ad manager counted
 * and what the job-board prompt shows. The helpers look objects up by path on every call, so each
 * assert sees the scene as the messages before it left it.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    static bool Active(string mapPath) => Go("Map").transform.Find(mapPath).gameObject.activeSelf;
    /// <summary>
    /// SendMessage calls the trigger handler by name with the other object's collider, as a physics
    /// contact would, so no simulation step is needed.
    /// </summary>
    static void Enter(string trigger, string other) => Go(trigger).SendMessage("OnTriggerEnter", Go(other).GetComponent<Collider>());
    static void Leave(string trigger, string other) => Go(trigger).SendMessage("OnTriggerExit", Go(other).GetComponent<Collider>());
    static InterstitialAdManager Ads => Go("Assets/Ads/Interstitial").GetComponent<InterstitialAdManager>();

    [Fact]
    public void EnteringAnAreasTriggerLoadsItOnceAndLeavingUnloadsIt()
    {
        Start("FirstRun=0");
        Enter("Map/LoadMap/AnkaraLoad", "Truck/Renault");
        Assert.True(Active("Cities/Ankara") && Active("Cities/Ankara/AnkaraRepair/Jobs"));
        // Neither the traffic collider nor the truck entering again may load the area a second
        // time, so the load count stays at 1.
        Enter("Map/LoadMap/AnkaraLoad", "Truck/Renault/PlayerTraffic");
        Enter("Map/LoadMap/AnkaraLoad", "Truck/Renault");
        Assert.Equal(1, Ads.mapsLoaded);
        Leave("Map/LoadMap/AnkaraLoad", "Truck/Renault");
        Assert.False(Active("Cities/Ankara"));

        Enter("Map/LoadMap/HighwayLoad", "Truck/Renault");
        Assert.True(Active("Highway"));
        // With a nonzero job ID set, the city still loads but its job board stays inactive.
        Prefs.Job.JobID = 1;
        Enter("Map/LoadMap/IzmirLoad", "Truck/Renault");
        Assert.True(Active("Cities/Izmir"));
        Assert.False(Active("Cities/Izmir/IzmirRepair/Jobs"));
    }

    [Fact]
    public void TheJobBoardOpensTheJobListOnItsFirstJob()
    {
        Start("FirstRun=0");
        const string board = "Map/Cities/Istanbul/IstanbulRepair/Jobs";
        Enter("Map/LoadMap/IstanbulLoad", "Truck/Renault");
        Enter(board, "Truck/Renault/PlayerTraffic");
        Assert.NotNull(Go("UI/ShowJobList"));
        // Set to 5 here so the assert below proves that accepting the prompt resets it to 0.
        Go("UI").transform.Find("SettingsPanel/Navigation").GetComponent<JobList>().refreshedTime = 5;
        Click("UI/ShowJobList/Bg/Yes");
        Assert.Null(Go("UI/ShowJobList"));
        Assert.NotNull(Go("UI/SettingsPanel/Navigation"));
        foreach (var page in new[] { "Settings", "Controls", "Garage" }) Assert.Null(Go("UI/SettingsPanel/" + page));
        Assert.Equal(0, Get<JobList>("UI/SettingsPanel/Navigation").refreshedTime);
        Assert.True(Get<UnityEngine.UI.Image>("UI/SettingsPanel/Header/Navigation").enabled);
        Assert.False(Get<UnityEngine.UI.Image>("UI/SettingsPanel/Header/Settings").enabled);
        Assert.True(Get<UnityEngine.UI.Image>("UI/SettingsPanel/Navigation/Jobs/ScrollView/Viewport/Content/Job1").enabled);

        // The prompt comes back on each new entry and closes again when the truck leaves.
        Leave(board, "Truck/Renault/PlayerTraffic");
        Enter(board, "Truck/Renault/PlayerTraffic");
        Assert.NotNull(Go("UI/ShowJobList"));
        Leave(board, "Truck/Renault/PlayerTraffic");
        Assert.Null(Go("UI/ShowJobList"));
    }
}
