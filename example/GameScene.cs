// The host's part of the engine: builds the game scene in code, with a blank placeholder for each
// object, component, tag and resource that the scripts reach, and wires its buttons as the scene would.
using System;
using System.Linq;
using Custom;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Enum.GetNames gives the cities in declaration order, Istanbul, Ankara, Izmir, and CityX is
    /// indexed in parallel with it. So Istanbul's depot is at x 0, Ankara's at 1000 and Izmir's at
    /// -1000. A city without a CityX entry makes the loops in Build and BuildResources index past
    /// its end.
    /// </summary>
    public static readonly string[] CityNames = Enum.GetNames(typeof(Cities));
    public static readonly string[] Colors = { "Red", "Blue", "White" };
    // Where each city's depot lies along the highway, on x; the highway runs at z 100.
    static readonly float[] CityX = { 0, 1000, -1000 };

    /// <summary>Clears the engine, builds the scene and loads it with the saved game in prefsFile.</summary>
    public static void Load(string prefsFile)
    {
        // N reuses any root it finds by name in EngineHost.Roots, so the reset comes before Build.
        // The saved game is loaded only once every object exists.
        EngineHost.Reset();
        Build();
        EngineHost.Load(prefsFile);
    }

    public static void Build()
    {
        // Init rides on the main camera and is passed to BuildUI, whose StartEngine button calls
        // it; the vehicle camera controller starts disabled.
        var camera = N("Truck/Camera", typeof(Camera), typeof(VehicleCameraController), typeof(Init));
        camera.tag = "MainCamera";
        camera.GetComponent<VehicleCameraController>().enabled = false;
        N("Truck/Camera/TrafficSpawner");
        Off(N("Truck/Arrow", typeof(UnityStandardAssets.Cameras.LookatTarget), typeof(UnityStandardAssets.Utility.FollowTarget)));
        var init = camera.GetComponent<Init>();

        var sky = N("Sky", typeof(TOD_Sky)).GetComponent<TOD_Sky>();
        sky.Components.LightSource = N("Sky/Sun", typeof(Light)).GetComponent<Light>();
        N("Sky/Weather", typeof(WeatherTs));
        // This second N call looks the root up by name in EngineHost.Roots instead of creating it,
        // then places it at (0, 0, 60).
        N("SpawnPoint").tag = "SpawnPoint";
        N("SpawnPoint").transform.position = new Vector3(0, 0, 60);
        N("TrafficCarsContainer/Car", typeof(TSSimpleCar2));

        N("Map/Highway");
        N("Map/LoadMap/HighwayLoad", typeof(LoadMap), typeof(BoxCollider));
        for (int i = 0; i < CityNames.Length; i++)
        {
            string c = CityNames[i];
            float x = CityX[i];
            N($"Map/Cities/{c}/{c}Repair/Jobs", typeof(OpenJobList), typeof(BoxCollider));
            N($"Map/LoadMap/{c}Load", typeof(LoadMap), typeof(BoxCollider));
            // Both spawn points sit inside the city's delivery box. For Ankara at x 1000 the
            // trailer spawns at (1020, 0, -20) and the truck at (975, 0, -20), while the box
            // centred at (1000, 0, -30) with size 80 by 40 spans x 960 to 1040 and z -50 to -10.
            // The park point at z -40 lies inside it too.
            N($"Areas/SpawnPoints/{c}/TrailerSpawn").transform.position = new Vector3(x + 20, 0, -20);
            N($"Areas/SpawnPoints/{c}/TruckSpawn").transform.position = new Vector3(x - 25, 0, -20);
            var area = N($"Areas/DeliverAreas/{c}", typeof(BoxCollider));
            area.transform.position = new Vector3(x, 0, -30);
            area.GetComponent<BoxCollider>().size = new Vector3(80, 10, 40);
            N($"Areas/DeliverAreas/{c}/ParkPoint").transform.position = new Vector3(x, 0, -40);
        }

        BuildUI(init);

        Off(N("Assets/Ads/Interstitial", typeof(InterstitialAdManager)));
        Off(N("Assets/Ads/Banner"));
        Off(N("Assets/Ads/RewardedVideo"));
        N("Assets/MenuNavigation/Tractor/Shadow");
        var orbit = N("Assets/MenuNavigation/Camera", typeof(Camera), typeof(MouseOrbit));
        orbit.GetComponent<MouseOrbit>().target = N("Assets/MenuNavigation/Tractor").transform;
        orbit.transform.position = new Vector3(0, 1, -5);
        N("Assets/NavigationCamera", typeof(Camera), typeof(NavigationCamera));

        BuildResources();
    }

    static void BuildUI(Init init)
    {
        // The UI root gets a RectTransform from N, and every child created below it gets one too.
        N("UI/Transition", typeof(Image));
        // Later N calls still reach objects switched off here, because N walks with
        // Transform.Find, which also returns inactive children; the Warn close button relies on
        // that.
        Off(N("UI/Transition"));
        Btn("UI/StartEngine", init.StartEngine);
        Off(N("UI/StartEngine"));
        Btn("UI/Warn/Close", () => N("UI/Warn").SetActive(false));
        Off(N("UI/Warn"));
        N("UI/DashBoard", typeof(RCC_DashboardInputs), typeof(DashboardButtons));
        foreach (var p in new[] { "Fuel", "TruckDamage", "Nav", "BottomBg", "RPM", "Change Camera Button", "Headlights Button", "Tow Button" })
            N("UI/DashBoard/" + p, typeof(Animation));
        N("UI/DashBoard/Fuel/Radial", typeof(Image));
        N("UI/DashBoard/TruckDamage/Radial", typeof(Image));
        N("UI/DashBoard/Nav/Text/KmLeft", typeof(Text));
        N("UI/DashBoard/InCam/KmLeft", typeof(Text));
        N("UI/DashBoard/BottomBg/CurrentJob", typeof(Text));
        Off(N("UI/DashBoard/NavPercentage", typeof(Image), typeof(Animation)));
        N("UI/Controls", typeof(RCC_MobileButtons), typeof(Animation));
        // The wheel starts at (220, 160, 0); SteeringWheel.SetChanges moves it to the stored
        // steerx and steery.
        N("UI/Controls/SteeeringWheel/Steering Wheel", typeof(SteeringWheel)).transform.position = new Vector3(220, 160, 0);
        N("UI/Controls/Gear");
        // N creates ManualGear/Down, but it is the parent, ManualGear, that is switched off, so
        // Down stays active under an inactive parent.
        Off(N("UI/Controls/ManualGear/Down").transform.parent.gameObject);
        N("UI/OtherButtons", typeof(Animation));
        N("UI/NavMask/Masked", typeof(Animation));
        N("UI/Pause", typeof(Animation), typeof(MenuEnable)).GetComponent<MenuEnable>().song = new AudioClip { name = "PauseSong" };
        // Pause opens the settings panel with all its pages, as OpenJobList expects to find them.
        Btn("UI/Pause", () =>
        {
            // The empty suffix turns on the panel itself first. The Garage page comes on here, but
            // BuildGarage leaves its TruckList switched off.
            foreach (var p in new[] { "", "/Settings", "/Controls", "/Garage", "/Navigation" }) N("UI/SettingsPanel" + p).SetActive(true);
        });

        var autopark = N("UI/Autopark");
        // The autopark buttons and Continue all call this one JobFunctions, and ParkSpot reaches
        // the same object through UI's Transform.Find even while it is switched off.
        var jobDone = N("UI/JobDone", typeof(JobFunctions)).GetComponent<JobFunctions>();
        Off(N("UI/Autopark/Bg/Wrong"));
        Btn("UI/Autopark/Bg/Button", () => jobDone.AutoPark(true));
        Btn("UI/Autopark/Bg/Slider", () => jobDone.AutoPark(false));
        Off(autopark);
        N("UI/JobDone/Panel/Top/Logo/Ring", typeof(Image));
        N("UI/JobDone/Panel/Top/Logo/Mask/Logo", typeof(RawImage));
        foreach (var p in new[] { "Top/XP", "Top/Lvl", "Top/Dist/Text", "Top/Time/Text", "Content/Reward", "Content/Park", "Content/Damage", "Content/Total", "Content/RewardXP", "Content/ParkXP", "Content/DamageXP", "Content/TotalXP" })
            N("UI/JobDone/Panel/" + p, typeof(Text));
        Btn("UI/JobDone/Panel/Continue", jobDone.Continue);
        Off(jobDone.gameObject);
        N("UI/ShowJobList/Bg/Yes", typeof(Button));
        Off(N("UI/ShowJobList"));

        const string S = "UI/SettingsPanel/";
        // MenuChange toggles the Image of each direct child of Header, so only the tabs given an
        // Image here and at Header/Garage take part. OnMenuChanged with Navigation enables that
        // tab's image and disables the rest.
        N(S + "Header", typeof(MenuChange));
        foreach (var p in new[] { "Settings", "Controls", "Navigation" }) N(S + "Header/" + p, typeof(Image));
        N(S + "Settings");
        N(S + "Controls");
        N(S + "Navigation", typeof(JobList));
        N(S + "Navigation/Panel/NoJob/Button", typeof(Button));
        N(S + "Navigation/Panel/Profile/Panel/Balance", typeof(Text));
        N(S + "Navigation/Jobs/ScrollView/Viewport/Content/Job1", typeof(Button), typeof(Image)).GetComponent<Image>().enabled = false;
        var list = BuildGarage(S + "Garage/");
        N(S + "Header/Garage", typeof(Image));
        Btn(S + "Header/Garage", () => { N(S + "Garage").SetActive(true); list.SetList(); });
        Off(N("UI/SettingsPanel"));
    }

    static TruckList BuildGarage(string g)
    {
        var list = N(g + "TruckList", typeof(TruckList)).GetComponent<TruckList>();
        N(g + "TruckList/ScrollView/Viewport/Content");
        N(g + "Trailers/ScrollView/Viewport/Content");
        const string d = "TruckList/Detail/Panel/";
        foreach (var p in new[] { "Header/Balance", "Price/Value", "Lvl/Text", "Hp/Value" }) N(g + d + p, typeof(Text));
        N(g + d + "Image", typeof(Image));
        Off(N(g + d + "Price/Owned"));
        Off(N(g + d + "Lvl"));
        N(g + d + "BuyButton", typeof(Button));
        N(g + d + "DriveButton", typeof(Button));
        Btn(g + d + "Close", () => N(g + "TruckList/Detail").SetActive(false));
        Off(N(g + "TruckList/Detail"));
        Off(N(g + "Buy/NeedMoney"));
        N(g + "Buy/Sure/Text", typeof(Text));
        N(g + "Buy/Sure/Yes", typeof(Button));
        Btn(g + "Buy/Close", () => N(g + "Buy").SetActive(false));
        Off(N(g + "Buy"));
        Btn(g + "Warn/Close", () => N(g + "Warn").SetActive(false));
        Off(N(g + "Warn"));
        // The list closes through TruckList.Close, while the detail, buy and warn panels just
        // deactivate themselves.
        Btn(g + "TruckList/Close", list.Close);

        // The two samples sit under Samples, which is switched off below, so they stay hidden with
        // the child layout the loop gives them.
        list.sampleTruck = N(g + "TruckList/Samples/Truck", typeof(Button));
        list.sampleTrailer = N(g + "TruckList/Samples/Trailer", typeof(Button));
        foreach (var sample in new[] { list.sampleTruck, list.sampleTrailer })
        {
            N(sample, "Truck", typeof(Image));
            N(sample, "Lvl/Text", typeof(Text));
            N(sample, "Price/Value", typeof(Text));
            Off(N(sample, "Lvl"));
            Off(N(sample, "Price/Owned"));
        }
        Off(N(list.sampleTruck, "Header/Driving"));
        N(list.sampleTruck, "HP/Value", typeof(Text));
        N(list.sampleTrailer, "Header/Text", typeof(Text));
        Off(N(g + "TruckList/Samples"));
        // The names match the Truck/ and Trailer/ objects that BuildResources registers; the
        // arguments are name, Level, Price and Hp, with Hp 0 for every trailer.
        list.Trucks = new[] { Item("Renault", 1, 60000, 420), Item("Volvo", 1, 80000, 500), Item("Scania", 3, 120000, 580) };
        list.Trailers = new[] { Item("CurtainSide", 1, 20000, 0), Item("Tanker", 1, 30000, 0), Item("Container", 2, 45000, 0) };
        Off(N(g + "TruckList"));
        return list;
    }

    static TruckList.Truck Item(string name, int level, int price, int hp) =>
        new TruckList.Truck { Name = name, Level = level, Price = price, Hp = hp, Image = new Sprite { name = name } };

    static void BuildResources()
    {
        var tutorial = new GameObject("Tutorial", typeof(RectTransform));
        N(tutorial, "Start/Page1/Shadow/Welcome", typeof(Text));
        EngineHost.Register("Tutorial", tutorial);

        foreach (var t in new[] { "Renault", "Volvo", "Scania" }) EngineHost.Register("Truck/" + t, Truck(t));
        foreach (var t in new[] { "CurtainSide", "Tanker", "Container" }) EngineHost.Register("Trailer/" + t, Trailer(t));
        foreach (var c in Colors) EngineHost.Register("Truck/Colors/" + c, new Texture2D { name = c });
        // Three slots times items 1 and 2 give six parts, keyed like Truck/Upgrade/Top/2 and named
        // like Top2, with slot names matching the Upgrade children that Truck() makes.
        foreach (var slot in new[] { "Middle", "Bottom", "Top" })
            for (int item = 1; item <= 2; item++)
            {
                var part = new GameObject(slot + item, typeof(MeshRenderer));
                part.transform.localPosition = new Vector3(0, 9, 9);
                EngineHost.Register($"Truck/Upgrade/{slot}/{item}", part);
            }

        var nav = new GameObject("Navigation");
        // Each city's exit and enter pieces run along the same line, from its depot at z 0 to the
        // highway at z 100; for Ankara both lie along x 1000.
        for (int i = 0; i < CityNames.Length; i++)
        {
            Piece(nav, "City/" + CityNames[i] + "Exit", true, CityX[i], 0, CityX[i], 100);
            Piece(nav, "City/" + CityNames[i] + "Enter", true, CityX[i], 0, CityX[i], 100);
        }
        // Each highway piece is drawn from Istanbul outwards; the way back runs against its spline.
        Road(nav, "IstanbulAnkara", true, 1000, (Cities.Istanbul, Cities.Ankara), (Cities.Izmir, Cities.Ankara));
        // The same stretch as IstanbulAnkara, x 0 to 1000, with straight arrows off, carrying
        // routes that leave Ankara.
        Road(nav, "AnkaraIstanbul", false, 1000, (Cities.Ankara, Cities.Istanbul), (Cities.Ankara, Cities.Izmir));
        // Izmir lies at x -1000, so this pair covers the other half of the highway. Routes between
        // Ankara and Izmir are listed on both halves, which meet at Istanbul's x 0.
        Road(nav, "IstanbulIzmir", true, -1000, (Cities.Istanbul, Cities.Izmir), (Cities.Ankara, Cities.Izmir));
        Road(nav, "IzmirIstanbul", false, -1000, (Cities.Izmir, Cities.Istanbul), (Cities.Izmir, Cities.Ankara));
        // The junction gets one entry per city, each leading to every other city, so from Ankara
        // it offers Istanbul and Izmir. It has a NavigationPath but no spline or control points.
        var junction = N(nav, "Junction/Istanbul-Junction", typeof(NavigationPath));
        foreach (Cities from in Enum.GetValues(typeof(Cities)))
            junction.GetComponent<NavigationPath>().NavigateTo.Add(new NavigationPath.Navigate { From = from, To = Enum.GetValues(typeof(Cities)).Cast<Cities>().Where(c => c != from).ToList() });
        EngineHost.Register("Navigation", nav);

        // ParkSpot reacts only to colliders tagged Trailer, the tag that Trailer() gives each
        // trailer root along with its BoxCollider.
        var parkSpot = new GameObject("ParkSpot", typeof(ParkSpot), typeof(BoxCollider));
        parkSpot.GetComponent<BoxCollider>().size = new Vector3(4, 4, 14);
        EngineHost.Register("ParkSpot", parkSpot);
        EngineHost.Register("Cubemap", new Cubemap { name = "Cubemap" });
        EngineHost.Register("PostProfile", new PostProcessingProfile { name = "PostProfile" });
    }

    static void Road(GameObject nav, string name, bool straight, float toX, params (Cities from, Cities to)[] routes)
    {
        var road = Piece(nav, "Roads/" + name, straight, 0, 100, toX, 100);
        foreach (var r in routes)
            road.GetComponent<NavigationPath>().NavigateTo.Add(new NavigationPath.Navigate { From = r.from, To = { r.to } });
    }

    /// <summary>A route piece from (x1, z1) to (x2, z2) on the ground; the route root turns it over X, so z is authored negated.</summary>
    static GameObject Piece(GameObject nav, string path, bool straight, float x1, float z1, float x2, float z2)
    {
        var piece = N(nav, path, typeof(NavigationPath), typeof(CurvySpline));
        piece.GetComponent<NavigationPath>().IsArrowsStraight = straight;
        // The five control points CP0 to CP4 fall at quarters of the way. For Roads/IstanbulIzmir,
        // (0, 100) to (-1000, 100), x goes 0, -250, -500, -750, -1000 and every z is -100. The
        // sums are float because x2 - x1 is.
        for (int i = 0; i <= 4; i++)
            N(piece, "CP" + i).transform.localPosition = new Vector3(x1 + (x2 - x1) * i / 4, 0, -(z1 + (z2 - z1) * i / 4));
        return piece;
    }

    static GameObject Truck(string name)
    {
        // The root is tagged Player; its PlayerTraffic child repeats the same 2.5 by 3 by 7 box
        // under its own tag.
        var truck = new GameObject(name, typeof(BoxCollider), typeof(Rigidbody), typeof(RCC_CarControllerV3)) { tag = "Player" };
        truck.GetComponent<BoxCollider>().size = new Vector3(2.5f, 3, 7);
        var traffic = N(truck, "PlayerTraffic", typeof(BoxCollider));
        traffic.tag = "PlayerTraffic";
        traffic.GetComponent<BoxCollider>().size = new Vector3(2.5f, 3, 7);
        N(truck, "Chassis", typeof(RCC_Chassis));
        Mesh(N(truck, "Chassis/Body", typeof(BoxCollider)), name + "Body");
        Mesh(N(truck, "Chassis/Head", typeof(ConfigurableJoint), typeof(Rigidbody)), name + "Head");
        N(truck, "Chassis/Head").transform.localPosition = new Vector3(0, 1.5f, 2);
        Mesh(N(truck, "Chassis/Head/Interior/Interior"), name + "Interior");
        Mesh(N(truck, "Chassis/Head/Interior/Wheel"), name + "SteeringWheel");
        N(truck, "Chassis/Head/Upgrade/Top");
        N(truck, "Chassis/Upgrade/Middle");
        N(truck, "Chassis/Upgrade/Bottom");
        N(truck, "Chassis/Lights");
        N(truck, "Chassis/Shadow");
        // ConnectPoint sits at (0, 1.2, -2.5) under a Static object that is switched off; the
        // trailer's own ConnectPoint is at (0, -1.2, 6).
        N(truck, "Static/ConnectPoint").transform.localPosition = new Vector3(0, 1.2f, -2.5f);
        Off(N(truck, "Static"));
        foreach (var w in new[] { "FL", "FR", "RL", "RR" }) N(truck, "Wheel Models/" + w);
        return truck;
    }

    static GameObject Trailer(string name)
    {
        var trailer = new GameObject(name, typeof(Rigidbody), typeof(ConfigurableJoint), typeof(RCC_TruckTrailer), typeof(BoxCollider)) { tag = "Trailer" };
        Mesh(N(trailer, "Chassis/Body"), name + "Body");
        Mesh(N(trailer, "Chassis/Body/Cargo"), name + "Cargo");
        N(trailer, "Chassis/Shadow");
        N(trailer, "Static/ConnectPoint").transform.localPosition = new Vector3(0, -1.2f, 6);
        Off(N(trailer, "Static"));
        N(trailer, "Wheel Models/W1");
        foreach (var w in new[] { "W1", "W2" }) N(trailer, "Wheel Colliders/" + w, typeof(RCC_WheelCollider));
        return trailer;
    }

    static void Mesh(GameObject go, string material) =>
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = material };

    static void Off(GameObject go) => go.SetActive(false);

    /// <summary>
    /// The object is created if needed and an existing Button is reused, so calling Btn twice on
    /// one path stacks two listeners.
    /// </summary>
    static void Btn(string path, UnityAction action)
    {
        var go = N(path);
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(action);
    }

    /// <summary>The object at the path, made with the given components where it is missing; UI objects get a RectTransform.</summary>
    static GameObject N(string path, params Type[] types)
    {
        // The first segment names the root. For UI/Warn/Close it is UI, and Warn/Close is walked
        // by the other overload. A root not found in EngineHost.Roots is created, with a
        // RectTransform only when it is named UI.
        var name = path.Split('/')[0];
        var root = EngineHost.Roots.FirstOrDefault(r => r.name == name) ?? new GameObject(name, name == "UI" ? new[] { typeof(RectTransform) } : new Type[0]);
        return path == name ? Add(root, types) : N(root, path.Substring(name.Length + 1), types);
    }

    static GameObject N(GameObject root, string path, params Type[] types)
    {
        var go = root;
        foreach (var p in path.Split('/'))
        {
            var t = go.transform.Find(p);
            if (t == null)
            {
                // A new child gets a RectTransform exactly when its parent has one, which spreads
                // it down from the UI and Tutorial roots; SetParent with false keeps its local
                // position as created.
                t = new GameObject(p, go.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]).transform;
                t.SetParent(go.transform, false);
            }
            go = t.gameObject;
        }
        return Add(go, types);
    }

    static GameObject Add(GameObject go, Type[] types)
    {
        // A type already present is skipped, so repeating N with the same types adds nothing.
        foreach (var t in types) if (go.GetComponent(t) == null) go.AddComponent(t);
        return go;
    }
}
