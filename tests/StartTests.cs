/*
 * Checks what a start does with the saved game. A first run owns the starter truck and trailer and
 * opens the tutorial, and a resumed job parks or hitches its trailer. Bad saves are moved or
 * dropped, and starting the engine plays the intro. The last test moves the truck, quits through
 * Restart and expects time, position, rotations, route progress and fuel to be read back.
 * Saves.With builds a new pref list from a shared one plus extra entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartOwnsTheStarterTruckAndTrailerAndGreetsThePlayer()
    {
        Start("Player=Ann");
        Assert.True(Prefs.GetTruckBought("Renault") && Prefs.GetTruckBought("CurtainSide"));
        Assert.Equal("Welcome Ann", Text("UI/Tutorial(Clone)/Start/Page1/Shadow/Welcome"));
        // The first-run flag is cleared by the start itself.
        Assert.False(Prefs.FirstRun);
        Near(new Vector3(0, 0, 60), Go("Truck/Renault").transform.position);
        Assert.NotNull(Go("UI/StartEngine"));
    }

    [Fact]
    public void ResumedStartParksOrHitchesTheSavedJobsTrailer()
    {
        Start(Job.With("LastPosition=3,0,70"));
        Near(new Vector3(3, 0, 70), Truck.transform.position);
        var trailer = GameObject.FindWithTag("Trailer");
        Near(new Vector3(20, 0, -20), trailer.transform.position);
        // A trailer waiting for pickup is kinematic, and the arrow over the truck points at it.
        Assert.True(trailer.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(trailer.transform, Get<LookatTarget>("Truck/Arrow").target);
        Assert.Equal("To: Ankara, $6,000", Text("UI/DashBoard/BottomBg/CurrentJob"));

        // The saved rotation (0, 0.7071068, 0, 0.7071068) is a 90-degree turn about Y, and the
        // hitched trailer is expected to face the same way.
        Start(Hitched.With("LastPosition=3,0,70", "LastRotation=0,0.7071068,0,0.7071068"));
        trailer = GameObject.FindWithTag("Trailer");
        Assert.False(trailer.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(Go("Truck/Arrow"));
        Assert.Equal(Truck.GetComponent<Rigidbody>(), trailer.GetComponent<ConfigurableJoint>().connectedBody);
        // The joint holds the trailer so that the two connect points coincide.
        Near(Truck.transform.Find("Static/ConnectPoint").position, trailer.transform.Find("Static/ConnectPoint").position);
        Assert.Equal(90, trailer.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void ASavedTruckOnTheTrailerSpawnMovesToTheCitysTruckSpawn()
    {
        Start(Job.With("LastPosition=20,0,-20"));
        // A saved position on the trailer spawn at (20, 0, -20) is moved to the truck spawn at
        // (-25, 0, -20), and no arrow is made.
        Near(new Vector3(-25, 0, -20), Truck.transform.position);
        Assert.Null(Go("Truck/Arrow"));
    }

    [Fact]
    public void ASavedJobWhoseTrailerIsMissingIsDropped()
    {
        Start(Job.With("JobName=Nothing"));
        // A job whose trailer cannot be found is cleared to ID 0, and no trailer spawns.
        Assert.Equal(0, Prefs.Job.JobID);
        Assert.Null(GameObject.FindWithTag("Trailer"));
    }

    [Fact]
    public void StartingTheEngineRunsTheIntroAndWarnsOnce()
    {
        Start("FirstRun=0");
        EngineHost.Run(3);
        var head = Truck.transform.Find("Chassis/Head");
        var cab = head.localRotation;
        Click("UI/StartEngine");
        Assert.Null(Go("UI/StartEngine"));
        // The cab turns during the intro and is back at its start rotation 2.5 seconds after the
        // click.
        EngineHost.Run(1.5f);
        Assert.NotEqual(cab, head.localRotation);
        EngineHost.Run(1);
        Assert.Equal(cab, head.localRotation);
        foreach (var part in new[] { "UI/DashBoard/RPM", "UI/DashBoard/Nav", "UI/DashBoard/Fuel", "UI/Pause", "UI/Controls" })
            Assert.True(Get<Animation>(part).isPlaying, part);
        EngineHost.Run(6);
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.True(Camera.main.GetComponent<VehicleCameraController>().enabled);
        Assert.NotNull(Go("UI/Warn"));

        // After a restart the warning does not show again, so having been warned persists across
        // starts.
        Restart();
        EngineHost.Run(3);
        Click("UI/StartEngine");
        EngineHost.Run(9);
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.Null(Go("UI/Warn"));
    }

    [Fact]
    public void QuittingSavesWhereTheGameStandsAndARestartReadsItBack()
    {
        Start(Hitched);
        Truck.transform.position = new Vector3(0, 0, 50);
        Truck.transform.rotation = Quaternion.Euler(0, 30, 0);
        Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount = 0.4f;
        EngineHost.Run(4.5f);
        var trailerRotation = GameObject.FindWithTag("Trailer").transform.rotation;
        // The time of day is saved as the sky cycle's ticks, and the same count is restored on the
        // next start.
        long ticks = UnityEngine.Object.FindObjectOfType<TOD_Sky>().Cycle.Ticks;
        Restart();
        Assert.Equal(ticks, Prefs.Time);
        Assert.Equal(ticks, UnityEngine.Object.FindObjectOfType<TOD_Sky>().Cycle.Ticks);
        Near(new Vector3(0, 0, 50), Truck.transform.position);
        Assert.Equal(Quaternion.Euler(0, 30, 0), Truck.transform.rotation);
        Assert.Equal(trailerRotation, Prefs.LastTrailerRotation);
        // The exit piece is saved with a False flag and a length of 100.
        Assert.Equal("IstanbulExit(Clone):False:100|", Prefs.NavPercentage);
        Assert.Equal(0.4f, Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount);
    }
}

static class Saves
{
    /// <summary>
    /// The spread copies both arrays into a new one, so shared lists such as Hitched and Job are
    /// not changed.
    /// </summary>
    public static string[] With(this string[] lines, params string[] more) => [.. lines, .. more];
}
