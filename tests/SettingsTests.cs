/*
 * Checks that saved preferences reach the engine at start: truck paint and parts, screen size and
 * camera speed, quality, shadows, gears, audio, sensitivity and post-processing. It also checks
 * how the time of day changes the lighting. Each test seeds prefs through Start and reads engine
 * objects back, and one test starts twice with different prefs. The last class covers the ads
 * objects, the menu camera's touch orbit, angle clamping and number formatting.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Prefs hold the time of day as DateTime ticks, and noon and midnight give the day and night
    /// lighting cases.
    /// </summary>
    static readonly string Noon = "Time=" + new DateTime(2026, 6, 1, 12, 0, 0).Ticks;
    static readonly string Midnight = "Time=" + new DateTime(2026, 6, 1, 0, 0, 0).Ticks;

    /// <summary>
    /// Reads sharedMaterial so the test sees the material object the renderer holds, and can
    /// compare two parts by reference.
    /// </summary>
    static Material Shared(string part) => Truck.transform.Find(part).GetComponent<MeshRenderer>().sharedMaterial;

    [Fact]
    public void PaintAndPartsFollowTheSavedChoice()
    {
        Start("FirstRun=0", "TruckTopColor=Red", "TruckBottomColor=Blue", "TruckMiddleItem=1", "TruckTopItem=2");
        Assert.Equal("Red", Shared("Chassis/Head").GetTexture("_DetailAlbedoMap").name);
        Assert.Equal("Blue", Shared("Chassis/Body").GetTexture("_DetailAlbedoMap").name);
        // The prefab's material must stay free of the paint texture, so the paint is set only on
        // the spawned truck's material.
        var prefab = ((GameObject)Resources.Load("Truck/Renault")).transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Null(prefab.GetTexture("_DetailAlbedoMap"));
        var middle = Truck.transform.Find("Chassis/Upgrade/Middle/Middle1(Clone)");
        Near(new Vector3(0, 0.4f, -1.2f), middle.localPosition);
        Near(new Vector3(0, 9, 9), Truck.transform.Find("Chassis/Head/Upgrade/Top/Top2(Clone)").localPosition);
        Assert.Equal(0, Truck.transform.Find("Chassis/Upgrade/Bottom").childCount);

        Prefs.TruckTopColor = Prefs.TruckBottomColor = "Grey";
        Prefs.TruckMiddleItem = 0;
        Init.SetTruck();
        // Unity destroys removed objects at the end of a frame, so one step is taken before
        // children are counted.
        EngineHost.Step(1 / 60f);
        Assert.Same(Shared("Chassis/Head"), Shared("Chassis/Body"));
        Assert.Null(Shared("Chassis/Head").GetTexture("_DetailAlbedoMap"));
        Assert.Equal(0, Truck.transform.Find("Chassis/Upgrade/Middle").childCount);
    }

    [Fact]
    public void AResolutionDividesTheStoredScreenSizeInLandscape()
    {
        Start("FirstRun=0", "width=1080", "height=1920", "Resolution=2", "steerx=300", "steery=100");
        // The stored 1080 by 1920 turns to landscape, 1920 by 1080, and is divided by the
        // resolution of 2 to give 960 by 540. The orbit speeds are scaled by the same factor.
        Assert.Equal((960, 540), (Screen.width, Screen.height));
        var orbit = Camera.main.GetComponent<VehicleCameraController>().mouseOrbit;
        Assert.Equal(orbit.horizontalSpeed * 2, orbit._horizontalSpeed);
        Assert.Equal(orbit.verticalSpeed * 2, orbit._verticalSpeed);
        Near(new Vector3(300, 100, 0), Go("UI/Controls/SteeeringWheel/Steering Wheel").transform.position);
        Init.SetResolution(1.5f);
        Assert.Equal(1.5f, Prefs.Resolution);
    }

    [Fact]
    public void SettingsAndDaylightSetTheEngine()
    {
        Start("FirstRun=0", Noon, "Quality=Low", "Shadows=On", "Gear=Manual", "Controller=1", "Audio=0.3", "Sensitivity=0.7", "ColorGrading=1", "Bloom=1");
        var sky = UnityEngine.Object.FindObjectOfType<TOD_Sky>();
        // Low quality maps to level 0 and shadows On to hard shadows. Manual gears remove the gear
        // control and size the manual down button to 148 by 85.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(LightShadows.Hard, sky.Components.LightSource.shadows);
        Assert.False(Truck.GetComponent<RCC_CarControllerV3>().automaticGear);
        Assert.Null(Go("UI/Controls/Gear"));
        Assert.Equal(new Vector2(148, 85), Get<RectTransform>("UI/Controls/ManualGear/Down").sizeDelta);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.7f, Get<RCC_MobileButtons>("UI/Controls").sensitivity);
        var profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        Assert.True(profile.bloom.enabled && profile.colorGrading.enabled);
        Assert.Equal(0, profile.colorGrading.settings.basic.postExposure);
        Assert.Equal(TOD_ColorRangeType.HDR, sky.ColorRange);
        Assert.Equal(1, RenderSettings.reflectionIntensity);
        Assert.True(sky.Components.LightSource.enabled);

        // At midnight bloom is off although the pref asks for it. Exposure rises to 1.5,
        // reflections drop to 0.25 and the sky's light source is disabled.
        Start("FirstRun=0", Midnight, "ColorGrading=1", "Bloom=1");
        profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        Assert.False(profile.bloom.enabled);
        Assert.Equal(1.5f, profile.colorGrading.settings.basic.postExposure);
        Assert.Equal(0.25f, RenderSettings.reflectionIntensity);
        Assert.False(UnityEngine.Object.FindObjectOfType<TOD_Sky>().Components.LightSource.enabled);
    }

    [Fact]
    public void AdsStayOnWhileNothingRemovesThem()
    {
        // Cleared before start, so the empty string read afterwards shows the ads library was
        // initialised by this start.
        MobileAds.initializedWith = null;
        Start(Hitched);
        Assert.Equal("", MobileAds.initializedWith);
        Assert.NotNull(Go("Assets/Ads/Interstitial"));
        Assert.NotNull(Go("Assets/Ads/Banner"));
        var ads = Get<InterstitialAdManager>("Assets/Ads/Interstitial");
        // Auto-parking and then Continue show one interstitial, and a later map load is counted
        // too.
        Go("UI").transform.Find("JobDone").GetComponent<JobFunctions>().AutoPark(true);
        Click("UI/JobDone/Panel/Continue");
        Assert.Equal(1, ads.shown);
        Go("Map/LoadMap/AnkaraLoad").SendMessage("OnTriggerEnter", Truck.GetComponent<Collider>());
        Assert.Equal(1, ads.mapsLoaded);
    }
}

public class OrbitAndTextTests : GameTest
{
    [Fact]
    public void AOneFingerDragOrbitsTheMenuCameraWithinItsLimits()
    {
        Start("FirstRun=0");
        var camera = Go("Assets/MenuNavigation/Camera").transform;
        EngineHost.Touch(10, 0);
        EngineHost.Step(1 / 60f);
        // A 10-unit horizontal drag turns the camera 24 degrees, and its position stays the offset
        // (0, 1, -5) turned by the same angle.
        Assert.Equal(24, camera.eulerAngles.y, 2);
        Near(Quaternion.Euler(0, 24, 0) * new Vector3(0, 1, -5), camera.position);
        EngineHost.Touch(0, -100);
        EngineHost.Step(1 / 60f);
        // A large downward drag stops at the 80-degree pitch limit.
        Assert.Equal(80, camera.eulerAngles.x, 2);
    }

    [Fact]
    public void ClampAngleWrapsOneTurnThenClamps()
    {
        // 370 wraps once to 10, which is inside -20..80. -400 wraps to -40 and clamps to -20. 800
        // wraps only once, to 440, and clamps to 80.
        Assert.Equal(10, MouseOrbit.ClampAngle(370, -20, 80));
        Assert.Equal(-20, MouseOrbit.ClampAngle(-400, -20, 80));
        Assert.Equal(80, MouseOrbit.ClampAngle(800, -20, 80));
    }

    [Fact]
    public void MoneyAndNumbersAreGroupedInThousands()
    {
        Assert.Equal("$6,000", TsTools.MoneyStr(6000));
        Assert.Equal("-$600", (-600f).MoneyStr());
        // The fraction is rounded, so 1234567.6 shows as 1,234,568. For money the minus sign comes
        // before the dollar sign.
        Assert.Equal("1,234,568", 1234567.6f.NumberStr());
        Assert.Equal("-1,200", (-1200f).NumberStr());
        Assert.Equal(3000, TsTools.XpToLevelUp(3));
    }
}
