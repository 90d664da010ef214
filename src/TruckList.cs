/*
 * Builds a shop screen with two lists from the serialized Truck arrays: trucks in a two-column
 * grid and trailers in a single column, each marked from Prefs as owned, affordable or
 * level-locked. Clicking a truck opens a reusable detail panel whose buttons lead to Buy, a
 * two-step confirm-then-pay flow, or Drive, which replaces the live vehicle in the scene with a
 * prefab loaded from Resources and re-links the trailer, traffic, dashboard and camera objects to
 * it. Trailers are bought straight from their list entry through BuyTrailer. UI objects are found
 * by hierarchy path strings, and list entries are named after Truck.Name, so Buy, BuyTrailer and
 * Drive find entries by those names. GetTruckByName searches trucks before trailers, so a name
 * shared by both arrays always resolves to the truck.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class TruckList : MonoBehaviour
{
    /// <summary>
    /// Source for the truck grid; GetTruckByName searches it before Trailers.
    /// </summary>
    public Truck[] Trucks = new Truck[0];
    public Truck[] Trailers = new Truck[0];
    // Inactive list entries that SetList copies for each truck and trailer.
    public GameObject sampleTruck;
    public GameObject sampleTrailer;
    /// <summary>
    /// With lastLevel, lets SetList skip rebuilding unless Prefs.Level has changed since the last
    /// build. Purchases don't trigger a rebuild, so Buy and BuyTrailer update the existing entries
    /// in place.
    /// </summary>
    private bool isListSet;
    private int lastLevel;

    [System.Serializable]
    public partial class Truck
    {
        /// <summary>
        /// Used as the list entry's GameObject name, the Prefs ownership key and the Resources path
        /// "Truck/" + Name. A "/" in it would split the Transform.Find paths built from it.
        /// </summary>
        public string Name;
        public Sprite Image;
        /// <summary>
        /// Minimum Prefs.Level needed to buy; when it is above the player's level the entry shows a
        /// "Lvl" badge and a dimmed image.
        /// </summary>
        public int Level;
        /// <summary>
        /// Compared with Prefs.Money using &gt;=, so an exact balance is enough to buy.
        /// </summary>
        public int Price;
        public int Hp;

        public Truck() { }
    }
    
    /// <summary>
    /// Shows the panel and rebuilds both lists from scratch, unless they were already built for the
    /// current player level.
    /// </summary>
    public void SetList()
    {
        gameObject.SetActive(true);
        // The scroll reset comes before the early return, so a cached list still opens scrolled to
        // the top.
        transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        int _Lvl = Prefs.Level;

        if (isListSet && lastLevel == _Lvl) return;
        lastLevel = _Lvl;

        // Destroy is deferred to the end of the frame, so the old entries are only marked for
        // removal here while the new ones are added beside them.
        foreach (Transform item in transform.Find("ScrollView/Viewport/Content").transform) Destroy(item.gameObject);
        
        // x is the vertical offset of the current row and n is the column: n = 1 puts an entry at
        // x 50 and n = 2 at 520. After every second entry n goes back to 1 and the row drops 210,
        // so entries 1 and 2 sit at -200 and entries 3 and 4 at -410.
        int x = -200;
        int n = 1;
        foreach (Truck t in Trucks)
        {
            GameObject go = Instantiate(sampleTruck, transform.Find("ScrollView/Viewport/Content"));
            go.SetActive(true);

            // The Driving marker is only switched on here; the other entries keep whatever state
            // the copied sample has.
            if (Prefs.CurrentTruck == t.Name) go.transform.Find("Header/Driving").gameObject.SetActive(true);

            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(n % 2 == 0 ? 520 : 50, x);
            go.transform.Find("Truck").GetComponent<Image>().sprite = t.Image;
            // An unbought entry always shows its price. The lock badge and an image dimmed to
            // alpha 150 are added only when the truck's level is above the player's.
            if (!Prefs.GetTruckBought(t.Name))
            {
                if (t.Level > _Lvl)
                {
                    go.transform.Find("Lvl").gameObject.SetActive(true);
                    go.transform.Find("Lvl/Text").GetComponent<Text>().text = "Lvl " + t.Level;
                    go.transform.Find("Truck").GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                }
                go.transform.Find("Price/Value").GetComponent<Text>().text = TsTools.MoneyStr(t.Price);
            }
            else
            {
                go.transform.Find("Price/Owned").gameObject.SetActive(true);
                go.transform.Find("Price/Value").gameObject.SetActive(false);
            }
            go.transform.Find("HP/Value").GetComponent<Text>().text = t.Hp + " HP";
            go.name = t.Name;
            go.GetComponent<Button>().onClick.RemoveAllListeners();
            // Every truck entry opens the detail panel whatever its level or ownership; ShowDetail
            // decides which buttons to offer. The lambda captures this iteration's t.
            go.GetComponent<Button>().onClick.AddListener(() => ShowDetail(t.Name));
            n++;
            if (n == 3)
            {
                n = 1;
                x -= 210;
            }
        }
        // Height is one 210-unit row per pair of trucks plus 40; for example, 5 trucks give
        // ceil(2.5) = 3 rows, so 3 * 210 + 40 = 670.
        transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0, (float)System.Math.Ceiling(Trucks.Length / 2d) * 210 + 40);


        // The trailer list belongs to the sibling "Trailers" object under the same parent, not to
        // this panel.
        GameObject trailer = transform.parent.Find("Trailers").gameObject;
        foreach (Transform item in trailer.transform.Find("ScrollView/Viewport/Content").transform) Destroy(item.gameObject);

        // Trailers use a single column at x 25, starting at -140 and moving down 150 for each
        // entry.
        x = -140;
        foreach (Truck t in Trailers)
        {
            GameObject go = Instantiate(sampleTrailer, trailer.transform.Find("ScrollView/Viewport/Content"));
            go.SetActive(true);
            go.name = t.Name;
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(25, x);
            go.transform.Find("Header/Text").GetComponent<Text>().text = t.Name;
            go.transform.Find("Truck").GetComponent<Image>().sprite = t.Image;
            // Listeners are cleared first, and a buy listener is added only for an unbought
            // trailer within the player's level. Owned or locked trailer entries do nothing when
            // clicked.
            go.GetComponent<Button>().onClick.RemoveAllListeners();
            if (!Prefs.GetTruckBought(t.Name))
            {
                if (t.Level > _Lvl)
                {
                    go.transform.Find("Lvl").gameObject.SetActive(true);
                    go.transform.Find("Lvl/Text").GetComponent<Text>().text = "Lvl " + t.Level;
                    go.transform.Find("Truck").GetComponent<Image>().color = new Color32(255, 255, 255, 120);
                }
                else
                {
                    go.GetComponent<Button>().onClick.AddListener(() => BuyTrailer(t.Name, false));
                }
                go.transform.Find("Price/Value").GetComponent<Text>().text = TsTools.MoneyStr(t.Price);
            }
            else
            {
                go.transform.Find("Price/Owned").gameObject.SetActive(true);
                go.transform.Find("Price/Value").gameObject.SetActive(false);
            }

            n++;
            x -= 150;
        }
        // Height works out to 150 per trailer plus 20; for example, 4 trailers give 620.
        trailer.transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Ceil(Trailers.Length) * 150 + 20);
        isListSet = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the shared Detail panel for one truck. Name must match an entry in Trucks or Trailers,
    /// because a null result from GetTruckByName fails at the first t access.
    /// </summary>
    public void ShowDetail(string Name)
    {
        transform.Find("Detail").gameObject.SetActive(true);
        Truck t = GetTruckByName(Name);
        bool isBought = Prefs.GetTruckBought(t.Name);
        transform.Find("Detail/Panel/Image").GetComponent<Image>().sprite = t.Image;
        if (!isBought)
        {
            transform.Find("Detail/Panel/Header/Balance").gameObject.SetActive(true);
            transform.Find("Detail/Panel/Header/Balance").GetComponent<Text>().text = "Balance: " + TsTools.MoneyStr(Prefs.Money);
            transform.Find("Detail/Panel/Price/Value").GetComponent<Text>().text = TsTools.MoneyStr(t.Price);
            transform.Find("Detail/Panel/Price/Value").gameObject.SetActive(true);
            transform.Find("Detail/Panel/Price/Owned").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Detail/Panel/Header/Balance").gameObject.SetActive(false);
            transform.Find("Detail/Panel/Price/Value").gameObject.SetActive(false);
            transform.Find("Detail/Panel/Price/Owned").gameObject.SetActive(true);
        }
        // The level badge is hidden for every truck here and switched back on below only when the
        // truck is locked.
        transform.Find("Detail/Panel").transform.Find("Lvl").gameObject.SetActive(false);

        transform.Find("Detail/Panel/Hp/Value").GetComponent<Text>().text = t.Hp.ToString();
        // The panel is reused for every truck, so old listeners are removed; otherwise a click
        // would also buy or drive trucks shown earlier.
        transform.Find("Detail/Panel/BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Detail/Panel/DriveButton").GetComponent<Button>().onClick.RemoveAllListeners();
        // A locked truck gets neither button. Otherwise exactly one is shown: Buy when unowned,
        // Drive when owned.
        if (Prefs.Level < t.Level)
        {
            transform.Find("Detail/Panel/Lvl").gameObject.SetActive(true);
            transform.Find("Detail/Panel/Lvl/Text").GetComponent<Text>().text = "Lvl " + t.Level;
            transform.Find("Detail/Panel/BuyButton").gameObject.SetActive(false);
            transform.Find("Detail/Panel/DriveButton").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Detail/Panel/BuyButton").GetComponent<Button>().onClick.AddListener(() => Buy(t.Name, false));
            transform.Find("Detail/Panel/DriveButton").GetComponent<Button>().onClick.AddListener(() => Drive(t.Name));
            transform.Find("Detail/Panel/BuyButton").gameObject.SetActive(!isBought);
            transform.Find("Detail/Panel/DriveButton").gameObject.SetActive(isBought);
        }

        // The truck already being driven keeps a visible but disabled Drive button.
        if (Prefs.CurrentTruck == Name) transform.Find("Detail/Panel/DriveButton").GetComponent<Button>().interactable = false;
        else transform.Find("Detail/Panel/DriveButton").GetComponent<Button>().interactable = true;
    }
    

    /// <summary>
    /// Called first with isSure false, which only opens the confirmation dialog and wires its Yes
    /// button to call Buy again with isSure true. The money check runs again on that second call,
    /// so a balance that fell in between shows NeedMoney instead.
    /// </summary>
    public void Buy(string Name, bool isSure)
    {
        Truck t = GetTruckByName(Name);
        float _Money = Prefs.Money;
        transform.parent.Find("Buy").gameObject.SetActive(true);
        if (_Money >= t.Price)
        {
            if (!isSure)
            {
                transform.parent.Find("Buy/NeedMoney").gameObject.SetActive(false);
                transform.parent.Find("Buy/Sure").gameObject.SetActive(true);
                transform.parent.Find("Buy/Sure/Text").GetComponent<Text>().text = "Do you want to buy this truck for " + TsTools.MoneyStr(t.Price) + " ?";
                transform.parent.Find("Buy/Sure/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.parent.Find("Buy/Sure/Yes").GetComponent<Button>().onClick.AddListener(() => Buy(t.Name, true));
            }
            else
            {
                // Stops a second charge if Yes fires again after the truck is already owned.
                if (!Prefs.GetTruckBought(t.Name))
                {
                    // Money is taken from the balance read at the start of this call; for example,
                    // 12000 with a price of 5000 leaves 7000.
                    Prefs.Money = _Money - t.Price;
                    Prefs.MoneySpent += t.Price;
                    Prefs.SetTruckBought(t.Name);
                    transform.parent.Find("Buy").gameObject.SetActive(false);
                    // Because SetList won't rebuild while the level is unchanged, the detail
                    // buttons and the grid entry are switched to the owned state right here.
                    transform.Find("Detail/Panel/BuyButton").gameObject.SetActive(false);
                    transform.Find("Detail/Panel/DriveButton").gameObject.SetActive(true);
                    transform.Find("ScrollView/Viewport/Content/" + Name + "/Price/Value").gameObject.SetActive(false);
                    transform.Find("ScrollView/Viewport/Content/" + Name + "/Price/Owned").gameObject.SetActive(true);
                    transform.parent.parent.Find("Navigation/Panel/Profile/Panel/Balance").GetComponent<Text>().text = TsTools.MoneyStr(Prefs.Money);

                    // The achievement is attempted only while this PlayerPrefs flag is 0 and a
                    // user is signed in. The callback sets the flag to 1 only when the report
                    // succeeds.
                    if (PlayerPrefs.GetInt("trnasdbaoogn2sd") == 0 && Social.localUser.authenticated)
                    {
                        bool allBought = true;
                        // Only the Trucks array is checked; trailers have their own achievement in
                        // BuyTrailer.
                        foreach (Truck t2 in Trucks)
                            if (!Prefs.GetTruckBought(t2.Name))
                            {
                                allBought = false;
                                break;
                            }
                        // Picks the achievement id for the platform: one string on iPhone and
                        // another on any other platform.
                        bool _ios = Application.platform == RuntimePlatform.IPhonePlayer;
                        if (allBought) Social.ReportProgress(_ios ? "ACHIEVEMENT_ID_ALL_TRUCKS" : "truckstacker", 100.0f, (bool success) => { if (success) { PlayerPrefs.SetInt("trnasdbaoogn2sd", 1); } });
                    }
                }
            }
            
        }
        else
        {
            transform.parent.Find("Buy/NeedMoney").gameObject.SetActive(true);
            transform.parent.Find("Buy/Sure").gameObject.SetActive(false);
        }
    }
    static void OnTruckAchievementReported(bool success) { if (success) PlayerPrefs.SetInt("trnasdbaoogn2sd", 1); } 

    /// <summary>
    /// Same two-step flow as Buy, but it works on the entries under the sibling Trailers list and
    /// uses its own achievement flag.
    /// </summary>
    public void BuyTrailer(string Name, bool isSure)
    {
        Truck t = GetTruckByName(Name);
        float _Money = Prefs.Money;
        transform.parent.Find("Buy").gameObject.SetActive(true);
        if (_Money >= t.Price)
        {
            if (!isSure)
            {
                transform.parent.Find("Buy/NeedMoney").gameObject.SetActive(false);
                transform.parent.Find("Buy/Sure").gameObject.SetActive(true);
                transform.parent.Find("Buy/Sure/Text").GetComponent<Text>().text = "Do you want to buy this trailer for " + TsTools.MoneyStr(t.Price) + " ?";
                transform.parent.Find("Buy/Sure/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.parent.Find("Buy/Sure/Yes").GetComponent<Button>().onClick.AddListener(() => BuyTrailer(t.Name, true));
            }
            else
            {
                if (!Prefs.GetTruckBought(t.Name))
                {
                    Prefs.Money = _Money - t.Price;
                    Prefs.MoneySpent += t.Price;
                    Prefs.SetTruckBought(t.Name);
                    transform.parent.Find("Buy").gameObject.SetActive(false);
                    // The entry's click listener is removed once the trailer is owned, matching
                    // how SetList builds owned trailer entries.
                    transform.parent.Find("Trailers/ScrollView/Viewport/Content/" + Name).GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.parent.Find("Trailers/ScrollView/Viewport/Content/" + Name + "/Price/Value").gameObject.SetActive(false);
                    transform.parent.Find("Trailers/ScrollView/Viewport/Content/" + Name + "/Price/Owned").gameObject.SetActive(true);
                    transform.parent.parent.Find("Navigation/Panel/Profile/Panel/Balance").GetComponent<Text>().text = TsTools.MoneyStr(Prefs.Money);
                    if (PlayerPrefs.GetInt("tra3xnasdbaoogn2sd") == 0 && Social.localUser.authenticated)
                    {
                        bool allBought = true;
                        foreach (Truck t2 in Trailers)
                            if (!Prefs.GetTruckBought(t2.Name))
                            {
                                allBought = false;
                                break;
                            }
                        bool _ios = Application.platform == RuntimePlatform.IPhonePlayer;
                        if (allBought) Social.ReportProgress(_ios ? "ACHIEVEMENT_ID_ALL_TRAILERS" : "trailerstacker", 100.0f, (bool success) => { if (success) { PlayerPrefs.SetInt("tra3xnasdbaoogn2sd", 1); } });
                    }

                }
            }
            
        }
        else
        {
            transform.parent.Find("Buy/NeedMoney").gameObject.SetActive(true);
            transform.parent.Find("Buy/Sure").gameObject.SetActive(false);
        }
    }
    static void OnTrailerAchievementReported(bool success) { if (success) PlayerPrefs.SetInt("tra3xnasdbaoogn2sd", 1); }

    /// <summary>
    /// Does nothing for the current truck. While Prefs.IsTrailerContacted is set it only shows the
    /// Warn panel; otherwise it swaps the vehicle.
    /// </summary>
    void Drive(string Name)
    {
        if (Prefs.CurrentTruck != Name)
        {
            if (!Prefs.IsTrailerContacted)
            {
                transform.Find("ScrollView/Viewport/Content/" + Prefs.CurrentTruck + "/Header/Driving").gameObject.SetActive(false);
                transform.Find("ScrollView/Viewport/Content/" + Name + "/Header/Driving").gameObject.SetActive(true);
                // The current fuel gauge value is saved to Prefs before the old vehicle is
                // removed.
                Prefs.Fuel = GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount;
                Prefs.CurrentTruck = Name;
                // TrafficSpawner is moved out to the "Truck" object so destroying the old vehicle
                // doesn't take it along; it is moved onto the new vehicle further down.
                if (FindObjectOfType<RCC_CarControllerV3>().transform.Find("TrafficSpawner")) FindObjectOfType<RCC_CarControllerV3>().transform.Find("TrafficSpawner").parent = GameObject.Find("Truck").transform;
                // Destroy takes effect at the end of the frame, so tempT's position and rotation
                // are still readable when the new vehicle is placed.
                Transform tempT = FindObjectOfType<RCC_CarControllerV3>().transform;
                Destroy(FindObjectOfType<RCC_CarControllerV3>().gameObject);
                // The new vehicle is loaded from Resources/Truck/<Name>, placed under "Truck" and
                // given the old vehicle's pose.
                GameObject tempB = (GameObject)Instantiate(Resources.Load("Truck/" + Name), GameObject.Find("Truck").transform);
                tempB.name = Name;
                tempB.transform.position = tempT.position;
                tempB.transform.rotation = tempT.rotation;
                // While a job is active, the tagged trailer is given the new controller and each
                // of its wheel colliders is re-bound with SetCarController.
                if (Prefs.Job.JobID != 0)
                {
                    tempB.transform.Find("Static").gameObject.SetActive(true);
                    GameObject.FindWithTag("Trailer").GetComponent<RCC_TruckTrailer>().carController = tempB.GetComponent<RCC_CarControllerV3>();
                    foreach (Transform tt in GameObject.FindWithTag("Trailer").transform.Find("Wheel Colliders").transform) tt.GetComponent<RCC_WheelCollider>().SetCarController();

                }
                if (GameObject.Find("Truck/Arrow")) GameObject.Find("Truck/Arrow").GetComponent<UnityStandardAssets.Utility.FollowTarget>().target = tempB.transform.Find("Chassis/Head").transform;
                if (GameObject.Find("Truck/TrafficSpawner")) GameObject.Find("Truck/TrafficSpawner").transform.parent = tempB.transform;

                // Each object in TrafficCarsContainer gets UpdateTS after the spawner has been
                // moved onto the new vehicle.
                if (GameObject.Find("TrafficCarsContainer")) foreach (Transform tt in GameObject.Find("TrafficCarsContainer").transform) tt.GetComponent<TSSimpleCar2>().UpdateTS();


                GameObject.Find("UI/DashBoard/TruckDamage/Radial").GetComponent<Image>().fillAmount = Prefs.TruckDamage;
                // sharedMaterial changes the material asset itself, so every renderer using it is
                // affected, not just this truck. "Low" quality turns specular highlights off with
                // both the keyword and the float; any other setting turns them on.
                if (Prefs.Quality == "Low")
                {
                    tempB.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterial.EnableKeyword("_SPECULARHIGHLIGHTS_OFF");
                    tempB.transform.Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial.EnableKeyword("_SPECULARHIGHLIGHTS_OFF");


                    tempB.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_SpecularHighlights", 0);
                    tempB.transform.Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_SpecularHighlights", 0);
                    
                }
                else
                {
                    tempB.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterial.DisableKeyword("_SPECULARHIGHLIGHTS_OFF");
                    tempB.transform.Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial.DisableKeyword("_SPECULARHIGHLIGHTS_OFF");
                    tempB.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_SpecularHighlights", 1);
                    tempB.transform.Find("Chassis/Head").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_SpecularHighlights", 1);
                    
                }
                

                // These setup calls run after tempB is already in the hierarchy.
                GameObject.FindWithTag("MainCamera").GetComponent<VehicleCameraController>().SetCamera();
                GameObject.FindWithTag("MainCamera").GetComponent<Init>().SetTruck();
                FindObjectOfType<RCC_MobileButtons>().SetController();
                FindObjectOfType<DashboardButtons>().SetButtons();
                FindObjectOfType<RCC_DashboardInputs>().SetLabels();
                FindObjectOfType<NavigationCamera>().target = tempB.transform;
                FindObjectOfType<WeatherTs>().SetWipers();
                tempB.GetComponent<RCC_CarControllerV3>().engineRunning = true;
                tempB.GetComponent<RCC_CarControllerV3>().fuelInput = 1f;
                transform.Find("Detail").gameObject.SetActive(false);
                if (Prefs.Gear == "Auto") tempB.GetComponent<RCC_CarControllerV3>().automaticGear = true;
                else tempB.GetComponent<RCC_CarControllerV3>().automaticGear = false;
                // The flag is cleared so SetNavTruck rebuilds the menu model for the new truck
                // instead of returning early.
                isNavTruckSet = false;
                SetNavTruck(Name);
                // Frees assets, such as the old vehicle's, that nothing references any more.
                Resources.UnloadUnusedAssets();
            }
            else transform.parent.Find("Warn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Makes SetNavTruck a no-op until Drive clears this flag.
    /// </summary>
    bool isNavTruckSet = false;

    /// <summary>
    /// Builds a static display copy of the truck under the menu navigation Tractor object. It
    /// copies only the prefab's Chassis and Wheel Models, then strips physics, colliders, lights,
    /// interior and shadow.
    /// </summary>
    public void SetNavTruck(string Truck)
    {
        if (isNavTruckSet) return;
        GameObject TruckAsset = Resources.Load("Truck/" + Truck) as GameObject;
        GameObject chassis = TruckAsset.transform.Find("Chassis").gameObject;
        // Children named "Shadow" are kept; every other child is cleared before the new model is
        // added.
        foreach (Transform tt in GameObject.Find("Assets/MenuNavigation/Tractor").transform) if (tt.name!="Shadow") Destroy(tt.gameObject);
        GameObject tempTruck = new GameObject();
        tempTruck.name = Truck;
        tempTruck.transform.parent = GameObject.Find("Assets/MenuNavigation/Tractor").transform;
        // The holder is scaled by 7 and rotated 90 degrees on X to fit the navigation view.
        tempTruck.transform.localScale = new Vector3(7, 7, 7);
        tempTruck.transform.localPosition = new Vector3(0, 0, 3.94f);
        tempTruck.transform.localRotation = Quaternion.Euler(90, 0, 0);
        Instantiate(TruckAsset.transform.Find("Chassis"), tempTruck.transform);
        Instantiate(TruckAsset.transform.Find("Wheel Models"), tempTruck.transform);
        // Unity adds "(Clone)" to instantiated names, and the Find paths below depend on that
        // suffix.
        Destroy(tempTruck.transform.Find("Chassis(Clone)").GetComponent<RCC_Chassis>());

        Destroy(tempTruck.transform.Find("Chassis(Clone)/Head").GetComponent<ConfigurableJoint>());
        Destroy(tempTruck.transform.Find("Chassis(Clone)/Head").GetComponent<Rigidbody>());
        Destroy(tempTruck.transform.Find("Chassis(Clone)/Head/Interior").gameObject);
        Destroy(tempTruck.transform.Find("Chassis(Clone)/Body").GetComponent<BoxCollider>());
        Destroy(tempTruck.transform.Find("Chassis(Clone)/Body").GetComponent<BoxCollider>());
        Destroy(tempTruck.transform.Find("Chassis(Clone)/Lights").gameObject);
        Destroy(tempTruck.transform.Find("Chassis(Clone)/Shadow").gameObject);

        // The layer is set on every child, including inactive ones because of the true argument,
        // so the whole model renders on the "UI" layer.
        tempTruck.layer = LayerMask.NameToLayer("UI");
        foreach (Transform tt in tempTruck.GetComponentsInChildren<Transform>(true))
            tt.gameObject.layer = LayerMask.NameToLayer("UI");


        isNavTruckSet = true;
    }


    /// <summary>
    /// Returns the first entry with this Name, checking trucks before trailers, or null when
    /// neither array has one.
    /// </summary>
    Truck GetTruckByName(string Name)
    {
        foreach(Truck t in Trucks) if (t.Name == Name) return t;
        foreach (Truck t in Trailers) if (t.Name == Name) return t;
        return null;
    }
}
