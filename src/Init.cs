/*
 * Sets up a driving scene from saved preferences and keeps parts of it updated while it runs.
 * Awake spawns the chosen truck with its paint and upgrade items, and a trailer if a job is
 * active; Start loads settings, builds the job's navigation path and then either plays an
 * engine-start camera sequence or hands control to the camera at once. Update fades the black
 * loading overlay once Start has set isMapSet, and drives the start camera until ShakeMotor sets
 * isEngineStarted. Coroutines measure navigation progress along the path's splines and adjust
 * reflection, exposure and the sun light against the sky. SaveGame writes time, position and
 * progress back to Prefs as a string that CalculateNavigationLength later parses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Utility;
using Random = UnityEngine.Random;

public partial class Init : MonoBehaviour
{
    // The placement tables of the upgrade items, read as Custom.MiddleItemsPos and so on.
    private static readonly Custom.UpgradeTables Custom = new Custom.UpgradeTables();

    // Forces mobile controls without the engine-start intro.
    public bool setMobileButtons;
    // Start at the saved position instead of the spawn point.
    public bool RememberPosition = true;
    /// <summary>
    /// When true, CalculateLeftLength writes the remaining distance to the in-cabin label instead
    /// of the dashboard label.
    /// </summary>
    public bool isInside;
    /// <summary>
    /// When true, _UpdateReflectionIntensity tints the interior and steering wheel materials with
    /// the sky's fog color.
    /// </summary>
    public bool isInterior;
    /// <summary>
    /// Black full-screen overlay that is shown in Awake, faded in Update and then destroyed.
    /// </summary>
    private GameObject Transition;
    private TOD_Sky sky;
    private VehicleCameraController vcc;
    /// <summary>
    /// The spawned truck instance; SetTruck can replace it with whichever RCC_CarControllerV3 is
    /// found in the scene.
    /// </summary>
    private GameObject truck;
    /// <summary>
    /// Set by SpawnTrailer and read by SaveGame to store the trailer's rotation.
    /// </summary>
    private Transform trailerTransform;
    /// <summary>
    /// True only after SpawnTrailer attaches the trailer; it lengthens the start camera's end
    /// distance in Update.
    /// </summary>
    private bool isTrailer;
    private Text KMLeft;
    private Text KMLeftInside;
    private Image NavPercImage;
    private Material interior;
    private Material wheel;
    /// <summary>
    /// Root of the instantiated navigation path; its direct children are the splines that progress
    /// is measured on.
    /// </summary>
    private Transform _navPath;
    /// <summary>
    /// Saved progress string taken in Awake; CalculateNavigationLength parses it and FinishJob
    /// clears it.
    /// </summary>
    private string savedPercentage;
    /// <summary>
    /// One record per spline the truck has reached, matched by child name.
    /// </summary>
    private List<NavPercentage> navperc = new List<NavPercentage>();
    /// <summary>
    /// Loop flag for CalculateLeftLength; clearing it ends the loop at its next check.
    /// </summary>
    private bool _calculatePerc;
    /// <summary>
    /// Kept so FinishJob can stop the running CalculateLeftLength.
    /// </summary>
    private IEnumerator _calculateLeftLength;
    /// <summary>
    /// The job's distance in km, scaled by progress to give the remaining km.
    /// </summary>
    private float _percTotatlKm;
    /// <summary>
    /// Sum of the lengths of every navigated spline, the denominator of the progress percentage.
    /// </summary>
    private float _navPercTotalLength;
    private float _navPercFinishedLength;
    /// <summary>
    /// Progress from 0 to 100 derived from covered versus total spline length.
    /// </summary>
    private float _navYuzde;
    // Alpha of the black loading overlay, which starts opaque.
    private float clor = 1f;
    /// <summary>
    /// Set once the overlay is destroyed, which ends the fade branch in Update.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Set at the end of Start's main block; Update does not fade the overlay until it is true.
    /// </summary>
    private bool isMapSet;
    /// <summary>
    /// True only for a non-editor build without setMobileButtons, which turns on the engine-start
    /// sequence.
    /// </summary>
    private bool startAnimate;
    /// <summary>
    /// Set by ShakeMotor after the shake; it moves Update's start camera into its second phase.
    /// </summary>
    private bool isEngineStarted;
    /// <summary>
    /// Set when the start camera reaches its final field of view and the camera controller is
    /// enabled.
    /// </summary>
    private bool isCamActivated;
    /// <summary>
    /// Point the start camera drifts toward before the engine starts; chosen at random in
    /// SetStartAnim.
    /// </summary>
    private Vector3 animateTo;
    /// <summary>
    /// Speed factor for the second camera phase; it starts at 0 and creeps toward 50 so the move
    /// speeds up gradually.
    /// </summary>
    private float t;
    private bool isColorGradingOn;
    private bool isBloomOn;
    private PostProcessingBehaviour behaviour;
    /// <summary>
    /// Color grading settings edited and written back to the profile when exposure changes.
    /// </summary>
    private ColorGradingModel.Settings cgm;
    /// <summary>
    /// Target post exposure: 0 by day, 1.5 by night, blended in between by
    /// _UpdateReflectionIntensity.
    /// </summary>
    private float exposure;
    /// <summary>
    /// daySet and nightSet mark that exposure has reached its day or night end; while either is
    /// false the blend keeps running.
    /// </summary>
    private bool daySet;
    private bool nightSet;
    // The sun light starts switched on.
    private bool isEnabled = true;
    /// <summary>
    /// One cached one-second wait reused by the reflection loop on every pass.
    /// </summary>
    private readonly WaitForSeconds shortWait = new WaitForSeconds(1f);

    /// <summary>
    /// Runs before Start, so the truck, trailer and cached UI references exist by the time Start
    /// and its helpers use them.
    /// </summary>
    private void Awake()
    {
        // Caps the frame rate at 60; Update's time-based fades are written against Time.deltaTime,
        // so they scale with it.
        Application.targetFrameRate = 60;
        
        // On first run the two starting items are marked as bought, the tutorial is opened under
        // the UI and greets the player by name, and the flag is cleared so this happens once.
        if (Prefs.FirstRun)
        {
            Prefs.SetTruckBought("Renault");
            Prefs.SetTruckBought("CurtainSide");
            Instantiate(Resources.Load("Tutorial"), GameObject.Find("UI").transform);
            GameObject.Find("UI").transform.Find("Tutorial(Clone)/Start/Page1/Shadow/Welcome").GetComponent<Text>()
                .text = "Welcome " + Prefs.Player;
            Prefs.FirstRun = false;
        }

        // The saved fuel is a 0–1 fraction shown directly as the gauge's fill.
        GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount = Prefs.Fuel;
        
        // The overlay starts opaque (clor is 1) and hides the scene until loading ends.
        Transition = GameObject.Find("UI").transform.Find("Transition").gameObject;
        Transition.SetActive(true);

        // Map children other than Cities and LoadMap, and every city, are switched on here and off
        // again in Start. GameObject.Find finds only active objects, so this keeps them reachable
        // during setup.
        foreach (Transform child in GameObject.Find("Map").transform)
            if (child.name != "Cities" && child.name != "LoadMap")
                child.gameObject.SetActive(true);
        foreach (Transform child in GameObject.Find("Map/Cities").transform)
            child.gameObject.SetActive(true);

        sky = FindObjectOfType<TOD_Sky>();
        vcc = GetComponent<VehicleCameraController>();


        // A zero saved time means none was stored, so the sky starts at noon of the current day,
        // stored as DateTime ticks.
        if (Prefs.Time == 0)
        {
            var d = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0);
            Prefs.Time = d.Ticks;
        }

        sky.Cycle.Ticks = Prefs.Time;

        // Copied now because FinishJob and SaveGame later overwrite Prefs.NavPercentage.
        savedPercentage = Prefs.NavPercentage;

        #region Controller Init

        // Editors use the keyboard. Other platforms use mobile controls, and only they get the
        // engine-start sequence, unless setMobileButtons forces mobile controls without it.
        if (setMobileButtons) RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
        else
        {
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor)
                RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
            else
            {
                startAnimate = true;
                RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
            }
        }
        #endregion

        #region Truck Instantiate&Setting

        // The truck prefab is loaded from Resources at "Truck/<name>", parented under the scene's
        // Truck object and renamed to drop "(Clone)", so later paths such as
        // "Truck/<name>/TrafficSpawner" resolve.
        var name = Prefs.CurrentTruck;
        truck = (GameObject) Instantiate(Resources.Load("Truck/" + name),
            GameObject.Find("Truck").transform);
        truck.name = name;
        // Upgrades are applied before positioning; SetUpgrade reads the truck field set just
        // above.
        SetUpgrade();
        // A saved position of exactly (0,0,0), the default, counts as no save and falls back to
        // the spawn point; with neither, the prefab keeps its own transform.
        if (Prefs.LastPosition != default(Vector3) && RememberPosition)
        {
            truck.transform.position = Prefs.LastPosition;
            truck.transform.rotation = Prefs.LastRotation;
        }
        else if (GameObject.FindWithTag("SpawnPoint"))
        {
            truck.transform.position = GameObject.FindWithTag("SpawnPoint").transform.position;
            truck.transform.rotation = GameObject.FindWithTag("SpawnPoint").transform.rotation;
        }


        // The traffic spawner moves from under the camera to under the truck and is then zeroed
        // locally. The second lookup works only because the reparenting already happened.
        GameObject.Find("Truck/Camera/TrafficSpawner").transform.parent = truck.transform;
        GameObject.Find("Truck/" + name + "/TrafficSpawner").transform.localPosition = new Vector3(0, 0, 0);

        #endregion

        // If spawning the trailer throws, for example because a prefab or spawn point for the job
        // is missing, the job id is reset to 0, which Start reads as no job.
        try
        {
            if (Prefs.Job.JobID != 0) SpawnTrailer();  
        }
        catch
        {
            Prefs.Job.JobID = 0;
        }

        #region Initialiaze Components
        KMLeft = GameObject.Find("UI/DashBoard/Nav/Text/KmLeft").GetComponent<Text>();
        KMLeftInside = GameObject.Find("UI/DashBoard/InCam/KmLeft").GetComponent<Text>();
        NavPercImage = GameObject.Find("UI/DashBoard").transform.Find("NavPercentage").GetComponent<Image>();
        // Material slot 0 of the interior and wheel meshes, later tinted by
        // _UpdateReflectionIntensity; being shared materials, the tint reaches every renderer that
        // uses them.
        interior = truck.transform.Find("Chassis/Head/Interior/Interior").GetComponent<MeshRenderer>().sharedMaterials[0];
        wheel = truck.transform.Find("Chassis/Head/Interior/Wheel").GetComponent<MeshRenderer>().sharedMaterials[0];

        // Refreshes the sky so LerpValue and FogColor are current before the first reflection
        // update. That update runs while both post-effect flags are still false, so it does not
        // touch behaviour.
        sky.UpdateCelestials();
        _UpdateReflectionIntensity();
        #endregion
    }

    private void Start()
    {
        #region Set Settings

        // A stored 0 is read as unset, so the steering wheel's screen position is saved only once.
        if (PlayerPrefs.GetFloat("steerx") == 0)
        {
            PlayerPrefs.SetFloat("steerx",
                GameObject.Find("UI/Controls").transform.Find("SteeeringWheel/Steering Wheel").GetComponent<RectTransform>()
                    .position.x);
            PlayerPrefs.SetFloat("steery",
                GameObject.Find("UI/Controls").transform.Find("SteeeringWheel/Steering Wheel").GetComponent<RectTransform>()
                    .position.y);
        }

        // The native screen size is stored once; SetResolution divides these stored values rather
        // than the current, possibly reduced, size.
        if (PlayerPrefs.GetInt("width") == 0)
        {
            PlayerPrefs.SetInt("width", Screen.width);
            PlayerPrefs.SetInt("height", Screen.height);
        }
        
        // Resolution is a divisor, and 1 means native size, so only other values change the
        // screen.
        if (Prefs.Resolution != 1) SetResolution(Prefs.Resolution);

        LoadSettings();

        if (GameObject.Find("UI") &&
            GameObject.Find("UI/DashBoard/TruckDamage/Radial"))
        {
            GameObject.Find("UI/DashBoard/TruckDamage/Radial").GetComponent<Image>().fillAmount =
                Prefs.TruckDamage;
        }
        
        
        // Starts the once-per-second reflection and exposure loop, then bakes the environment
        // cubemap from the truck's position.
        StartCoroutine(UpdateReflectionIntensity());
        RenderCubeMap();
        #endregion

        // Any exception in this block is caught and ignored, so every later step is skipped. That
        // includes isMapSet, without which Update never fades the overlay.
        try
        {
        foreach (Transform child in GameObject.Find("Map").transform)
            if (child.name != "Cities" && child.name != "LoadMap")
                child.gameObject.SetActive(false);

        foreach (Transform child in GameObject.Find("Map/Cities").transform)
            child.gameObject.SetActive(false);

        // With the trailer attached the route is built and shown. With a job but no trailer
        // attached it is built hidden, so the progress loop does not start yet.
        if (Prefs.IsTrailerContacted)
        {
            SetNavigation(true, true);
        }
        else if (Prefs.Job.JobID != 0)
        {
            SetNavigation(true, false);
        }


        // With the start sequence the camera controller stays off until Update's second phase
        // enables it; otherwise it is enabled now.
        if (startAnimate) SetStartAnim();
        else
        {
            vcc.enabled = true;
            truck.GetComponent<RCC_CarControllerV3>().KillOrStartEngine(false);
        }

        // Opens the overlay fade in Update.
        isMapSet = true;

        #region Ads
        // For members, the ad SDK is initialized with the app id for Android or iOS and the
        // interstitial and banner objects are switched on. On other platforms the id stays empty.
        // The rewarded-video object is switched on for every player.
        if (Prefs.member)
        {
            string appId = "YOUR_ADMOB_APP_ID";
            var ios = "YOUR_ADMOB_APP_ID";
            string testId = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                testId = appId;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                testId = ios;
            }

            MobileAds.Initialize(testId);
            GameObject.Find("Assets/Ads").transform.Find("Interstitial").gameObject.SetActive(true);
            GameObject.Find("Assets/Ads").transform.Find("Banner").gameObject.SetActive(true);
        }
        GameObject.Find("Assets/Ads").transform.Find("RewardedVideo").gameObject.SetActive(true);
        #endregion
        // Keeps the screen from dimming while driving.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        catch
        {
            
        }
    }

    /// <summary>
    /// Applies the saved paint and the three upgrade slots to the current truck; SetTruck calls it
    /// again after a truck swap.
    /// </summary>
    public void SetUpgrade()
    {
        var truckName = Prefs.CurrentTruck;
        // With two colors the body gets its own material instance, from .material, with its color
        // as a detail texture, and "Grey" clears the texture. With one color the body shares the
        // head's material, so the head change below colors both.
        if (Prefs.TruckBottomColor != Prefs.TruckTopColor)
        {
            if (Prefs.TruckBottomColor != "Grey")
                truck.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().material
                    .SetTexture("_DetailAlbedoMap",
                        Resources.Load("Truck/Colors/" + Prefs.TruckBottomColor) as Texture);
            else truck.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().material.SetTexture("_DetailAlbedoMap", null);
        }
        else
        {
            truck.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterial = truck.transform
                .Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial;
        }

        // Edits the head's shared material asset, so every renderer sharing it changes too.
        if (Prefs.TruckTopColor != "Grey")
            truck.transform.Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial
                .SetTexture("_DetailAlbedoMap",
                    Resources.Load("Truck/Colors/" + Prefs.TruckTopColor) as Texture);
        else truck.transform.Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_DetailAlbedoMap", null);

        #region Truck Available Item
        //Middle
        if (Prefs.TruckMiddleItem != 0)
        {
            // Each slot works the same way: remove the existing children, load
            // "Truck/Upgrade/<slot>/<item number>" under the slot, and place it by the first table
            // entry matching this truck and item. With no match, the prefab keeps its own local
            // transform.
            var item = Prefs.TruckMiddleItem;
            foreach (Transform child in truck.transform.Find("Chassis/Upgrade/Middle").transform)
                Destroy(child.gameObject);

            var g = Instantiate(Resources.Load("Truck/Upgrade/Middle/" + item),
                truck.transform.Find("Chassis/Upgrade/Middle").transform) as GameObject;
            foreach (Custom.UpgradePos p in Custom.MiddleItemsPos)
                if (p.truck == truckName && item == p.item)
                {
                    g.transform.localPosition = p.pos;
                    g.transform.localRotation = Quaternion.Euler(p.rot);
                    g.transform.localScale = p.scale;
                    break;
                }
        }
        else
        {
            // An item number of 0 means the slot is empty, so its children are only removed.
            foreach (Transform child in truck.transform.Find("Chassis/Upgrade/Middle").transform)
                Destroy(child.gameObject);
        }
        //Bottom
        if (Prefs.TruckBottomItem != 0)
        {
            var item = Prefs.TruckBottomItem;
            foreach (Transform child in truck.transform.Find("Chassis/Upgrade/Bottom").transform)
                Destroy(child.gameObject);

            var g = Instantiate(Resources.Load("Truck/Upgrade/Bottom/" + item),
                truck.transform.Find("Chassis/Upgrade/Bottom").transform) as GameObject;
            foreach (Custom.UpgradePos p in Custom.BottomItemsPos)
                if (p.truck == truckName && item == p.item)
                {
                    g.transform.localPosition = p.pos;
                    g.transform.localRotation = Quaternion.Euler(p.rot);
                    g.transform.localScale = p.scale;
                    break;
                }
        }
        else
        {
            foreach (Transform child in truck.transform.Find("Chassis/Upgrade/Bottom").transform)
                Destroy(child.gameObject);
        }

        //Top
        if (Prefs.TruckTopItem != 0)
        {
            var item = Prefs.TruckTopItem;
            foreach (Transform child in truck.transform.Find("Chassis/Head/Upgrade/Top").transform)
                Destroy(child.gameObject);

            var g = Instantiate(Resources.Load("Truck/Upgrade/Top/" + item),
                truck.transform.Find("Chassis/Head/Upgrade/Top").transform) as GameObject;
            foreach (Custom.UpgradePos p in Custom.TopItemsPos)
                if (p.truck == truckName && item == p.item)
                {
                    g.transform.localPosition = p.pos;
                    g.transform.localRotation = Quaternion.Euler(p.rot);
                    g.transform.localScale = p.scale;
                    break;
                }
        }
        else
        {
            foreach (Transform child in truck.transform.Find("Chassis/Head/Upgrade/Top").transform)
                Destroy(child.gameObject);
        }
        #endregion
    }

    /// <summary>
    /// Creates the trailer for the current job. It is either parked at the job's pickup point or,
    /// if already attached, jointed behind the truck.
    /// </summary>
    public void SpawnTrailer()
    {
        // The trailer prefab is found by job name, so the job name must match a "Trailer/<name>"
        // resource.
        var trailer = (GameObject) Instantiate(Resources.Load("Trailer/" + Prefs.Job.Name),
            GameObject.Find("Truck").transform);
        trailer.name = Prefs.Job.Name;
        trailerTransform = trailer.transform;
        // Adds a damage component marked as belonging to the trailer.
        var trailerDamage = trailer.AddComponent<TruckDamage>();
        trailerDamage.isTrailer = true;
        // Low quality swaps the body and every body child with a MeshRenderer to the
        // Mobile/Diffuse shader, otherwise Standard. This edits slot 0 of the shared materials.
        var quality = "Standard";
        if (Prefs.Quality == "Low") quality = "Mobile/Diffuse";
        trailer.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader =
            Shader.Find(quality);

        if (trailer.transform.Find("Chassis/Body").childCount > 0)
        {
            
            foreach (Transform child in trailer.transform.Find("Chassis/Body"))
            {
                if(child.GetComponent<MeshRenderer>())
                    child.GetComponent<MeshRenderer>().sharedMaterials[0].shader =
                        Shader.Find(quality);
            }
        }

        // Shows the destination and formatted reward on the dashboard.
        GameObject.Find("UI/DashBoard/BottomBg/CurrentJob").GetComponent<Text>().text =
            "To: " + Prefs.Job.To + ", " + TsTools.MoneyStr(Prefs.Job.Reward);
        
        // Not attached yet: anything named PlayerTraffic within 7 units of the pickup spawn means
        // the truck sits there, so the truck moves to the current city's truck spawn first. The
        // trailer is then placed at the spawn and made kinematic so it stays put.
        if (!Prefs.IsTrailerContacted)
        {
            var colls = Physics.OverlapSphere(
                GameObject.Find($"Areas/SpawnPoints/{Prefs.Job.From}/TrailerSpawn").transform.position,
                7.0f);
            foreach (var col in colls)
                if (col.name == "PlayerTraffic")
                {
                    truck.transform.position = GameObject.Find($"Areas/SpawnPoints/{Prefs.CurrentCity}/TruckSpawn").transform.position;
                    truck.transform.rotation = GameObject.Find($"Areas/SpawnPoints/{Prefs.CurrentCity}/TruckSpawn").transform.rotation;
                }

            trailer.GetComponent<Rigidbody>().isKinematic = true;
            trailer.transform.position = GameObject.Find($"Areas/SpawnPoints/{Prefs.Job.From}/TrailerSpawn").transform.position;
            trailer.transform.rotation = GameObject.Find($"Areas/SpawnPoints/{Prefs.Job.From}/TrailerSpawn").transform.rotation;

            truck.transform.Find("Static").gameObject.SetActive(true);
            trailer.transform.Find("Static").gameObject.SetActive(true);
            // The guide arrow is shown only when the truck is outside the pickup city's delivery
            // box; it follows the truck's head and points at the trailer.
            if (!GameObject.Find("Areas/DeliverAreas/" + Prefs.Job.From).GetComponent<BoxCollider>().bounds
                .Contains(truck.transform.position))
            {
                GameObject.Find("Truck").transform.Find("Arrow").GetComponent<LookatTarget>()
                    .SetTarget(trailer.transform);
                GameObject.Find("Truck").transform.Find("Arrow").GetComponent<FollowTarget>().target =
                    truck.transform.Find("Chassis/Head");
                GameObject.Find("Truck").transform.Find("Arrow").gameObject.SetActive(true);
            }
        }
        else
        {
            // Attached: the trailer takes the saved rotation unless that is the identity rotation
            // or RememberPosition is off, in which case it takes the truck's rotation.
            isTrailer = true;
            truck.transform.Find("Static").gameObject.SetActive(false);
            trailer.transform.Find("Static").gameObject.SetActive(false);
            var tralign = Quaternion.Euler(0, 0, 0);
            var truckRotation = truck.transform.rotation;
            if (Prefs.LastTrailerRotation != tralign && RememberPosition)
            {
                tralign = Prefs.LastTrailerRotation;
            }
            else
            {
                tralign = truck.transform.rotation;
            }
            
            trailer.transform.rotation = tralign;

            // The truck is turned to the trailer's rotation while the joint's body and anchor are
            // set, then turned back; the anchor is the truck connect point's local y and z.
            truck.transform.rotation = trailer.transform.rotation;
            trailer.GetComponent<ConfigurableJoint>().connectedBody = truck.GetComponent<Rigidbody>();
            trailer.GetComponent<ConfigurableJoint>().connectedAnchor = new Vector3(0,
                truck.transform.Find("Static/ConnectPoint").transform.localPosition.y,
                truck.transform.Find("Static/ConnectPoint").transform.localPosition.z);
            truck.transform.rotation = truckRotation;
            var a = truck.transform.Find("Static/ConnectPoint").transform
                .position; //Start Transform Of Truck Connect Point
            var b = trailer.transform.Find("Static/ConnectPoint")
                .localPosition; //Start Transform Of Trailer Connect Point

            // The trailer is placed so its connect point meets the truck's. For example, with a
            // trailer yaw of 0 and a trailer connect point at local (0,-1,3), the -180° yaw turns
            // (0,1,3) into (0,1,-3), so the trailer origin lands 1 above and 3 behind the truck's
            // connect point.
            trailer.transform.position = a + (Quaternion.Euler(0,
                                                  trailer.transform.eulerAngles.y - 180, 0) *
                                              new Vector3(0, Mathf.Abs(b.y), b.z));
            // Physics is enabled only after placement, and the anchor is set again with the truck
            // back at its own rotation.
            trailer.GetComponent<Rigidbody>().isKinematic = false;
            trailer.GetComponent<ConfigurableJoint>().connectedAnchor = new Vector3(0,
                truck.transform.Find("Static/ConnectPoint").transform.localPosition.y,
                truck.transform.Find("Static/ConnectPoint").transform.localPosition.z);
            vcc.mouseOrbit.SetTrailer();
        }
        
        #region Set Layer
        // In camera mode 0 the trailer's chassis and wheel models, including inactive children,
        // are moved to the Default layer. The Shadow object is switched off while the chassis
        // layers change and on again afterwards.
        if ((int) vcc.mode == 0) //Inside
        {
            var defLay = LayerMask.NameToLayer("Default");
            if (GameObject.FindWithTag("Trailer") != null)
            {
                trailer.transform.Find("Chassis/Shadow").gameObject.SetActive(false);
                foreach (Transform t in trailer.transform.Find("Chassis")
                    .GetComponentsInChildren<Transform>(true))
                    t.gameObject.layer = defLay;
                trailer.transform.Find("Chassis/Shadow").gameObject.SetActive(true);
                foreach (Transform t in trailer.transform.Find("Wheel Models")
                    .GetComponentsInChildren<Transform>(true))
                    t.gameObject.layer = defLay;
            }
        }
        #endregion
    }

    /// <summary>
    /// instantiate rebuilds the route for the current job. setActive shows it and starts progress
    /// measuring. With setActive alone the existing _navPath is shown, which needs an earlier
    /// build.
    /// </summary>
    public void SetNavigation(bool instantiate, bool setActive)
    {
        // Progress records are cleared on every call; saved progress comes back through
        // savedPercentage instead.
        navperc.Clear();
        if (instantiate)
        {
            // Any previous route is destroyed first. The new root is flipped 180° about x and
            // lowered 2 units, and stays hidden when setActive is false.
            if (GameObject.Find("NavigationPath"))
            {
                Destroy(GameObject.Find("NavigationPath"));
            }
            var connections = new GameObject();
            connections.name = "NavigationPath";
            connections.transform.rotation = Quaternion.Euler(180, 0, 0);
            connections.transform.position = new Vector3(0, -2, 0);
            if (!setActive) connections.SetActive(false);
            var path = Resources.Load("Navigation") as GameObject;

            //Cities
            Instantiate(path.transform.Find($"City/{Prefs.Job.From}Exit"), connections.transform);
            Instantiate(path.transform.Find($"City/{Prefs.Job.To}Enter"), connections.transform);

            // A road or junction is copied once for each matching From–To pair in its NavigateTo
            // list, so a pair listed twice gives two copies.
            foreach (Transform child in path.transform.Find("Roads").transform)
            {
                foreach (var n in child.GetComponent<NavigationPath>().NavigateTo)
                {
                    if (n.From.ToString() == Prefs.Job.From)
                    {
                        foreach (var t in n.To)
                        {
                            if (t.ToString() == Prefs.Job.To)
                            {
                                Instantiate(child, connections.transform);
                            }
                        }
                    }
                }
            }

            foreach (Transform child in path.transform.Find("Junction").transform)
            {
                foreach (var n in child.GetComponent<NavigationPath>().NavigateTo)
                {
                    if (n.From.ToString() == Prefs.Job.From)
                    {
                        foreach (var t in n.To)
                        {
                            if (t.ToString() == Prefs.Job.To)
                            {
                                Instantiate(child, connections.transform);
                            }
                        }
                    }
                }
            }
            // Places a parking marker at the destination's ParkPoint, parented to that delivery
            // area.
            var areaTransform = GameObject.Find($"Areas/DeliverAreas/{Prefs.Job.To}").transform;
            Instantiate(Resources.Load("ParkSpot"), areaTransform.Find("ParkPoint").position, areaTransform.Find("ParkPoint").rotation, areaTransform);
            _navPath = connections.transform;


            if (setActive)
                StartCoroutine(CalculateNavigationLength());
        }
        else if (setActive)
        {
            _navPath.gameObject.SetActive(true);
            StartCoroutine(CalculateNavigationLength());
        }
    }

    /// <summary>
    /// Ends the job's navigation. It stops the progress loop and clears both saved copies of the
    /// progress string, so a later load does not restore it, then hides the progress bar and
    /// destroys the route. It needs the loop and route from an earlier SetNavigation with
    /// setActive.
    /// </summary>
    public void FinishJob()
    {
        _calculatePerc = false;
        navperc.Clear();
        Prefs.NavPercentage = string.Empty;
        savedPercentage = string.Empty;
        KMLeft.text = string.Empty;
        KMLeftInside.text = string.Empty;
        _percTotatlKm = 0;
        _navPercTotalLength = 0;
        _navPercFinishedLength = 0;
        _navYuzde = 0;
        StopCoroutine(_calculateLeftLength);
        NavPercImage.gameObject.SetActive(false);
        Destroy(_navPath.gameObject);
    }

    /// <summary>
    /// Waits one second, totals the route's spline lengths, restores saved progress records and
    /// then starts CalculateLeftLength.
    /// </summary>
    private IEnumerator CalculateNavigationLength()
    {
        yield return new WaitForSeconds(1f);
        #region Calculate Percentage

        var totalLength = 0f;
        // Children whose names contain '-' are skipped here and in CalculateLeftLength, so both
        // totals cover the same splines.
        foreach (Transform child in _navPath.transform)
        {
            if (!child.name.Contains("-"))
            {
                var curvy = child.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
                totalLength += curvy.Length;
            }
        }

        _navPercTotalLength = totalLength;
        #endregion

        #region Set Completed Navigations
        // Parses the format SaveGame writes, "Name:Completed:Lenght|" per spline. The trailing '|'
        // is dropped first, so "R1:True:250|R2:False:400|" gives two records. A failed parse
        // leaves 0 or false, and a name containing ':' shifts the fields.
        if (savedPercentage != string.Empty)
        {
            var values = savedPercentage.Substring(0, savedPercentage.Length - 1).Split('|');
            foreach (var n in values)
            {
                var navName = n.Split(':')[0];
                var lenght = 0f;
                float.TryParse(n.Split(':')[2], out lenght);
                var completed = false;
                bool.TryParse(n.Split(':')[1], out completed);
                navperc.Add(new NavPercentage
                {
                    Name = navName,
                    Lenght = lenght,
                    Completed = completed
                });
            }
        }
        #endregion


        // Progress starts at zero and the bar is shown before the first three-second measurement.
        _calculatePerc = true;
        _percTotatlKm = Prefs.Job.Km;
        NavPercImage.fillAmount = 0;
        NavPercImage.gameObject.SetActive(true);
        StartCoroutine(_calculateLeftLength = CalculateLeftLength());
    }

    /// <summary>
    /// Every three seconds sums how far the truck has got along each spline and updates the
    /// remaining-km label and the progress bar.
    /// </summary>
    private IEnumerator CalculateLeftLength()
    {
        while (_calculatePerc)
        {
            yield return new WaitForSeconds(3f);
            var finishedLength = 0f;
            // Checked again after the wait, because FinishJob may have cleared the flag meanwhile.
            if (!_calculatePerc) yield break;

            foreach (Transform child in _navPath.transform)
            {
                if (!child.name.Contains("-"))
                {
                    #region Detect Already Completed Navigations
                    var isListed = false;
                    var oldPerc = new NavPercentage();
                    foreach (var nav in navperc)
                    {
                        if (nav.Name == child.name)
                        {
                            isListed = true;
                            oldPerc = nav;
                            break;
                        }
                    }

                    // A spline recorded as completed counts its full stored length without being
                    // measured again.
                    if (isListed && oldPerc.Completed)
                    {
                        finishedLength += oldPerc.Lenght;
                        continue;
                    }
                    #endregion
                    // A spline counts as straight unless it has a NavigationPath whose arrows are
                    // not straight, or its name contains "enter". Straight splines use their first
                    // child as the reference point and others their last.
                    var isStraight = true;
                    if (child.GetComponent<NavigationPath>() &&
                        !child.GetComponent<NavigationPath>().IsArrowsStraight ||
                        child.name.ToLower().Contains("enter")) isStraight = false;
                    var navPoint = new Vector3();
                    if (isStraight)
                    {
                        navPoint = child.GetChild(0).transform.position;
                    }
                    else
                    {
                        navPoint = child.GetChild(child.childCount - 1).transform.position;
                    }

                    // A spline not yet recorded is measured only when the truck is within 120
                    // units of its reference point.
                    if (!isListed)
                    {
                        var dis = navPoint - truck.transform.position;
                        if (dis.magnitude >= 120f) continue;
                    }


                    // The truck's position is turned into the spline's local space and the nearest
                    // point found as a 0–1 parameter along the spline. For non-straight splines
                    // this is reversed, so progress is counted from the far end.
                    var spline = child.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
                    var relativePos = spline.transform.InverseTransformPoint(truck.transform.position);
                    var percentage = spline.GetNearestPointTF(relativePos);
                    if (!isStraight)
                    {
                        percentage = 1 - percentage;
                    }

                    // The first positive reading adds a record holding the spline's full length; a
                    // reading of 0.99 or more marks it completed, so later passes count the whole
                    // length.
                    if (percentage > 0)
                    {
                        if (!isListed)
                        {
                            var add = new NavPercentage
                            {
                                Name = child.name,
                                Completed = false,
                                Lenght = spline.Length
                            };
                            navperc.Add(add);
                            oldPerc = add;
                            isListed = true;
                        }

                        if (isListed && percentage >= 0.99)
                        {
                            oldPerc.Completed = true;
                        }

                        finishedLength += percentage * spline.Length;
                    }
                }
            }


            _navPercFinishedLength = finishedLength;
            // This reduces to finishedLength / _navPercTotalLength * 100, the percent of total spline
            // length covered. For example, 300 of 1200 covered gives 25. A zero total length
            // divides by zero and yields NaN or Infinity.
            _navYuzde = 100 - (_navPercTotalLength - finishedLength) / _navPercTotalLength * 100;
            // The label shows whole remaining km. For example, an 80 km job at 25 gives 80 − 0.8 ×
            // 25 = 60 KM.
            if (isInside)
                KMLeftInside.text = Mathf.Floor(_percTotatlKm - _percTotatlKm / 100 * _navYuzde) + " KM";
            else KMLeft.text = Mathf.Floor(_percTotatlKm - _percTotatlKm / 100 * _navYuzde) + " KM";
            NavPercImage.fillAmount = _navYuzde / 100;
        }
    }

    /// <summary>
    /// Progress record for one spline. Lenght holds the spline's full length, not the distance
    /// covered, and Completed decides whether that full length is counted.
    /// </summary>
    private class NavPercentage
    {
        public string Name;
        public bool Completed;
        public float Lenght;
    }

    /// <summary>
    /// Copies the scene's Navigation/Generator under t and points its spline input at t's spline.
    /// For non-straight splines the generated arrows are flipped.
    /// </summary>
    private void SetNavArrows(Transform t, bool isStraight)
    {
        var arrows = Instantiate(GameObject.Find("Navigation").transform.Find("Generator").gameObject, t.transform);
        arrows.name = "Generator";
        arrows.transform.Find("Spline Path").GetComponent<FluffyUnderware.Curvy.Generator.Modules.InputSplinePath>().Spline =
            t.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
        arrows.SetActive(true);
        if (!isStraight)
            StartCoroutine(SetNavArrows(arrows.transform.Find("Create GameObject").transform));
    }

    /// <summary>
    /// Waits 0.4 s, then adds -180° to the z angle of every child present under the given
    /// transform.
    /// </summary>
    private IEnumerator SetNavArrows(Transform t)
    {
        yield return new WaitForSeconds(0.4f);
        foreach (Transform tns in t.transform)
            tns.localEulerAngles = new Vector3(0, 0,
                tns.localEulerAngles.z - 180);
    }
    


    /// <summary>
    /// Renders the Resources cubemap from 10 units above the truck, with a 1500 far plane and a
    /// culling mask limited to the listed world layers. Mask, far plane and position are restored
    /// afterwards. The mask is set on this object's Camera while Camera.main does the rendering.
    /// </summary>
    public void RenderCubeMap()
    {
        var position = Camera.main.transform.position;
        Camera.main.transform.position =
            new Vector3(truck.transform.position.x, truck.transform.position.y + 10, truck.transform.position.z);
        var cullingMask = GetComponent<Camera>().cullingMask;
        var far = Camera.main.farClipPlane;
        Camera.main.farClipPlane = 1500;
        var planMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Road") |
                       1 << LayerMask.NameToLayer("PlayerBlock") | 1 << LayerMask.NameToLayer("World") |
                       1 << LayerMask.NameToLayer("Props") | 1 << LayerMask.NameToLayer("Buildings") |
                       1 << LayerMask.NameToLayer("Tree") | 1 << LayerMask.NameToLayer("FarPlane");
        GetComponent<Camera>().cullingMask = planMask;
        var asset = Resources.Load("Cubemap") as Cubemap;
        Camera.main.RenderToCubemap(asset);
        GetComponent<Camera>().cullingMask = cullingMask;
        Camera.main.farClipPlane = far;
        Camera.main.transform.position = position;
    }

    /// <summary>
    /// Re-reads the truck after a swap: the first RCC_CarControllerV3 found in the scene, then its
    /// interior and wheel materials, then its upgrades.
    /// </summary>
    public void SetTruck()
    {
        truck = FindObjectOfType<RCC_CarControllerV3>().gameObject;
        interior = truck.transform.Find("Chassis/Head/Interior/Interior").GetComponent<MeshRenderer>()
            .sharedMaterials[0];
        wheel = truck.transform.Find("Chassis/Head/Interior/Wheel").GetComponent<MeshRenderer>().sharedMaterials[0];
        SetUpgrade();
    }


    private void Update()
    {
        #region Checking & Loading

        // The overlay alpha moves 1/60 of the way to 0 per frame at 60 fps, so reaching 0.05 takes
        // about 178 frames, about 3 s. Above 0.7 (the first ~21 frames) Update returns early,
        // holding the start camera.
        if (!isLoaded && isMapSet)
        {
            clor = Mathf.Lerp(clor, 0, Time.deltaTime);
            Transition.GetComponent<Image>().color = new Color(0, 0, 0, clor);
            if (clor < 0.05f)
            {
                Destroy(Transition);
                isLoaded = true;
            }

            if (clor > 0.7f) return;
        }

        #endregion

        #region Start Engine Anim

        // Phase one, before the engine shake ends: the camera drifts toward animateTo, keeps
        // looking at the truck's head and widens toward a 100° field of view.
        if (startAnimate)
        {
            if (!isEngineStarted)
            {
                transform.position = Vector3.Lerp(transform.position, animateTo, Time.deltaTime / 2);
                transform.LookAt(truck.transform.Find("Chassis/Head"));
                GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 100, Time.deltaTime);
            }
            else
            {
                if (!isCamActivated)
                {
                    // Phase two: the camera turns to a 15° pitch along the truck's heading and
                    // moves behind it, to the orbit distances with a trailer or 10 units without.
                    // t grows slowly from 0, so the move starts slowly.
                    transform.localRotation = Quaternion.Slerp(transform.localRotation,
                        Quaternion.Euler(15, truck.transform.eulerAngles.y, 0), Time.deltaTime * 4);
                    t = Mathf.Lerp(t, 50, Time.deltaTime / 100);
                    transform.position = Vector3.Slerp(transform.position,
                        truck.transform.position + transform.rotation * new Vector3(
                            0, 1.2f, isTrailer
                                ? -(vcc.mouseOrbit.distance + vcc.mouseOrbit._distance)
                                : -10f), Time.deltaTime * t);
                    GetComponent<Camera>().fieldOfView =
                        Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60, Time.deltaTime * 1.8f);
                    // Once the field of view is under 60.1 it snaps to 60 and control passes to
                    // the camera controller. The warning is shown only the first time, tracked by
                    // the IeWrn key.
                    if (GetComponent<Camera>().fieldOfView < 60.1f)
                    {
                        GetComponent<Camera>().fieldOfView = 60;
                        vcc.enabled = true;
                        isCamActivated = true;
                        if (PlayerPrefs.GetInt("IeWrn") == 0)
                        {
                            GameObject.Find("UI").transform.Find("Warn").gameObject.SetActive(true);
                            PlayerPrefs.SetInt("IeWrn", 1);
                        }
                    }
                }
            }
        }

        #endregion
    }

    #region Start Animations

    /// <summary>
    /// Prepares the engine-start shot: a narrow 20° camera in front of the truck, and the dashboard
    /// and controls pushed off screen or scaled to zero until StartEngine plays their animations.
    /// </summary>
    public void SetStartAnim()
    {
        GameObject.Find("UI").transform.Find("StartEngine").gameObject.SetActive(true);
        // The -180° yaw flips the offset's z, so -13 puts the camera 13 units in front of the
        // truck, 3 up and 1 to the side, with a 10° pitch.
        transform.position = truck.transform.position + Quaternion.Euler(10, truck.transform.eulerAngles.y - 180, 0) *
            new Vector3(1, 3, -13);
        // The target side is picked at random. Integer Random.Range excludes its maximum, so x is
        // 3, 4 or 5, or -6, -5 or -4; height is -0.4 to 1 and the point sits 4.5 units in front.
        animateTo = truck.transform.position + Quaternion.Euler(10, truck.transform.eulerAngles.y - 180, 0) *
            new Vector3(Random.value <= 0.5 ? Random.Range(3, 6) : Random.Range(-6, -3),
                Random.Range(-0.4f, 1f), -4.5f);
        GetComponent<Camera>().fieldOfView = 20;

        transform.LookAt(truck.transform.Find("Chassis/Head"));

        GameObject.Find("UI/Controls").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -450);
        GameObject.Find("UI/DashBoard/BottomBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -350);
        GameObject.Find("UI/DashBoard/Nav").GetComponent<RectTransform>().anchoredPosition =
            new Vector2(GameObject.Find("UI/DashBoard/Nav").GetComponent<RectTransform>().anchoredPosition.x, -350);
        GameObject.Find("UI/DashBoard/RPM").GetComponent<RectTransform>().anchoredPosition =
            new Vector2(GameObject.Find("UI/DashBoard/RPM").GetComponent<RectTransform>().anchoredPosition.x, -350);
        GameObject.Find("UI/DashBoard/Change Camera Button").GetComponent<RectTransform>().localScale =
            new Vector3(0, 0, 0);
        NavPercImage.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/DashBoard/Headlights Button").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/DashBoard/Tow Button").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/DashBoard/Fuel").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/DashBoard/TruckDamage").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/Pause").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/OtherButtons").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        GameObject.Find("UI/NavMask/Masked").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Hides the start button and plays each hidden element's Animation in stages, after 1, 1.3,
    /// 1.6 and 2.3 s, while ShakeMotor runs. Each target needs an Animation component.
    /// </summary>
    public void StartEngine()
    {
        GameObject.Find("UI/StartEngine").SetActive(false);
        StartCoroutine(StartAnim(1, GameObject.Find("UI/DashBoard/RPM")));
        StartCoroutine(StartAnim(1, GameObject.Find("UI/DashBoard/Nav")));
        StartCoroutine(StartAnim(1.3f, GameObject.Find("UI/DashBoard/BottomBg")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Change Camera Button")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Headlights Button")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Tow Button")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Fuel")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/TruckDamage")));
        StartCoroutine(StartAnim(1.6f, NavPercImage.gameObject));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/NavMask/Masked")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/Pause")));
        StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/OtherButtons")));
        StartCoroutine(StartAnim(2.3f, GameObject.Find("UI/Controls")));
        StartCoroutine(ShakeMotor());
    }

    private IEnumerator StartAnim(float wait, GameObject item)
    {
        yield return new WaitForSeconds(wait);
        item.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// After one second, shakes the truck head's rotation for one second of frames, restores it and
    /// then sets isEngineStarted for Update's second camera phase.
    /// </summary>
    private IEnumerator ShakeMotor()
    {
        yield return new WaitForSeconds(1);
        var shakeDuration = 1f;
        var shakeAmount = 0.26f;
        var tier = 0f;
        var tr = truck.transform.Find("Chassis/Head").transform;
        var originalPos = tr.localRotation;
        while (tier < shakeDuration)
        {
            var lc = tr.localRotation;
            tier += Time.deltaTime;
            float strength = tier / shakeDuration;
            // The shake stays full for the first 75% and then fades linearly; for example, at
            // strength 0.875 the factor is 1 − (3.5 − 3) = 0.5, giving up to ±0.13° per frame.
            var amountLeft = 1 - Mathf.Clamp(4 * strength - 3, 0, 1);
            var xAmount = Random.value * 2 - 1;
            var yAmount = Random.value * 2 - 1;
            xAmount *= shakeAmount * amountLeft;
            yAmount *= shakeAmount * amountLeft;

            // Each offset is added to the current rotation, so jitter builds up over the frames;
            // the saved rotation is put back after the loop.
            tr.localRotation = Quaternion.Euler(new Vector3(lc.eulerAngles.x + xAmount, lc.eulerAngles.y + yAmount,
                lc.eulerAngles.z));

            yield return null;
        }

        tr.localRotation = originalPos;
        isEngineStarted = true;
    }

    #endregion

    /// <summary>
    /// Divides the stored native size by res, so 1920×1080 with res 1.5 gives 1280×720.
    /// </summary>
    public void SetResolution(float res)
    {
        var width = (int) (PlayerPrefs.GetInt("width") / res);
        var height = (int) (PlayerPrefs.GetInt("height") / res);
        // If the stored size is portrait the values swap so width is the larger; stored 1080×1920
        // with res 2 gives 960×540.
        if (height > width)
        {
            width = height;
            height = (int) (PlayerPrefs.GetInt("width") / res);
        }

        // Always switches to full screen, and scales the orbit speeds by res.
        Prefs.Resolution = res;
        Screen.SetResolution(width, height, true);
        vcc.mouseOrbit._horizontalSpeed = vcc.mouseOrbit.horizontalSpeed * res;
        vcc.mouseOrbit._verticalSpeed = vcc.mouseOrbit.verticalSpeed * res;
        if (GameObject.Find("UI/Controls"))
            GameObject.Find("UI/Controls").transform.Find("SteeeringWheel/Steering Wheel").GetComponent<SteeringWheel>()
                .SetChanges();
    }

    /// <summary>
    /// Applies saved quality, shadows, anti-aliasing, post effects, gear mode, volume and touch
    /// sensitivity to the scene.
    /// </summary>
    private void LoadSettings()
    {
        #region Set Quality

        // Unrecognised quality values leave the current quality unchanged.
        if (Prefs.Quality == "High") SettingMenuButtons.SetQuality("QualityHigh");
        else if (Prefs.Quality == "Medium") SettingMenuButtons.SetQuality("QualityMedium");
        else if (Prefs.Quality == "Low") SettingMenuButtons.SetQuality("QualityLow");
        #endregion

        #region Set Shadow

        // Any exception while setting shadows is caught and ignored; other values leave shadows
        // unchanged.
        try
        {
            if (Prefs.Shadows == "On")
                sky.Components.LightSource.shadows = LightShadows.Hard;
            else if (Prefs.Shadows == "Off") sky.Components.LightSource.shadows = LightShadows.None;
        }
        catch
        {
        }


        #endregion
        #region Set AA
        // Anti-aliasing is set to 8 only in the editor.
        if (Application.isEditor) QualitySettings.antiAliasing = 8; 
        #endregion
        #region Set Post Effect

        _setPostEffects();

        #endregion

        #region Set Gear

        // Any gear setting other than "Auto" switches to manual gears and shows the manual
        // buttons; the Down button's size and position depend on whether Controller is 1.
        if (Prefs.Gear != "Auto")
        {
            truck.GetComponent<RCC_CarControllerV3>().automaticGear = false;
            GameObject.Find("UI/Controls").transform.Find("Gear").gameObject.SetActive(false);
            GameObject.Find("UI/Controls").transform.Find("ManualGear").gameObject.SetActive(true);
            if (Prefs.Controller == 1)
            {
                GameObject.Find("UI/Controls").transform.Find("ManualGear/Down").GetComponent<RectTransform>()
                    .sizeDelta = new Vector3(148, 85, 0);
                GameObject.Find("UI/Controls").transform.Find("ManualGear/Down").GetComponent<RectTransform>()
                    .anchoredPosition = new Vector3(-119.1f, 121.2f, 0);
            }
            else
            {
                GameObject.Find("UI/Controls").transform.Find("ManualGear/Down").GetComponent<RectTransform>()
                    .sizeDelta = new Vector3(160, 85, 0);
                GameObject.Find("UI/Controls").transform.Find("ManualGear/Down").GetComponent<RectTransform>()
                    .anchoredPosition = new Vector3(-294.7f, 42.3f, 0);
            }
        }

        #endregion

        #region Set Audio

        AudioListener.volume = Prefs.Audio;

        #endregion

        #region Set Sensitivity
        if (GameObject.Find("UI/Controls"))
            GameObject.Find("UI/Controls").GetComponent<RCC_MobileButtons>().sensitivity =
                Prefs.Sensitivity;
        #endregion
    }

    #region Post Effect

    /// <summary>
    /// Adds or removes the post-processing component to match the bloom and color grading settings,
    /// and sets exposure, bloom and the sky's color range for the current time of day.
    /// </summary>
    public void _setPostEffects()
    {
        isColorGradingOn = Prefs.ColorGrading;
        isBloomOn = Prefs.Bloom;


        if (isColorGradingOn || isBloomOn)
        {
            // The component is added only if missing; behaviour is assigned only when it is added
            // here.
            if (!gameObject.GetComponent<PostProcessingBehaviour>())
                behaviour = gameObject.AddComponent<PostProcessingBehaviour>();

            behaviour.profile = (PostProcessingProfile) Resources.Load("PostProfile");
            cgm = behaviour.profile.colorGrading.settings;
            // Bloom is always off at night, with exposure 1.5; by day bloom follows the setting
            // and exposure is 0.
            if (sky.IsNight)
            {
                behaviour.profile.bloom.enabled = false;
                exposure = 1.5f;
            }
            else
            {
                if (isBloomOn)
                    behaviour.profile.bloom.enabled = true;
                else
                    behaviour.profile.bloom.enabled = false;
                exposure = 0;
            }

            // Color grading turns the sky's color range to HDR and applies the exposure; without
            // it the range is LDR.
            if (isColorGradingOn)
            {
                cgm.basic.postExposure = exposure;
                behaviour.profile.colorGrading.settings = cgm;
                behaviour.profile.colorGrading.enabled = true;
                sky.ColorRange = TOD_ColorRangeType.HDR;
            }
            else
            {
                sky.ColorRange = TOD_ColorRangeType.LDR;
                behaviour.profile.colorGrading.enabled = false;
            }
        }
        else
        {
            // With both effects off the component is removed from the main camera.
            if (Camera.main.GetComponent<PostProcessingBehaviour>())
                Destroy(Camera.main.GetComponent<PostProcessingBehaviour>());
        }

        // Marks only the current period as reached, which leaves the exposure blend open toward
        // the other one.
        if (sky.IsDay)
        {
            exposure = 0;
            daySet = true;
        }
        else
        {
            exposure = 1.5f;
            nightSet = true;
        }
    }

    #endregion

    #region Cubemap Update

    /// <summary>
    /// Runs _UpdateReflectionIntensity about once a second for as long as the coroutine lives.
    /// </summary>
    private IEnumerator UpdateReflectionIntensity()
    {
        while (true)
        {
            _UpdateReflectionIntensity();
            yield return shortWait;
        }
    }
    /// <summary>
    /// Last sky.LerpValue seen; an unchanged value skips the exposure recalculation.
    /// </summary>
    [Range(0, 1)] public float lerp;

    private void _UpdateReflectionIntensity()
    {
        // Reflection intensity follows the sky's LerpValue but never drops below 0.25.
        RenderSettings.reflectionIntensity = sky.LerpValue >= 0.25f ? sky.LerpValue : 0.25f;
        if (isInterior)
        {
            // Interior and wheel emission take the fog color plus 0.1 grey.
            interior.SetColor("_EmisColor", sky.FogColor + new Color(0.1f, 0.1f, 0.1f));
            wheel.SetColor("_EmisColor", sky.FogColor + new Color(0.1f, 0.1f, 0.1f));
        }

        #region Color Grading

        if (isColorGradingOn)
        {
            if (nightSet == false || daySet == false)
            {
                if (lerp != sky.LerpValue)
                {
                    // Exposure is 1.5 − 1.5 × LerpValue, so 0 gives 1.5 (night end), 0.4 gives
                    // 0.9, and values of about 0.9934 or more fall under 0.01 and snap to 0 (day
                    // end).
                    exposure = 1.5f - (sky.LerpValue * 0.5f + sky.LerpValue);
                    if (exposure >= 1.5f)
                    {
                        exposure = 1.5f;
                        nightSet = true;
                    }

                    if (exposure <= 0.010f)
                    {
                        exposure = 0;
                        daySet = true;
                    }

                    cgm.basic.postExposure = Mathf.Clamp(exposure, 0, 1.5f);
                    behaviour.profile.colorGrading.settings = cgm;
                }
            }
        }

        lerp = sky.LerpValue;
        #endregion

        #region Sun Lens Settings

        // Acts only when day and night change, which isEnabled tracks. Entering night turns the
        // sun light and bloom off and clears daySet, so the exposure blend runs again toward day;
        // returning to day does the reverse.
        if (sky.IsNight && isEnabled)
        {
            sky.Components.LightSource.enabled = false;
            isEnabled = false;
            if (isBloomOn) behaviour.profile.bloom.enabled = false;
            daySet = false;
        }
        else if (!sky.IsNight && !isEnabled)
        {
            sky.Components.LightSource.enabled = true;
            isEnabled = true;
            if (isBloomOn) behaviour.profile.bloom.enabled = true;
            nightSet = false;
        }
        #endregion
    }


    #endregion


    /// <summary>
    /// Both quitting and pausing save, so the state is kept when a mobile app is sent to the
    /// background.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveGame();
    }

    private void OnApplicationPause()
    {
        SaveGame();
    }

    /// <summary>
    /// Stores sky time, truck transform, the trailer rotation when attached, navigation progress
    /// and the fuel gauge fill.
    /// </summary>
    public void SaveGame()
    {
        Prefs.Time = sky.Cycle.Ticks;
        Prefs.LastPosition = truck.transform.position;
        Prefs.LastRotation = truck.transform.rotation;
        if (Prefs.IsTrailerContacted)
        {
            Prefs.LastTrailerRotation = trailerTransform.rotation;
        }
        var str = string.Empty;
        // Writes each record as "Name:Completed:Lenght|", the format CalculateNavigationLength
        // parses on the next load.
        foreach (var n in navperc) str += $"{n.Name}:{n.Completed}:{n.Lenght}|";
        Prefs.NavPercentage = str;
        Prefs.Fuel = GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount;
    }
}
